/*
 * Fades a set of widgets out by setting each alpha to 1 − t. The widgets are forced back to alpha
 * 1 at Start and on each later re-enable.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenFadeOut 渐出
     */
    public class UITweenFadeOut : UITweenBase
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
                this._widgets[i].alpha = 1;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                for (int i = 0; i < this._widgets.Length; i++)
                {
                    this._widgets[i].alpha = 1;
                }
            }
        }

        public override void Step(float t)
        {
            for (int i = 0; i < this._widgets.Length; i++)
            {
                // For example, t = 0.25 gives alpha 0.75.
                this._widgets[i].alpha = 1 - t;
            }
        }
    }
}
