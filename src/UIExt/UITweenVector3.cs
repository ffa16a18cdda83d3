/*
 * Interpolates a Vector3 from _vector3Start to _vector3End and stores the result in the protected
 * _vector3Curr for subclasses; it moves nothing by itself.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenVector3 : UITweenBase
    {
        public Vector3 _vector3Start;
        public Vector3 _vector3End;

        protected Vector3 _vector3Delta;
        protected Vector3 _vector3Curr;

        public override void Start()
        {
            base.Start();
            _vector3Curr = _vector3Start;
            _vector3Delta = _vector3End - _vector3Start;
        }

        public override void Step(float t)
        {
            // For example, (0,0,0) to (10,20,0) at t 0.5 gives (5,10,0).
            _vector3Curr = _vector3Start + _vector3Delta * t;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            //重置
            if (_isRunning)
            {
                // Recomputes the span so edited end points take effect on restart.
                _vector3Delta = _vector3End - _vector3Start;
                _vector3Curr = _vector3Start;
            }
        }
    }
}
