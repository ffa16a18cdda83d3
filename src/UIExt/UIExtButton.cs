/*
 * NGUI button that shows its state through scale and tint. SetState runs the base behavior and
 * then one of three visual setters. Pressed shrinks the button to 0.9 while enlarging its collider
 * and child panel to compensate, and darkens labels and sprites. Normal and hover restore these,
 * and disabled restores scale and grays. Label colors are saved in _labelColor before tinting,
 * then restored and cleared on the return to normal, so each tint starts from the untinted colors.
 */
using UnityEngine;

namespace UIExt
{
    public class UIExtButton : UIButton
    {
        /// <summary>
        /// Collider size captured in OnInit. Normal and disabled restore it, and pressed multiplies
        /// it by 10/9.
        /// </summary>
        public Vector3 boxSize = new Vector3(1, 1, 1);

        public bool tweenColor = true;
        /// <summary>
        /// Controls tinting in the disabled state; either this flag or tweenColor lets normal
        /// restore saved label colors.
        /// </summary>
        public bool disableTweenColor = true;
        UIPanel panelChild;

        private UILabel[] _label;
        private Color[] _labelColor;
        private UISprite[] _sprites;

        /// <summary>
        /// Sets hover to white and pressed to gray or white, and sets zero duration so base color
        /// changes apply at once. It then captures the collider size, child panel, labels, label
        /// colors and sprites; a BoxCollider must exist on this object.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            hover = new Color(1, 1, 1, 1);
            if (tweenColor)
            {
                pressed = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1.0f);
            }
            else
            {
                pressed = new Color(1f, 1f, 1f, 1);
            }
            duration = 0f;

            boxSize = GetComponent<BoxCollider>().size;
            panelChild = GetComponentInChildren<UIPanel>();
            if(_label == null)
            {
                // The true argument includes inactive labels.
                _label = transform.GetComponentsInChildren<UILabel>(true);
            }

            // Label colors are captured only once here; later captures happen in the pressed or
            // disabled setters after normal has cleared the snapshot.
            if(_label != null && _labelColor == null)
            {
                _labelColor = new Color[_label.Length];
                for(int i = 0; i < _labelColor.Length; i++)
                {
                    _labelColor[i] = _label[i].color;
                }
            }
            
