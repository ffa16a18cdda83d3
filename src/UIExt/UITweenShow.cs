/*
 * Sets the alpha of the widgets to 1 or 0 by show, at Start and on every enable after the list
 * exists; it does nothing per step.
 */
using UnityEngine;

namespace UIExt
{
    public class UITweenShow : UITweenBase
    {
        public bool show;
        public UIWidget[] _widgets;

        public override void Start()
        {
            base.Start();
            if (_widgets == null)
            {
                // When no list is assigned, collects all widgets under the target, including
                // inactive ones.
                _widgets = _tweenTarget.GetComponentsInChildren<UIWidget>(true);
            }

            for (int i = 0; i < _widgets.Length; i++)
            {
                _widgets[i].alpha = show ? 1.0f : 0.0f;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Before Start has filled the list, enabling does nothing.
            if (_widgets == null)
                return;
            for (int i = 0; i < _widgets.Length; i++)
            {
                _widgets[i].alpha = show ? 1.0f : 0.0f;
            }
        }
    }
}
