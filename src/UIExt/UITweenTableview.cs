/*
 * Scrolls a table view linearly from _startOffset to _endOffset as the tween progresses, and
 * refreshes the visible cells after each change.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenTableview : UITweenBase
    {
        public UITableview _tableview;

        public float _startOffset=0;
        public float _endOffset;

        float _offsetDelta;

        public override void Start()
        {
            base.Start();
            // Caches the span, so 0 to 300 at t 0.5 gives 150.
            _offsetDelta = _endOffset - _startOffset;
            _tableview.SetContainerOffset(_startOffset, false);
            // UpdateScroll after each offset change keeps the shown cells in step with it.
            _tableview.UpdateScroll();
        }

        public override void Stop()
        {
            base.Stop();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Re-enabling while running restarts at the start offset and recomputes the span from
            // the current end points.
            if (_isRunning)
            {
                _offsetDelta = _endOffset - _startOffset;
                _tableview.SetContainerOffset(_startOffset, false);
                _tableview.UpdateScroll();
            }
        }

        public override void Step(float t)
        {
            _tableview.SetContainerOffset(_startOffset + _offsetDelta * t, false);
            _tableview.UpdateScroll();
        }

    }

}
