using UnityEngine;

namespace UIExt
{
	public class AdapterWidth : MonoBehaviour
	{
		public int addition;

		private void Start()
		{
			UIWidget component = base.GetComponent<UIWidget>();
			if (component != null)
			{
				// The addition is scaled by the width factor before being added. For example, an
				// addition of 100 at scale 1.5 adds 150.
				component.width = AdapterInfo._realScreenWidth + (int)((float)this.addition * AdapterInfo._scaleWidth);
			}
		}
	}
}
