/*
 * On every enable, places each widget at the matching entry of _positions. Step does nothing, so
 * the tween then just waits out its duration.
 */
using UnityEngine;


namespace UIExt
{
    /**
     * UITweenSetPosition 组位置设定
     */
    public class UITweenSetPosition : UITweenBase
    {
        public UIWidget[] _widgets;
        public Vector3[] _positions;

        protected override void OnEnable()
        {
            base.OnEnable();
            for (int i = 0; i < _widgets.Length; i++)
            {
                this._widgets[i].transform.localPosition = this._positions[i];
            }
        }
    }
}
