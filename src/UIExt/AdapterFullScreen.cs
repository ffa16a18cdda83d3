/*
 * Sizes this object's UIWidget, if it has one, to the real screen width and height on start.
 */
using UnityEngine;

namespace UIExt
{
	public class AdapterFullScreen : MonoBehaviour
	{
		private void Start()
		{
			UIWidget widget = base.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.width = AdapterInfo._realScreenWidth;
				widget.height = AdapterInfo._realScreenHeight;
			}
		}
	}
}
