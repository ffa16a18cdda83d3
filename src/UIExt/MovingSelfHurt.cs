/*
 * Animates a falling number on the Container child, which starts at scale 0.6, or 0.7 when shake
 * is set, and passes through FadeIn, Moving, FadeOut and None. isAlive turns false at None. Shake
 * only changes the starting scale, and Dispose just clears the alive flag.
 */
using UnityEngine;

namespace UIExt
{
	public class MovingSelfHurt : MonoBehaviour
	{
		private enum MovingHurtStatus
		{
			FadeIn,
			Moving,
			FadeOut,
			None
		}

        public bool shake;

		private MovingSelfHurt.MovingHurtStatus status;

		private UIWidget Container;

		private Vector3 o_pos;

		public float BaseMovingYPace = 2f;

		public float MovingYPace = 1.6f;

		private float FadeInScalePace = 0.04f;

		private float FadeOutAlphaPace = 0.16f;

		private float FadeOutScalePace = 0.002f;

		private float MovingDeltaY = 0.1f;

		private bool _isAlive = true;

		public void Start()
		{
			this._isAlive = true;
			this.status = MovingSelfHurt.MovingHurtStatus.FadeIn;
            this.Container = base.gameObject.transform.FindChild("Container").gameObject.GetComponent<UIWidget>();
            if (shake == false)
            {
                this.Container.transform.localScale = new Vector3(0.6f, 0.6f, 0f);
            }
            else
            {
                this.Container.transform.localScale = new Vector3(0.7f, 0.7f, 0f);
            }
		}

		public void Update()
		{
			switch (this.status)
			{
			case MovingHurtStatus.FadeIn:
				
				Vector3 localScale = this.Container.transform.localScale;
				// Scale shrinks by 1.6 per second (40 * 0.04) while the number falls 64 units per
				// second at the default pace; reaching 0.4 takes 0.125 s from 0.6, or about 0.19 s
				// from 0.7.
				localScale -= new Vector3(40f * Time.smoothDeltaTime * this.FadeInScalePace, 40f * Time.smoothDeltaTime * this.FadeInScalePace, 0f);
				if (localScale.x < 0f)
				{
					localScale.x = 0f;
				}
				if (localScale.y < 0f)
				{
					localScale.y = 0f;
				}
				this.Container.transform.localScale = localScale;
				this.Container.transform.localPosition -= new Vector3(0f, 40f * Time.smoothDeltaTime * this.MovingYPace, 0f);

				if(this.Container.transform.localScale.x <= 0.4f)
				{
					this.status = MovingHurtStatus.Moving;
				}
				break;
			case MovingHurtStatus.Moving:
				// From here the pace grows by 0.1 each frame, so the fall speeds up per frame
				// rather than per second, while scale shrinks slowly at 0.08 per second.
				this.MovingYPace += this.MovingDeltaY;
				Vector3 localScale2 = this.Container.transform.localScale;
				localScale2 -= new Vector3(40f * Time.smoothDeltaTime * this.FadeOutScalePace, 40f * Time.smoothDeltaTime * this.FadeOutScalePace, 0f);
				if (localScale2.x < 0f)
				{
					localScale2.x = 0f;
				}
				
				if (localScale2.y < 0f)
				{
					localScale2.y = 0f;
				}
				this.Container.transform.localScale = localScale2;
				this.Container.transform.localPosition -= new Vector3(0f, 40f * Time.smoothDeltaTime * this.MovingYPace, 0f);
				
				if (this.Container.transform.localPosition.y < -60f)
				{
					this.status = MovingHurtStatus.FadeOut;
				}
				break;
			case MovingHurtStatus.FadeOut:
				this.MovingYPace += this.MovingDeltaY;

				this.Container.transform.localPosition -= new Vector3(0f, 40f * Time.smoothDeltaTime * this.MovingYPace, 0f);
				Vector3 localScale3 = this.Container.transform.localScale;
				localScale3 -= new Vector3(40f * Time.smoothDeltaTime * this.FadeOutScalePace, 40f * Time.smoothDeltaTime * this.FadeOutScalePace, 0f);
				if (localScale3.x < 0f)
				{
					localScale3.x = 0f;
				}

				if (localScale3.y < 0f)
				{
					localScale3.y = 0f;
				}
				this.Container.transform.localScale = localScale3;

				// Alpha falls by 6.4 per second (40 * 0.16), so from 1 the fade lasts about 0.16 s
				// while the fall keeps speeding up.
				this.Container.alpha -= 40f * Time.smoothDeltaTime * this.FadeOutAlphaPace;
				if (this.Container.alpha <= 0f)
				{
					this.Container.alpha = 0f;
					this.status = MovingHurtStatus.None;
				}
				break;
			case MovingHurtStatus.None:
				// None is the final state: Update keeps running but only clears the alive flag
				// again.
				this._isAlive = false;
				break;
			}
		}
		
		public void Dispose()
		{
			this._isAlive = false;
		}

		public bool isAlive()
		{
			return this._isAlive;
		}
	}
}
