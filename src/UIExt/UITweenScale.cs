/*
 * Sets the target's local scale to the vector that base.Step produces each step, and applies it
 * again when re-enabled after Start.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenScale 大小缩放
     */
    public class UITweenScale : UITweenVector3
    {
        public override void Step(float t)
        {
            base.Step(t);
            this._tweenTarget.transform.localScale = this._vector3Curr;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                this._tweenTarget.transform.localScale = this._vector3Curr;
            }
        }
    }
}
