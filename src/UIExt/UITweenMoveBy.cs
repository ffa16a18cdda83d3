/*
 * Moves the target by a fixed offset from wherever it is when the tween starts. Start and each
 * re-enable read the current position into _vector3Start and set _vector3End to that position plus
 * _moveBy; the position tween this class extends then does the movement.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenMoveBy 相对移动
     */
    public class UITweenMoveBy : UITweenPosition
    {
        public Vector3 _moveBy;

        public override void Start()
        {
            // The target is resolved here because the endpoints are read before base.Start runs.
            if (this._tweenTarget == null)
            {
                this._tweenTarget = this.gameObject;
            }
            if (this._useWorldSpace)
            {
                this._vector3Start = this._tweenTarget.transform.position;
            }
            else
            {
                this._vector3Start = this._tweenTarget.transform.localPosition;
            }
            this._vector3End = this._vector3Start + this._moveBy;
            base.Start();
        }

        protected override void OnEnable()
        {
            if (this._isRunning)
            {
                if (this._useWorldSpace)
                {
                    this._vector3Start = this._tweenTarget.transform.position;
                }
                else
                {
                    this._vector3Start = this._tweenTarget.transform.localPosition;
                }
                // Re-enabling reads the position afresh, so each replay moves a further _moveBy.
                // For example, starting at (0,0,0) with (100,0,0), the first run ends at 100 and a
                // replay ends at 200.
                this._vector3End = this._vector3Start + this._moveBy;
            }
            base.OnEnable();
        }
    }
}
