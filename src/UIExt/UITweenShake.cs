/*
 * Shakes a target by jumping it to a random offset around its start position, at most once per
 * _shakeDuration of tween time. Step turns progress into elapsed time through _duration and
 * accumulates it. The start position is captured in Start or on a re-enable while running, and
 * restored on disable.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenShake : UITweenBase
    {
        public bool _useWorldSpace;
        public float _shakeDuration;
        public Vector3 _shakeRange;

        Vector3 _startPosition;
        private float _countdown;
        private float _lastTime;

        public override void Start()
        {
            base.Start();
            // The start position is read in world or local space, matching how the shake writes
            // it.
            _startPosition = _useWorldSpace ? _tweenTarget.transform.position : _tweenTarget.transform.localPosition;
        }

        protected override void OnEnable()
        {
            if (_isRunning)
            {
                _startPosition = _useWorldSpace
                                     ? _tweenTarget.transform.position
                                     : _tweenTarget.transform.localPosition;
            }
            // Resetting lets the first Step measure elapsed time from zero progress.
            _lastTime = 0.0f;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Disabling puts the target back at its start position.
            if (_useWorldSpace)
            {
                _tweenTarget.transform.position = _startPosition;
            }
            else
            {
                _tweenTarget.transform.localPosition = _startPosition;
            }
        }

        public override void Step(float t)
        {
            // Treats t as a fraction of _duration: with _duration 2, t going from 0.25 to 0.30
            // adds 0.1 seconds.
            _countdown += (t - _lastTime) * _duration;
            _lastTime = t;
            if (_countdown >= _shakeDuration)
            {
                //update count
                _countdown -= _shakeDuration;

                // Each axis moves independently within plus or minus its range; an axis with zero
                // range stays put.
                float rangeX = Random.Range(-_shakeRange.x, _shakeRange.x);
                float rangeY = Random.Range(-_shakeRange.y, _shakeRange.y);
                float rangeZ = Random.Range(-_shakeRange.z, _shakeRange.z);

                if (_useWorldSpace)
                {
                    _tweenTarget.transform.position = new Vector3(_startPosition.x + rangeX, _startPosition.y + rangeY, _startPosition.z + rangeZ);
                }
                else
                {
                    _tweenTarget.transform.localPosition = new Vector3(_startPosition.x + rangeX, _startPosition.y + rangeY, _startPosition.z + rangeZ);
                }
            }
        }
    }
}
