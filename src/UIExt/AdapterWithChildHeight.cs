using System.Collections.Generic;
using UnityEngine;

namespace UIExt
{
	/// <summary>
	/// Resizes this widget to fit a child's height, or the printed height for a label, and shifts
	/// effectObject transforms to match.
	/// </summary>
	public class AdapterWithChildHeight : MonoBehaviour
	{
		public bool manualAdapter;

		public UIWidget child;

		public float effectFactor = 1f;

		/// <summary>
		/// -1 means grow with the child. Otherwise the widget grows by how far the child exceeds
		/// this height, relative to the initial height.
		/// </summary>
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
						UISprite component = base.GetComponent<UISprite>();
						if (component != null)
						{
							Vector4 border = component.border;
							// By default the padding is the sprite's top plus bottom border, and
							// it is added twice on line 947.
							this.modifyHeight = Mathf.RoundToInt(border.y + border.w);
						}
					}
					if (this.effectObject != null && this.effectObject.Count > 0)
					{
						this._effectObjPos = new List<Vector3>();
						for (int i = 0; i < this.effectObject.Count; i++)
						{
							this._effectObjPos.Add(this.effectObject[i].localPosition);
						}
					}
					// Adapter calls made before Start are deferred to here.
					if (this._adapterOnStart)
					{
						this._adapterOnStart = true;
						this.Adapter();
					}
				}
				else
				{
					// Without a child the component turns itself off and Adapter never resizes.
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
				int num = 0;
				if (this.childLabel == null)
				{
					num = this.child.height;
				}
				else
				{
				    // Labels use printedSize because the widget height can differ from the
				    // rendered text height.
				    num = Mathf.RoundToInt(this.childLabel.printedSize.y);
				}
				if (num != this._lastHeight)
				{
					if (this.specifyHeight == -1)
					{
						if (num > this._initHeight || this.adapterOnLessHeight)
						{
							// Shifts objects by the change since the last height, not from their
							// start. The first call compares against the initial height.
							int num2 = num - (this._lastHeight == 0 ? this._initHeight : this._lastHeight);
							this._widget.height = num + this.modifyHeight * 2;
							// The factor scales only the object shift, not the widget height. For
							// example, 40 px at factor 0.5 moves objects by 20.
							num2 = (int)((float)num2 * this.effectFactor);
							for (int i = 0; i < this.effectObject.Count; i++)
							{
								Vector3 localPosition = this.effectObject[i].localPosition;
								localPosition.y += (float)num2;
								this.effectObject[i].localPosition = localPosition;
							}
						}
						else
						{
							this._widget.height = this._initHeight;
							for (int j = 0; j < this.effectObject.Count; j++)
							{
								Vector3 localPosition2 = this.effectObject[j].localPosition;
								// Restores the positions saved in Start. _effectObjPos exists only
								// if the list had items at Start.
								localPosition2.y = (float)this._effectObjPos[j].y;
								this.effectObject[j].localPosition = localPosition2;
							}
						}
						this._lastHeight = num;
					}
					else
					{
						if (num > this.specifyHeight)
						{
							int num3 = num - this.specifyHeight;
							// Unlike line 947, the modify height is not added here.
							this._widget.height = this._initHeight + num3;
							num3 = (int)((float)num3 * this.effectFactor);
							for (int k = 0; k < this.effectObject.Count; k++)
							{
								Vector3 localPosition3 = this.effectObject[k].localPosition;
								localPosition3.y = (float)this._effectObjPos[k].y;
								localPosition3.y += (float)num3;
								this.effectObject[k].localPosition = localPosition3;
							}
						}
						else
						{
							this._widget.height = this._initHeight;
							for (int l = 0; l < this.effectObject.Count; l++)
							{
								Vector3 localPosition4 = this.effectObject[l].localPosition;
								localPosition4.y = (float)this._effectObjPos[l].y;
								this.effectObject[l].localPosition = localPosition4;
							}
						}
						this._lastHeight = num;
					}
					// Tells NGUI to rebuild the geometry after the height change.
					this._widget.MarkAsChanged();
				}
			}
		}
	}
}
