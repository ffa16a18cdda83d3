/*
 * Moves one widget's alpha linearly from `from` to `to` with the eased progress. The alpha is
 * reset to `from` at Start and on each re-enable.
 */
using UnityEngine;


namespace UIExt
{
    /**
     * UITweenFadeTo 渐变透明色
     */
    public class UITweenFadeTo : UITweenBase
    {
        public float from = 0;
        public float to = 1f;
        private UIWidget _sprite;

        public override void Start()
        {
            base.Start();
            this._sprite = this._tweenTarget.GetComponent<UIWidget>();
            this._sprite.alpha = from;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                this._sprite.alpha = from;
            }
        }

        public override void Step(float t)
        {
            // For example, from 0.2 to 1 at t = 0.5 gives 0.6.
            this._sprite.alpha = from + (to - from)*t;
        }
    }
}
