/*
 * Blends the target widget's color from from to to by tween progress, and resets it to from on a
 * re-enable while running.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenTint : UITweenBase
    {
        public Color from=Color.white;
        public Color to=Color.white;

        private UIWidget _sprite;

        public override void Start()
        {
            base.Start();
            // Step and OnEnable rely on this lookup having found a widget.
            _sprite = _tweenTarget.GetComponent<UIWidget>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_isRunning)
            {
                _sprite.color = from;
            }
        }

        public override void Step(float t)
        {
            // Blends each channel, alpha included; white to black at 0.25 gives 0.75 gray.
            _sprite.color = from + (to - from)*t;
        }
    }
}
