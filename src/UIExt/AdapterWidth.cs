/*
 * On start, widens this object's UIWidget to the real screen width plus addition times the width
 * scale, truncated.
 */
using UnityEngine;

namespace UIExt
{
	public class AdapterWidth : MonoBehaviour
	{
		public int addition;

		private void Start()
		{
			UIWidget widget = base.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.width = AdapterInfo._realScreenWidth + (int)(this.addition * AdapterInfo._scaleWidth);
			}
		}
	}
}
