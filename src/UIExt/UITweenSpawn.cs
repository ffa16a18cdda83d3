/*
 * Runs several tweens together. Enabling, beginning, stopping or jumping to the end is forwarded
 * to each child, and it counts as finished only when every child is.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenSpawn : UITweenBase
    {
        public UITweenBase[] _tweens;

        public override void Stop()
        {
            base.Stop();
            for (int i = 0; i < _tweens.Length; i++)
            {
                _tweens[i].Stop();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Enabling or beginning this tween also enables each child.
            for (int i = 0; i < _tweens.Length; i++)
            {
                _tweens[i].enabled = true;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Disable tolerates a null array and empty slots.
            if (_tweens != null)
            {
                for (int i = 0; i < _tweens.Length; i++)
                {
                    if (_tweens[i] != null)
                    {
                        _tweens[i].enabled = false;
                    }
                }
            }
        }

        public override void Begin()
        {
            base.Begin();
            for (int i = 0; i < _tweens.Length; i++)
            {
                _tweens[i].enabled = true;
            }
        }

        public override void GoToEnd()
        {
            // Only the children are moved to their end here.
            if (_tweens != null)
            {
                for (int i = 0; i < _tweens.Length; i++)
                {
                    _tweens[i].GoToEnd();
                }
            }
        }

        public override bool IsFinish()
        {
            // With an empty array it reports finished.
            for (int i = 0; i < _tweens.Length; i++)
            {
                if (!_tweens[i].IsFinish())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
