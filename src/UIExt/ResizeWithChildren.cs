/*
 * Every frame sizes this widget to the screen-space box around the enabled widgets below it. The
 * box is built from their world corners, its two corners are projected through the camera of
 * NGUIHelper.uiCamera, and the difference becomes width and height in pixels.
 */
using UnityEngine;

namespace UIExt{
	public class ResizeWithChildren : MonoBehaviour {

		private UIWidget _widget;
		private UICamera _cam;
		void Start () {
			if(_widget==null)
			{
				_widget = GetComponent<UIWidget>();
			}
			_cam = NGUIHelper.uiCamera;
		}
		
		public void Resize()
		{
			if(_widget!=null)
			{
				Bounds bound = CalculateAbsoluteWidgetBounds(transform);
				Vector3 min = bound.center - bound.extents;
				Vector3 max = bound.center + bound.extents;
				min = _cam.camera.WorldToScreenPoint(min);
				max = _cam.camera.WorldToScreenPoint(max);
				// Projected corners at x 100 and 340 give width 240; the cast drops fractions.
				_widget.width = (int)(max.x - min.x);
				_widget.height = (int)(max.y - min.y);
			}
		}

		void Update () {
			Resize();
		}
		
		private Bounds CalculateAbsoluteWidgetBounds(Transform trans)
		{
			if (trans != null)
			{
				
				// This includes the widget on this object itself, which the loop skips so the
				// widget does not measure itself, and leaves out inactive objects.
				UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
				if (widgets.Length == 0)
				{
					return new Bounds(trans.position, Vector3.zero);
				}
				else
				{
					// Starting at the extremes lets the first corner replace both; if no corner is
					// seen, min.x stays above max.x.
					Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
					Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
					Vector3 xy;
					for (int i = 0, imax = widgets.Length; i < imax; ++i)
					{
						UIWidget w = widgets[i];
						if(!w.enabled){continue;}
						if(w.transform == trans)
						{continue;}
						Vector3[] corners = w.worldCorners;
						for (int j = 0; j < 4; ++j)
						{
							xy = corners[j];
							if (xy.x > max.x) max.x = xy.x;
							if (xy.y > max.y) max.y = xy.y;
							if (xy.z > max.z) max.z = xy.z;
							if (xy.x < min.x) min.x = xy.x;
							if (xy.y < min.y) min.y = xy.y;
							if (xy.z < min.z) min.z = xy.z;
						}
					}
					if (min.x > max.x)
					{
						// No enabled widget below this one: a point, as with no widgets at all.
						return new Bounds(trans.position, Vector3.zero);
					}
					Bounds bounds = new Bounds(min, Vector3.zero);
					bounds.Encapsulate(max);
					return bounds;
				}
			}
			else
			{
				return new Bounds(Vector3.zero, Vector3.zero);
			}
		}
	}

}
