/*
 * Resizes this widget to follow a child widget's height, or the printed height of the child's
 * label, and shifts listed transforms in y to match. Start caches the widget, its starting height,
 * a default padding and the starting positions of the listed transforms. Adapter compares the
 * child height with the last one seen and does nothing while it is unchanged. It runs every frame
 * unless manualAdapter is set, and a call made before Start is held until Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIExt
{
	public class AdapterWithChildHeight : MonoBehaviour
	{
		public bool manualAdapter;

		public UIWidget child;

		public float effectFactor = 1f;

		public int specifyHeight = -1;

		public int modifyHeight;

		public bool adapterOnLessHeight;

		public List<Transform> effectObject = new List<Transform>();

		protected UIWidget _widget;

		private int _lastHeight;

		private int _initHeight;

		private List<Vector3> _effectObjPos;

		private bool _start;

		private UILabel childLabel;

		private bool _adapterOnStart;

		public virtual void Start()
		{
			// The flag makes repeated Start calls do nothing; with no child assigned, the
			// component disables itself.
			if (!this._start)
			{
				this._start = true;
				if (this.child != null)
				{
					this.childLabel = this.child.GetComponent<UILabel>();
					this._widget = base.GetComponent<UIWidget>();
					this._initHeight = this._widget.height;
					if (this.modifyHeight == 0)
					{
						UISprite sprite = base.GetComponent<UISprite>();
						if (sprite != null)
						{
							Vector4 border = sprite.border;
							// By default the padding is the sprite's top plus bottom border, and
							// it is added twice.
							this.modifyHeight = Mathf.RoundToInt(border.y + border.w);
						}
					}
					if (this.effectObject != null && this.effectObject.Count > 0)
					{
						// Positions are recorded only when the list has entries at start; the
						// restore branches read them back by index.
						this._effectObjPos = new List<Vector3>();
						for (int i = 0; i < this.effectObject.Count; i++)
						{
							this._effectObjPos.Add(this.effectObject[i].localPosition);
						}
					}
					if (this._adapterOnStart)
					{
						this._adapterOnStart = true;
						this.Adapter();
					}
				}
				else
				{
					base.enabled = false;
				}
			}
		}

		private void Update()
		{
			if (!this.manualAdapter)
			{
				this.Adapter();
			}
		}

		public virtual void Adapter()
		{
			if (!this._start)
			{
				this._adapterOnStart = true;
			}
			else if (!(this._widget == null))
			{
				int childHeight = 0;
				if (this.childLabel == null)
				{
					childHeight = this.child.height;
				}
				else
				{
				    childHeight = Mathf.RoundToInt(this.childLabel.printedSize.y);
				}
				if (childHeight != this._lastHeight)
				{
					// -1 means growth from the initial height; any other value is a threshold the
					// child must pass before the widget grows.
					if (this.specifyHeight == -1)
					{
						if (childHeight > this._initHeight || this.adapterOnLessHeight)
						{
							// Shifts objects by the change since the last height, not from their
							// start. The first call compares against the initial height.
							int delta = childHeight - (this._lastHeight == 0 ? this._initHeight : this._lastHeight);
							// Example: initial height 100, modify height 10, first child height
							// 150 give delta 50 and widget 170, and listed objects move up 50 *
							// effectFactor, truncated.
							this._widget.height = childHeight + this.modifyHeight * 2;
							delta = (int)(delta * this.effectFactor);
							for (int i = 0; i < this.effectObject.Count; i++)
							{
								Vector3 localPosition = this.effectObject[i].localPosition;
								localPosition.y += delta;
								this.effectObject[i].localPosition = localPosition;
							}
						}
						else
						{
							// A smaller child without adapterOnLessHeight returns the widget and
							// listed objects to their starting height and y.
							this._widget.height = this._initHeight;
							for (int j = 0; j < this.effectObject.Count; j++)
							{
								Vector3 localPosition = this.effectObject[j].localPosition;
								localPosition.y = this._effectObjPos[j].y;
								this.effectObject[j].localPosition = localPosition;
							}
						}
						this._lastHeight = childHeight;
					}
					else
					{
						if (childHeight > this.specifyHeight)
						{
							// Example: threshold 120, child 150, initial 100 give overflow 30 and
							// widget 130, and each object goes to its starting y plus 30 *
							// effectFactor, an absolute position rather than a shift.
							int overflow = childHeight - this.specifyHeight;
							// Unlike the branch above, the modify height is not added here.
							this._widget.height = this._initHeight + overflow;
							overflow = (int)(overflow * this.effectFactor);
							for (int k = 0; k < this.effectObject.Count; k++)
							{
								Vector3 localPosition = this.effectObject[k].localPosition;
								localPosition.y = this._effectObjPos[k].y;
								localPosition.y += overflow;
								this.effectObject[k].localPosition = localPosition;
							}
						}
						else
						{
							this._widget.height = this._initHeight;
							for (int l = 0; l < this.effectObject.Count; l++)
							{
								Vector3 localPosition = this.effectObject[l].localPosition;
								localPosition.y = this._effectObjPos[l].y;
								this.effectObject[l].localPosition = localPosition;
							}
						}
						this._lastHeight = childHeight;
					}
					this._widget.MarkAsChanged();
				}
			}
		}
	}
}
