/*
 * Pins an object to a screen edge, corner or centre chosen by mode. Enabled, the component moves
 * its world position to points built from the AdapterInfo bottom-left and top-right corners;
 * disabled, it puts the local position on the designed half width and height instead. Start always
 * takes the enabled path, and with mode None the position is left untouched either way.
 */
using UnityEngine;

namespace UIExt
{
	public class Adapter : MonoBehaviour
	{
		public AdapterMode mode = AdapterMode.None;

		private void Start()
		{
			this.DoAdapter(true);
		}

        /// <summary>
        /// The argument becomes the component's enabled state before the branch reads it back, so
        /// DoAdapter(false) both disables the component and snaps the object to the designed
        /// layout.
        /// </summary>
        public void DoAdapter(bool adapter)
		{
		    base.enabled = adapter;
			if (base.enabled)
			{
				if (this.mode != AdapterMode.None)
				{
					// Copying the current position keeps z, and for Left and Right also y; only
					// the chosen axes are overwritten before the single write-back.
					Vector3 position = base.transform.position;
					if (this.mode == AdapterMode.LeftTop)
                    {
						position.x = AdapterInfo._bottomLeft.x;
						position.y = AdapterInfo._topRight.y;
					}
					else if (this.mode == AdapterMode.RightTop)
					{
						position.x = AdapterInfo._topRight.x;
						position.y = AdapterInfo._topRight.y;
					}
					else if (this.mode == AdapterMode.LeftBottom)
					{
						position.x = AdapterInfo._bottomLeft.x;
						position.y = AdapterInfo._bottomLeft.y;
					}
					else if (this.mode == AdapterMode.RightBottom)
					{
						position.x = AdapterInfo._topRight.x;
						position.y = AdapterInfo._bottomLeft.y;
					}
					else if (this.mode == AdapterMode.Center)
					{
						// Centre points are midpoints of the two corners: with bottom-left x of -3
						// and top-right x of 5, x becomes 0.5 * (5 + -3) = 1.
						position.x = 0.5f * (AdapterInfo._topRight.x + AdapterInfo._bottomLeft.x);
						position.y = 0.5f * (AdapterInfo._topRight.y + AdapterInfo._bottomLeft.y);
					}
					else if (this.mode == AdapterMode.CenterLeft)
					{
						position.x = AdapterInfo._bottomLeft.x;
						position.y = 0.5f * (AdapterInfo._topRight.y + AdapterInfo._bottomLeft.y);
					}
					else if (this.mode == AdapterMode.CenterRight)
					{
						position.x = AdapterInfo._topRight.x;
						position.y = 0.5f * (AdapterInfo._topRight.y + AdapterInfo._bottomLeft.y);
					}
					else if (this.mode == AdapterMode.CenterTop)
					{
						position.x = 0.5f * (AdapterInfo._topRight.x + AdapterInfo._bottomLeft.x);
						position.y = AdapterInfo._topRight.y;
					}
					else if (this.mode == AdapterMode.CenterBottom)
					{
						position.x = 0.5f * (AdapterInfo._topRight.x + AdapterInfo._bottomLeft.x);
						position.y = AdapterInfo._bottomLeft.y;
					}
					else if (this.mode == AdapterMode.Left)
					{
						position.x = AdapterInfo._bottomLeft.x;
					}
					else if (this.mode == AdapterMode.Right)
					{
						position.x = AdapterInfo._topRight.x;
					}
					base.transform.position = position;
				}
			}
        
			else if (this.mode != AdapterMode.None)
			{
				// Here positions are local to the parent: for RightBottom with designed half sizes
				// 480 and 320 the object goes to (480, -320), and Center goes to the parent's
				// origin.
				Vector3 localPosition = base.transform.localPosition;
				if (this.mode == AdapterMode.LeftTop)
				{
					localPosition.x = -AdapterInfo._designedHalfWidth;
					localPosition.y = AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.RightTop)
				{
					localPosition.x = AdapterInfo._designedHalfWidth;
					localPosition.y = AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.LeftBottom)
				{
					localPosition.x = -AdapterInfo._designedHalfWidth;
					localPosition.y = -AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.RightBottom)
				{
					localPosition.x = AdapterInfo._designedHalfWidth;
					localPosition.y = -AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.Center)
				{
					localPosition.x = 0f;
					localPosition.y = 0f;
				}
				else if (this.mode == AdapterMode.CenterLeft)
				{
					localPosition.x = -AdapterInfo._designedHalfWidth;
					localPosition.y = 0f;
				}
				else if (this.mode == AdapterMode.CenterRight)
				{
					localPosition.x = AdapterInfo._designedHalfWidth;
					localPosition.y = 0f;
				}
				else if (this.mode == AdapterMode.CenterTop)
				{
					localPosition.x = 0f;
					localPosition.y = AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.CenterBottom)
				{
					localPosition.x = 0f;
					localPosition.y = -AdapterInfo._designedHalfHeight;
				}
				else if (this.mode == AdapterMode.Left)
				{
					localPosition.x = -AdapterInfo._designedHalfWidth;
				}
				else if (this.mode == AdapterMode.Right)
				{
					localPosition.x = AdapterInfo._designedHalfWidth;
				}
				base.transform.localPosition = localPosition;
			}
		}
	}
}
