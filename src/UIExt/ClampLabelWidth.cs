/*
 * Lets an NGUI label grow freely on a single line until it is wider than clampWidth, then fixes
 * its width at clampWidth and lets it grow in height instead. Start finds the label, disabling
 * itself if there is none, and Clamp does the switching, called from Update unless manualHandler
 * is set.
 */
using UnityEngine;

namespace UIExt{
	public class ClampLabelWidth : MonoBehaviour {
		public bool manualHandler = false;
		public UILabel _label;
		public int clampWidth=0;
		
		protected void Start () {
			
			if(_label==null)
			{
				_label = GetComponent<UILabel>();
				if(_label==null)
				{
					enabled = false;
				}
			}
			if(_label != null)
			{
				if(clampWidth>0)
				{
					_label.overflowMethod = UILabel.Overflow.ResizeFreely;
				}
			}
			
		}
		
		// Update is called once per frame
		protected void Update () 
		{
			if(!manualHandler)
			{
				Clamp();	
			}
		}
		
		public void Clamp()
		{
			if(_label != null)
			{
				if(clampWidth>0)
				{
					// The label counts as single-line when its height is at most one line,
					// fontSize plus spacingY.
					if(_label.width <= clampWidth && _label.height<=_label.fontSize + _label.spacingY)
					{
						if(_label.overflowMethod!=UILabel.Overflow.ResizeFreely)
						{
							var localPos = _label.transform.localPosition;
							var originX = localPos.x;
							_label.overflowMethod = UILabel.Overflow.ResizeFreely;	
							_label.transform.localPosition = new Vector3(originX, localPos.y, localPos.z);
						}
					}
					else
					{
						if(_label.overflowMethod!=UILabel.Overflow.ResizeHeight)
						{
							var localPos = _label.transform.localPosition;
							var originX = localPos.x;
							// The width is set before switching to ResizeHeight, so the label
							// keeps clampWidth while its height grows; the saved x is written back
							// afterwards.
							_label.width = clampWidth;
							_label.overflowMethod = UILabel.Overflow.ResizeHeight;
							_label.transform.localPosition = new Vector3(originX, localPos.y, localPos.z);
						}
					}
				}
			}
		}
	}
}
