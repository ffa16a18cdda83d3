using UnityEngine;

namespace UIExt
{
	/// <summary>
	/// Sizes the widget once on Start to the real screen size; later screen changes are not
	/// followed.
	/// </summary>
	public class AdapterFullScreen : MonoBehaviour
	{
		private void Start()
		{
			UIWidget component = base.GetComponent<UIWidget>();
			if (component != null)
			{
				component.width = AdapterInfo._realScreenWidth;
				component.height = AdapterInfo._realScreenHeight;
			}
		}
	}
}
