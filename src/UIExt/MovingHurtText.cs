/*
 * Animates a floating damage number on the Container child through the FadeIn, Moving, FadeOut and
 * None states, one step per Update. Reaching None makes isAlive return false for callers to poll;
 * Dispose only clears that flag and does not stop Update. With shake set, the number starts larger
 * and grows before it shrinks, and a Bg sprite child follows it, offset left by half the estimated
 * text width.
 */
using UnityEngine;

namespace UIExt
{
	public class MovingHurtText : MonoBehaviour
	{
		private enum MovingHurtStatus
		{
			FadeIn,
            Moving,
			FadeOut,
			None
		}

        public bool shake;

        private MovingHurtText.MovingHurtStatus status;

		private UIWidget Container;

        private UISprite Bg;

		private Vector3 o_pos;

        public float BaseMovingYPace = 2f;

		public float MovingYPace = 1.8f;

		private float FadeInScalePace = 0.12f;

		private float FadeOutAlphaPace = 0.18f;

		private float FadeOutYPace = 5f;

		/// <summary>
		/// Seconds summed from smoothDeltaTime; the shake fade-in and the fade-out speed up with
		/// it, and it resets on leaving the plain fade-in and on entering FadeOut.
		/// </summary>
		private float time;

		private bool _isAlive = true;
        
        private float textWidth = 0;

		public void Start()
		{
			this._isAlive = true;
			this.status = MovingHurtText.MovingHurtStatus.FadeIn;
            this.Container = base.gameObject.transform.FindChild("Container").gameObject.GetComponent<UIWidget>();
			this.Container.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            if (shake == true)
            {
                this.Container.transform.localScale = new Vector3(1.1f, 1.1f, 0f);

                this.Bg = base.gameObject.transform.FindChild("Bg").gameObject.GetComponent<UISprite>();

                UITextImage textImg = this.GetComponent<UITextImage>();
                if(textImg != null)
                {
                    // Text width is estimated as character count times the width of the first
                    // Container child's sprite: 4 characters of width 30 give 120.
                    int charCount = textImg._text.Length;
                    GameObject firstChild = Container.transform.GetChild(0).gameObject;
                    if(firstChild != null)
                    {
                        UISprite sprite = firstChild.GetComponent<UISprite>();
                        this.textWidth = charCount * sprite.width;
                    }
                }
            }
		}

		public void Update()
		{
			this.time += Time.smoothDeltaTime;

			switch (this.status)
			{
    			case MovingHurtStatus.FadeIn:
    
                    // With shake, scale grows by 0.24 * (dt + time / 10) each frame while the
                    // number rises; the state changes after 0.25 s without resetting time.
                    if(shake == true)
                    {
                        this.Container.transform.localPosition += new Vector3(0f, 40f * Time.smoothDeltaTime * MovingYPace, 0f);
                        Vector3 localScale = this.Container.transform.localScale;
                        localScale += new Vector3(2f * (Time.smoothDeltaTime + time / 10f) * FadeInScalePace, 2f * (Time.smoothDeltaTime +  time/10f) * FadeInScalePace, 0f);

                        if (localScale.x < 0f)
                        {
                            localScale.x = 0f;
                        }

                        if (localScale.y < 0f)
                        {
                            localScale.y = 0f;
                        }

                        this.Container.transform.localScale = localScale;

                        if (this.time > 0.25f)
                        {
                            this.status = MovingHurtStatus.Moving;
                        }
                    }
                    else
                    {
                        // Without shake, scale shrinks by 4.8 per second (40 * 0.12), so from 0.8
                        // it reaches 0.5 after about 0.0625 s.
                        Vector3 localScale = this.Container.transform.localScale;
                        localScale -= new Vector3(40f * Time.smoothDeltaTime * FadeInScalePace, 40f * Time.smoothDeltaTime * FadeInScalePace, 0f);

                        if (localScale.x < 0f)
                        {
                            localScale.x = 0f;
                        }
                        
                        if (localScale.y < 0f)
                        {
                            localScale.y = 0f;
                        }
                        this.Container.transform.localScale = localScale;

                        if (this.Container.transform.localScale.x <= 0.5f)
                        {
                            this.status = MovingHurtStatus.Moving;
                            this.time = 0;
                        }
                    }
    				break;
    			case MovingHurtStatus.Moving:

                    if (shake == true)
                    {
                        // In shake mode scale keeps shrinking by 7.2 per second until x is under
                        // 0.5; the last step can take it slightly below.
                        if (this.Container.transform.localScale.x >= 0.5f)
                        {
                            this.Container.transform.localScale -= new Vector3(60f * Time.smoothDeltaTime * FadeInScalePace, 60f * Time.smoothDeltaTime * FadeInScalePace, 0f);
                        }
                    }

    				// Both modes rise 72 units per second at the default MovingYPace of 1.8 until
    				// local y passes 50.
    				this.Container.transform.localPosition += new Vector3(0f, 40f * Time.smoothDeltaTime * MovingYPace, 0f);
    
    				if (this.Container.transform.localPosition.y > 50f)
    				{
    					this.status = MovingHurtStatus.FadeOut;
    					this.time = 0f;
    				}
    				break;
				case MovingHurtStatus.FadeOut:
                    // Rise speed grows with time here, and alpha drops by a fixed 0.18 per frame,
                    // not per second, so from 1 the text vanishes in six frames.
                    this.Container.transform.localPosition += new Vector3(0f, 20f * (Time.smoothDeltaTime + time/10f) * FadeOutYPace, 0f);
					this.Container.alpha -= this.FadeOutAlphaPace;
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
            

            // Bg copies the container's scale and sits left of it by half the text width times
            // that scale: 120 wide at scale 1.1 gives an offset of 66.
            if (this.Bg != null)
            {
                float lengthMove = textWidth / 2f * Container.transform.localScale.x;
                this.Bg.transform.localPosition = Container.transform.localPosition - new Vector3(lengthMove, 0, 0);
                this.Bg.transform.localScale = this.Container.transform.localScale;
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
