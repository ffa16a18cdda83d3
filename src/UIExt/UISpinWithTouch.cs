/*
 * Turns a target about its vertical axis while the pointer drags over this object, and keeps only
 * the yaw.
 */
using UnityEngine;

namespace UIExt
{
    public class UISpinWithTouch : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Transform target;
        public float speed = 1f;
        // Use this for initialization
        void Start()
        {

        }

        void OnDrag(Vector2 delta)
        {
            if (target != null)
            {
                // Clearing the click notification stops the drag from also counting as a click.
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
                // Horizontal motion sets the turn: −0.5 degrees per pixel times speed, so a 20
                // pixel drag to the right at speed 1 turns −10 degrees.
                Quaternion targetRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
                Vector3 tTargetAngles = targetRotation.eulerAngles;
                // Zeroing x and z keeps only the yaw.
                tTargetAngles.x = 0; tTargetAngles.z = 0;
                target.localEulerAngles = tTargetAngles;
            }
        }
    }
}
