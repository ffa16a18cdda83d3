/*
 * Animates a UIProgressBar's value from `from` to `to` with `times` extra whole laps. The bar
 * refills from 0 each time the value passes a whole number. minProgress sets a floor on the value
 * shown.
 */
using UnityEngine;


namespace UIExt
{
    /**
     * UITweenProgress 进度条改变
     */
    public class UITweenProgress : UITweenBase
    {
        public UIProgressBar _progressBar;
        public float from = 0f;
        public float to = 1f;
        public int times = 0;
        public float minProgress = 0f;

        public override void Start()
        {
            base.Start();
            if (this._progressBar == null)
            {
                this._progressBar = GetComponent<UIProgressBar>();
            }
            this._progressBar.value = from;
            // times adds whole extra laps, and the bar wraps at each integer.
            to += times;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                this._progressBar.value = from;
            }
        }

        public override void Step(float t)
        {
            float progress = from + (to - from)*t;
            // Example: from 0 and to 1 with times 2, so to is 3 after Start. t = 0.5 gives 1.5,
            // laps 1 and value 0.5. t = 1 gives exactly 3, which is not reduced.
            int laps = (int) progress;

            if (progress > laps)
            {
                progress -= laps;
            }

            if (progress < minProgress)
            {
                progress = minProgress;
            }
            this._progressBar.value = progress;
        }
    }
}
