/*
 * Tab button that sets its normal, hover and pressed sprite names to one value: selectedSprite
 * while selected, otherwise the normal sprite captured at init.
 */
using UnityEngine;

namespace UIExt
{
    public class UITabButton : UIButton
    {
        public int index;

        public string selectedSprite = string.Empty;
        private string o_nomalSprite = string.Empty;
        protected override void OnInit()
        {
            base.OnInit();
            // The normal sprite name is saved here; deselecting restores it, and hover and pressed
            // copy it so pointer states don't change the look.
            o_nomalSprite = normalSprite;
            hoverSprite = normalSprite;
            pressedSprite = normalSprite;
        }

        public void Select(bool selected)
        {
            if (selected)
            {
                normalSprite = selectedSprite;
                hoverSprite = selectedSprite;
                pressedSprite = selectedSprite;
            }
            else
            {
                normalSprite = o_nomalSprite;
                hoverSprite = o_nomalSprite;
                pressedSprite = o_nomalSprite;
            }
        } 
    }

}