            if(_sprites == null)
            {
                _sprites = GetComponentsInChildren<UISprite>(true);
            }
        }

        /// <summary>
        /// Hover reuses the normal visuals, so only pressed and disabled look different.
        /// </summary>
        public override void SetState(State state, bool immediate)
        {
          
            base.SetState(state, immediate);
            switch (state)
            {
                case UIButtonColor.State.Normal:
                    SetNoramlSprite();
                    break;
                case UIButtonColor.State.Hover:
                    SetNoramlSprite();
                    break;
                case UIButtonColor.State.Disabled:
                    SetDisableSprite();
                    break;
                case UIButtonColor.State.Pressed:
                    SetPressedSprite();
                    break;
                default:
                    break;
            }
        }

        public virtual void  SetNoramlSprite()
        {
            transform.localScale = new Vector3(1, 1, 1);      
            GetComponent<BoxCollider>().size = boxSize;
           
            if (panelChild != null)
            {
                panelChild.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in panelChild.transform)
                    child.localScale = new Vector3(1, 1, 1);
            }
            // Restores saved label colors only when a snapshot exists, then drops it so the next
            // tint captures the current colors.
            if (_label != null && (tweenColor || disableTweenColor))
             {
                 if (_labelColor != null)
                 {
                     for (int i = 0; i < _labelColor.Length; i++)
                     {
                         _label[i].color = _labelColor[i];
                     }
                     _labelColor = null;
                 }
            }
            if(_sprites!=null )
            { 
                for(int i = 0; i < _sprites.Length; i++)
                {
                    // Resets each sprite's tint to white and keeps its alpha.
                    _sprites[i].color = new Color(1, 1, 1, _sprites[i].color.a);
                }
            }
        }

        public virtual void SetPressedSprite()
        {
            // Shrinks the button to 0.9 and scales the collider by 10/9 so its size in the parent
            // stays the same; a 100 wide box becomes 111.1 locally, and 0.9 × 111.1 = 100.
            transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            GetComponent<BoxCollider>().size = boxSize * 10 / 9;
            if (panelChild != null)
            {
                // A child panel at 1/0.9 cancels the shrink, and its children at 0.81 end up at
                // 0.9 × 1/0.9 × 0.81 = 0.81 overall.
                panelChild.transform.localScale = new Vector3(1 / 0.9f, 1 / 0.9f, 1);
                foreach (Transform child in panelChild.transform)
                    child.localScale = new Vector3(0.81f, 0.81f, 1);
            }
            if (_label != null && tweenColor)
            {
                // Captures colors when no snapshot exists, so darkening starts from the saved
                // colors and repeated pressed calls don't compound.
                if(_labelColor == null)
                {
                    _labelColor = new Color[_label.Length];
                    for(int i = 0; i < _labelColor.Length; i++)
                    {
                        _labelColor[i] = _label[i].color;
                    }
                }

                for (int i=0; i < _labelColor.Length; i++)
                {
                    // Multiplying a Color scales alpha too; an opaque white label becomes (0.9,
                    // 0.9, 0.9, 0.9).
                    _label[i].color =_labelColor[i] * 0.9f;
                }
            }
            if(_sprites!=null&& tweenColor)
            {
                for (int i = 0; i < _sprites.Length; i++)
                {
                    // Sprites take a fixed 133/255 gray and keep their own alpha.
                    _sprites[i].color = new Color(133.0f / 255.0f, 133.0f / 255.0f, 133.0f / 255.0f, _sprites[i].color.a);
                }
            }

        }

        public virtual void SetDisableSprite()
        {

            transform.localScale = new Vector3(1, 1, 1);
            GetComponent<BoxCollider>().size = boxSize;

            if (panelChild != null)
            {
                panelChild.transform.localScale = new Vector3(1, 1, 1);

                foreach (Transform child in panelChild.transform)
                    child.localScale = new Vector3(1, 1, 1);
            }

             
            if (_label != null  && disableTweenColor )
             {
                if (_labelColor == null)
                {

                    _labelColor = new Color[_label.Length];
                    for (int i = 0; i < _labelColor.Length; i++)
                    {
                        _labelColor[i] = _label[i].color;
                    }
                }

                for (int i=0; i < _labelColor.Length; i++)
                 {
                      // A label marked IsGray becomes a luminance gray with weights 0.299, 0.587
                      // and 0.114, and alpha 1. Pure red gives 0.299, and a value of 1 or more is
                      // lowered to 0.8.
                      if (!_label[i].IsGray)
                         _label[i].color = _labelColor[i] * 0.9f;
                      else
                    {
                        float tValue = _labelColor[i].r * 0.299f + _labelColor[i].g * 0.587f + _labelColor[i].b * 0.114f;
                        if (tValue >= 1)
                        {
                            tValue = 0.8f;
                        }
                        _label[i].color = new Color(tValue, tValue, tValue);
                    }
                }
            }
            if(_sprites!=null && disableTweenColor)
            {
                for (int i = 0; i < _sprites.Length; i++)
                {
                    // When a disabled sprite name is set, the sprite whose object has the button's
                    // own name keeps its color.
                    if(_sprites[i].gameObject.name == gameObject.name 
                        && disabledSprite != null 
                        && disabledSprite.Length > 0)
                    {
                        continue;
                    }
                    _sprites[i].color = new Color(133.0f / 255.0f, 133.0f / 255.0f, 133.0f / 255.0f, _sprites[i].color.a);
                }
            }
            

        }
    }
}
