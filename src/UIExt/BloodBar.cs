/*
 * Extends MotionBar with a text label and a timed cast bar. SetSing starts a timer that Update
 * advances by frame time, filling the slider on Sing until it is full and then hiding both cast
 * sprites. Start fades the object in and hides the cast sprites.
 */
using UnityEngine;

namespace UIExt{
    public class BloodBar : MotionBar {
        public UILabel Label;
        public UISprite BgSing;
        public UISprite Sing;

        private float _sValue=100;
        private float _sMax=100;

  

        public void SetVisible(bool show) {
            if (show){
                // _iFadeState comes from MotionBar; here 1 is set to show and 2 to hide.
                _iFadeState = 1;
            }else {
                _iFadeState = 2;
            }
        }

        public void SetSing(float time) {
            _sMax = time;
            _sValue = 0;
            _iState = 0;
            Sing.gameObject.SetActive(true);
            BgSing.gameObject.SetActive(true);			
        }

         public void SetLabel(string txt){
            Label.text=txt;
        }

        public override void Start() {
			base.Start ();
			                      
			TweenAlpha tween=(TweenAlpha) this.transform.gameObject.AddComponent(typeof(TweenAlpha));
			tween.value =0;
            tween.duration=0.8f;
			tween.enabled=true;                      
			tween.from=0.0f;
			tween.to=1.0f;
			tween.delay=0.5f;
			tween.PlayForward();
            Sing.gameObject.SetActive(false);
            BgSing.gameObject.SetActive(false);
		}

		public override void Update () {
			base.Update ();
            _sValue += Time.deltaTime;
            // SetSing(2) followed by 0.5 seconds of frames gives 0.25; the value is then clamped
            // so it never passes 1.
            float val = _sValue / _sMax;
            if (val >= 1){
                val = 1;
            }
            UISlider slider = Sing.GetComponent<UISlider>();
            slider.value = val;
            // Because val is clamped to exactly 1 above, this equality holds once the time has run
            // out, and it keeps hiding the sprites on every later frame.
            if (val == 1) {
                Sing.gameObject.SetActive(false);
                BgSing.gameObject.SetActive(false);
            }
		}
	}
}
