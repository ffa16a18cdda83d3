/*
 * Widens a UIWidget by the gap between the real and manual screen widths at start, and again
 * whenever its width stops matching the last value written, each frame unless manualAdapter is
 * set.
 */
using UnityEngine;

namespace UIExt
{
	public class AdapterWidthDelta : MonoBehaviour
	{
		public bool manualAdapter;

		private int _lastWidth;

		private UIWidget _widget;

		private void Start()
		{
			if (this._widget == null)
			{
				this._widget = base.GetComponent<UIWidget>();
			}
			if (this._widget.width != this._lastWidth)
			{
				// Example: width 200, real 1136, manual 960 give 376; the widget then equals the
				// stored value, so later frames skip it.
				this._lastWidth = this._widget.width + AdapterInfo._realScreenWidth - AdapterInfo._manualWidth;
				this._widget.width = this._lastWidth;
			}
		}

		private void Update()
		{
			if (!this.manualAdapter)
			{
				this.Adapter();
			}
		}

		public void Adapter()
		{
			if (this._widget != null)
			{
				if (this._widget.width != this._lastWidth)
				{
					this._lastWidth = this._widget.width + AdapterInfo._realScreenWidth - AdapterInfo._manualWidth;
					this._widget.width = this._lastWidth;
				}
			}
		}
	}
}
