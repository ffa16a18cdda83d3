/*
 * Drives a health bar and a second bar whose visibility fades through LerpAlpha. SetHpPercent
 * clamps the value and sets the main bar at once. When motion is requested on a drop, it marks the
 * state dirty so that Update lowers a trailing _hpMotion bar by a fixed step each frame until it
 * meets the target. While no trail is running, Update either fades the bar out after _hideTime
 * seconds without a health change or, when _alwaysShow is set, forces it visible. Show records
 * visibility in _isShow so that a fade only starts on a change.
 */
using UnityEngine;

namespace UIExt{
	public class BloodBar3D : MonoBehaviour {
        public bool _alwaysShow;
        public UIProgressBar _hp;
        public UIProgressBar _hpMotion;
        public UIProgressBar _sp;
        public GameObject _gameObject;

        /// <summary>
        /// Set while the trailing bar is still above _targetVal; while it is set, Update skips the
        /// hide check.
        /// </summary>
        private bool _dirty = false;
        private float _lastTime = 0;
        private bool _isShow = false;

        private float _targetVal = 1.0f;
        private float _currVal = 1.0f;
        /// <summary>
        /// Subtracted once per frame and not scaled by time, so a trail from 1.0 to 0.5 takes 25
        /// frames.
        /// </summary>
        private float _speed = 0.01f * 2;  
        /// <summary>
        /// Seconds of RealTime without a health change before CheckHide fades the bar out; it is
        /// also passed to every LerpAlpha.Begin call.
        /// </summary>
        private float _hideTime = 8.0f;

        void Start()
        {
            if (_gameObject == null)
            {
                _gameObject = gameObject;
            }
            if (_hpMotion != null)
            {
                _hpMotion.value = 1.0f;
                _hpMotion.gameObject.SetActive(false);
            }
            _lastTime = RealTime.time;
            _isShow = false;
            if (!_alwaysShow)
            {
                // Starts fully transparent, going from 0 to 0; _isShow is false, so the first
                // health change fades it in.
                LerpAlpha.Begin(_gameObject, 0, 0, _hideTime, false, false);
            }
        }

        void Update()
        {
            if (_dirty && _hpMotion != null)
            {
                // The check comes before the step, so the frame that reaches the target still
                // draws it, and the next frame clears _dirty and hides the trail.
                if (_currVal <= _targetVal)
                {
                    _dirty = false;
                    _hpMotion.gameObject.SetActive(false);
                }
                _currVal -= _speed;

                if (_currVal <= _targetVal)
                {
                    _currVal = _targetVal;
                }
                _hpMotion.value = _currVal;
            }
            else
            {
                if (!_alwaysShow)
                {
                    CheckHide();
                }
                else
                {
                    // Reached only when _alwaysShow is true, so it forces an immediate show
                    // whenever _isShow is false.
                    if (_alwaysShow != _isShow)
                    {
                        Show(true, true);
                    }
                }
            }
        }

		public void SetHpPercent(float percent, bool motion)
        {

            if (percent > 1.0)
            {
                percent = 1.0f;
            }
            if (percent < 0)
            {
                percent = 0.0f;
            }

            if (_hp.value != percent)
            {
                if (motion)
                {
                    _targetVal = percent;
                    // On a drop the trail keeps its old value and catches down. On a rise it jumps
                    // to the old main value, so going from 0.4 to 0.7 puts the trail at 0.4 under
                    // the main bar.
                    if (percent < _hp.value)
                    {
                        _dirty = true;
                    }
                    else
                    {
                        _currVal = _hp.value;
                        if (_hpMotion != null)
                        {
                            _hpMotion.value = _currVal;
                        }
                    }
                    if (_hp != null)
                    {
                        _hp.value = percent;
                    }
                    if (_hpMotion != null)
                    {
                        // The trail shows only while a drop is animating. A rise during an
                        // unfinished drop leaves _dirty set until the next Update clears it.
                        _hpMotion.gameObject.SetActive(_dirty);
                    }
                }
                else
                {
                    if (_hp != null)
                    {
                        _hp.value = percent;
                    }
                    if (_hpMotion != null)
                    {
                        _hpMotion.value = percent;
                    }
                    _currVal = percent;
                    _targetVal = percent;
                }

                // Any change makes the bar visible and restarts the hide timer; an unchanged
                // percent does neither.
                Show(true);
                _lastTime = RealTime.time;
            }
        }

        public void SetSpPercent(float percent)
        {
            if (percent > 1.0)
            {
                percent = 1.0f;
            }
            if (percent < 0)
            {
                percent = 0.0f;
            }
            if (_sp != null)
            {
                _sp.value = percent;
            }
        }
        /// <summary>
        /// Counts only while the bar is shown, so a hidden bar does not restart the fade every
        /// frame.
        /// </summary>
        void CheckHide()
        {
            if (_isShow)
            {
                if (RealTime.time - _lastTime >= _hideTime)
                {
                    Show(false);
                }
            }
        }

        void Show(bool show, bool immediately = false)
        {
            if (_alwaysShow)
            {
                show = true;
            }
            // Comparing against _isShow keeps repeated calls from restarting the fade.
            if (_isShow != show)
            {
                _isShow = show;
                if (_isShow)
                {
                    if (immediately)
                    {
                        // An immediate show starts at alpha 1. Appearing uses speed 20, hiding
                        // uses speed 8.
                        LerpAlpha alpha= LerpAlpha.Begin(_gameObject, 1, 1, _hideTime, false, false);
                        alpha.appearSpeed = 20.0f;
                    }
                    else
                    {
                       LerpAlpha alpha= LerpAlpha.Begin(_gameObject, 0, 1, _hideTime, false, false);
                       alpha.appearSpeed = 20.0f;
                    }

                }
                else
                {
                    if (immediately)
                    {
                        LerpAlpha alpha = LerpAlpha.Begin(_gameObject, 0, 0, _hideTime, false, false); 
                        alpha.appearSpeed = 8.0f;
                    }
                    else
                    {
                       LerpAlpha alpha= LerpAlpha.Begin(_gameObject, 1, 0, _hideTime, false, false);
                       alpha.appearSpeed = 8.0f;
                    }
                }
            }
        }

    }
}
