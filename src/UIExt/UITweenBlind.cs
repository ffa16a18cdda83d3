using UnityEngine;

namespace UIExt
{
    /**
     * UITweenBlind 隐现闪烁
     */
    public class UITweenBlind : UITweenBase
    {
        public int _blinks; //闪动的次数。
        private float _originalAlpha; //组件原始透明度Alpha值
        private UIWidget _sprite; //组件对象

        public override void Start()
        {
            base.Start();
            this._sprite = this._tweenTarget.GetComponent<UIWidget>();
            this._originalAlpha = _sprite.alpha;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning && this._sprite.alpha > 0)
            {
                // The target's current alpha is captured again on each re-enable, so it is what
                // the blink restores; a 0 left by a hidden half keeps the alpha captured before.
                this._originalAlpha = _sprite.alpha;
            }
        }

        public override void Step(float t)
        {
            // Each of the _blinks periods shows alpha 0 for its first half and the original alpha
            // for its second, so t = 1 ends shown. _blinks must not be 0.
            float part = 1f / this._blinks;
            float ratio = t >= 1f ? part : t % part;
            this._sprite.alpha = ratio > part / 2 ? this._originalAlpha : 0;
        }
    }
}
