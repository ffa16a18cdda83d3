/*
 * Animates a rising recovery number on the Container child through the FadeIn, Moving, FadeOut and
 * None states, starting at scale 0.55. Reaching None makes isAlive return false, and Dispose only
 * clears that flag.
 */
using UnityEngine;

namespace UIExt
{
	public class MovingRecoverText : MonoBehaviour
	{
		private enum MovingHurtStatus
		{
			FadeIn,
			Moving,
			FadeOut,
			None
		}

		private MovingRecoverText.MovingHurtStatus status;

		private UIWidget Container;

		public float BaseMovingYPace = 2.4f;

		public float MovingYPace = 2.4f;

		private float FadeOutAlphaPace = 0.12f;

		private float FadeOutScalePace = 0.005f;

		private float MovingDeltaY = 0.1f;

		private bool _isAlive = true;

		public void Start()
		{
			this._isAlive = true;
			this.status = MovingRecoverText.MovingHurtStatus.FadeIn;
            this.Container = base.gameObject.transform.FindChild("Container").gameObject.GetComponent<UIWidget>();
			this.Container.transform.localScale = new Vector3(0.55f, 0.55f, 0.5f);
		}

		public void Update()
		{
			switch (this.status)
			{
			case MovingHurtStatus.FadeIn:
				// At the default MovingYPace of 2.4 the number rises 96 units per second until
				// local y passes 20.
				this.Container.transform.localPosition += Time.smoothDeltaTime * 40f * new Vector3(0f, this.MovingYPace, 0f);
				if (this.Container.transform.localPosition.y > 20f)
				{
					this.status = MovingHurtStatus.Moving;
				}
				break;
			case MovingHurtStatus.Moving:
				this.Container.transform.localPosition += new Vector3(0f, 40f * Time.smoothDeltaTime * this.MovingYPace, 0f);
				
				Vector3 localScale = this.Container.transform.localScale;
				// Scale shrinks by 0.2 per second (40 * 0.005) while the number rises, until local
				// y passes 30.
				localScale -= new Vector3(40f * Time.smoothDeltaTime * this.FadeOutScalePace, 40f * Time.smoothDeltaTime * this.FadeOutScalePace, 0f);
				if (localScale.x < 0f)
				{
					localScale.x = 0f;
				}
				if (localScale.y < 0f)
				{
					localScale.y = 0f;
				}
				this.Container.transform.localScale = localScale;
				if (this.Container.transform.localPosition.y > 30f)
				{
					this.status = MovingHurtStatus.FadeOut;
				}
				break;
			case MovingHurtStatus.FadeOut:
				// The pace grows by 0.1 each frame, not each second, so the rise speeds up faster
				// at higher frame rates, and the new pace stays on the component.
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
				this.Container.transform.localPosition += new Vector3(0f, 40f * Time.smoothDeltaTime * this.MovingYPace, 0f);
				// Alpha falls by 4.8 per second, so from 1 the fade takes about 0.21 s.
				this.Container.alpha -= 40f * Time.smoothDeltaTime * this.FadeOutAlphaPace;
				if (this.Container.alpha <= 0f)
				{
					this.Container.alpha = 0f;
					this.status = MovingHurtStatus.None;
				}
				break;
			case MovingHurtStatus.None:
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
