/*
 * Writes the vector from base.Step to the target's position each step, and again on re-enables
 * after Start. _useWorldSpace chooses world or local position, so the target snaps to the stored
 * vector when enabled.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenPosition 位置变化
     */
    public class UITweenPosition : UITweenVector3
    {
        /// <summary>
        /// A world position is absolute; a local position is relative to the parent transform.
        /// </summary>
        public bool _useWorldSpace = false;

        public override void Step(float t)
        {
            base.Step(t);
            if (this._useWorldSpace)
            {
                this._tweenTarget.transform.position = this._vector3Curr;
            }
            else
            {
                this._tweenTarget.transform.localPosition = this._vector3Curr;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                if (this._useWorldSpace)
                {
                    this._tweenTarget.transform.position = this._vector3Curr;
                }
                else
                {
                    this._tweenTarget.transform.localPosition = this._vector3Curr;
                }
            }
        }
    }
}
