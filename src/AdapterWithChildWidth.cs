/*
 * Resizes this object's NGUI widget to follow a child's width, using the printed text width when
 * the child is a label, and shifts a list of effect transforms sideways with it. Start caches the
 * starting widget width, a side padding taken from the sprite border, and the starting local
 * positions of the effect objects. Adapter then recomputes only when the measured child width
 * differs from the last one it handled. Update calls Adapter every frame unless manualAdapter is
 * set, and a call made before Start is remembered and replayed at the end of Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdapterWithChildWidth : MonoBehaviour 
{
	public bool manualAdapter = false;
	public float widthFactor = 1.0f;
	public float effectFactor = 1.0f;
	public UIWidget child;
	/// <summary>
	/// Padding added on each side of the child width; when left at 0, Start takes it from the
	/// sprite's left plus right border.
	/// </summary>
	public int modifyWidth = 0;
	/// <summary>
	/// -1 means grow from the initial width once the child is wider; any other value is a threshold
	/// above which the widget grows by the excess times widthFactor.
	/// </summary>
	public int specifyWidth = -1;
	public List<Transform> effectObject = new List<Transform>();
	public bool adapterOnLessWidth = false;
	
	protected UIWidget _widget;
	
	private int _lastWidth = 0;
	private int _initWidth = 0;
	private List<Vector3> _effectObjPos = null;
	private UILabel childLabel = null;
	
	private bool _start = false;
	private bool _adapterOnStart = false;
	
    protected void Start () 
	{
		_start = true;
		if (child != null)
		{
			childLabel = child.GetComponent<UILabel>();
			_widget = gameObject.GetComponent<UIWidget>();
			_initWidth = _widget.width;
			if (modifyWidth == 0)
			{
				var sprite = this.GetComponent<UISprite>();
				if (sprite != null)
				{
					var border = sprite.border;
					modifyWidth = Mathf.RoundToInt(border.x + border.z);
				}
			}
			if(effectObject!=null && effectObject.Count>0)
			{
				_effectObjPos = new List<Vector3>();
				for(int i=0; i<effectObject.Count; i++)
				{
					_effectObjPos.Add(effectObject[i].localPosition);
				}
			}

			if(_adapterOnStart)
			{
				_adapterOnStart = false;
				Adapter();
			}
		}
		else
		{
			enabled = false;
		}
	}
	
    protected void Update() 
	{
		if(!manualAdapter)
		{
			Adapter();
		}
	}
	
	public void Adapter()
	{
		if(!_start)
		{
			_adapterOnStart = true;
			return;
		}
		if(_widget==null)
		{
			return;
		}
		var childWidth = 0;
		if(childLabel==null)
		{
			childWidth = child.width;
		}
		else 
		{
			childWidth = Mathf.RoundToInt(childLabel.printedSize.x);
		}
		// _lastWidth starts at 0, so the first nonzero measurement always triggers an update.
		if(childWidth!=_lastWidth)
		{
			if(specifyWidth == -1)
			{
				if(childWidth>_initWidth || adapterOnLessWidth)
				{
					// The shift is relative to the previous width, or to the initial width on the
					// first adaptation; for example 80 to 120 with effectFactor 0.5 moves the
					// objects 20 to the right.
					int delta = childWidth-(_lastWidth==0 ? _initWidth : _lastWidth);
					_widget.width = childWidth + modifyWidth*2;
					delta = (int)(delta*effectFactor);
					for(int i=0; i<effectObject.Count; i++)
					{
						var local = effectObject[i].localPosition;
						local.x += delta;
						effectObject[i].localPosition = local;
					}
				}
				else
				{
					_widget.width = _initWidth;
					for(int i=0; i<effectObject.Count; i++)
					{
						var local = effectObject[i].localPosition;
						local.x = _effectObjPos[i].x;
						effectObject[i].localPosition = local;
					}
				}
				_lastWidth = childWidth;
			}
			else
			{
				if(childWidth>specifyWidth)
				{
					int delta = childWidth-specifyWidth;
					// With specifyWidth 100, a child 140 wide and widthFactor 0.5, the widget
					// becomes its initial width plus 20; effect objects are placed from their
					// saved positions, not shifted from their current ones.
					_widget.width = _initWidth + (int)(delta*widthFactor);
					delta = (int)(delta*effectFactor);
					for(int i=0; i<effectObject.Count; i++)
					{
						var local = effectObject[i].localPosition;
						local.x = _effectObjPos[i].x;
						local.x += delta;
						effectObject[i].localPosition = local;
					}
				}
				else
				{
					_widget.width = _initWidth;
					for(int i=0; i<effectObject.Count; i++)
					{
						var local = effectObject[i].localPosition;
						local.x = _effectObjPos[i].x;
						effectObject[i].localPosition = local;
					}
				}
				_lastWidth = childWidth;
			}
			_widget.MarkAsChanged();
		}
	}
}
