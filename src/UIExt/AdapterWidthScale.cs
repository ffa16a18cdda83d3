/*
 * Multiplies a UIWidget's width by the AdapterInfo width scale whenever it differs from the last
 * value written, checked in OnEnable, Start and every Update.
 */
using UnityEngine;

namespace UIExt
{
	public class AdapterWidthScale : MonoBehaviour
	{
		private int _lastWidth;

		private UIWidget _widget;

		private void Start()
		{
			if (this._widget == null)
			{
				this._widget = base.GetComponent<UIWidget>();
			}
			// OnEnable runs before Start, so on first enable the width is already scaled and Start
			// finds it equal to the stored value.
			int width = this._widget.width;
			if (width != this._lastWidth)
			{
				this._lastWidth = (int)(width * AdapterInfo._scaleWidth);
				this._widget.width = this._lastWidth;
			}
		}

		private void OnEnable()
		{
			if (this._widget == null)
			{
				this._widget = base.GetComponent<UIWidget>();
			}
			int width = this._widget.width;
			if (width != this._lastWidth)
			{
				this._lastWidth = (int)(width * AdapterInfo._scaleWidth);
				this._widget.width = this._lastWidth;
			}
		}

		private void Update()
		{
			int width = this._widget.width;
			if (width != this._lastWidth)
			{
				// Example: width 100 with scale 1.2 becomes 120; any width set from elsewhere is
				// scaled again here.
				this._lastWidth = (int)(width * AdapterInfo._scaleWidth);
				this._widget.width = this._lastWidth;                
			}
		}
	}
}
