/*
 * Sets the target's Euler angles, world or local by _useWorldSpace, to the vector that base.Step
 * produces on every step.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenRotation 旋转
     */
    public class UITweenRotation : UITweenVector3
    {
        public bool _useWorldSpace = false;

        public override void Step(float t)
        {
            base.Step(t);
            if (this._useWorldSpace)
            {
                this._tweenTarget.transform.eulerAngles = this._vector3Curr;
            }
            else
            {
                this._tweenTarget.transform.localEulerAngles = this._vector3Curr;
            }
        }
    }
}
