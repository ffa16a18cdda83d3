/*
 * Fades a set of widgets in by setting each widget's alpha to the eased progress t. The widgets
 * are forced to alpha 0 at Start and on each later re-enable.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenFadeIn 淡入
     */
    public class UITweenFadeIn : UITweenBase
    {
        public UIWidget[] _widgets;

        public override void Start()
        {
            base.Start();
            if (this._widgets == null)
            {
                // With no widgets assigned, this collects every UIWidget under the target,
                // including inactive ones.
                this._widgets = this._tweenTarget.GetComponentsInChildren<UIWidget>(true);
            }
            for (int i = 0; i < this._widgets.Length; i++)
            {
                this._widgets[i].alpha = 0;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Skipped on the first enable, which comes before Start has filled _widgets.
            if (this._isRunning)
            {
                for (int i = 0; i < this._widgets.Length; i++)
                {
                    this._widgets[i].alpha = 0;
                }
            }
        }

        public override void Step(float t)
        {
            for (int i = 0; i < this._widgets.Length; i++)
            {
                this._widgets[i].alpha = t;
            }
        }
    }
}
