/*
 * Animates a UIPanel's clip offset. After base.Step updates _vector3Curr, its x and y become
 * clipOffset and z is dropped; the same value is applied again on re-enables after Start.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenPanelClip 剪裁UIPanel
     */
    public class UITweenPanelClip : UITweenVector3
    {
        public UIPanel _panel;

        public override void Step(float t)
        {
            base.Step(t);
            this._panel.clipOffset = new Vector2(_vector3Curr.x, _vector3Curr.y);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                this._panel.clipOffset = new Vector2(_vector3Curr.x, _vector3Curr.y);
            }
        }
    }
}
