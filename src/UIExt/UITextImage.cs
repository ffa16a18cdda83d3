/*
 * Shows a string as a row or grid of sprites, one per character, each named by the prefix followed
 * by that character in the given atlas. A UILayoutByRowColLimit added to the widget's GameObject
 * positions the sprites whenever the content changes. Sprites are reused across texts, and extra
 * ones are hidden rather than destroyed. Text set before Start is held back and applied once Start
 * has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UIExt
{
public class UITextImage : MonoBehaviour
{
	public string _prefix = string.Empty;
	public UIAtlas _atlas;
	public LayoutOption _option =  LayoutOption.HorizontalCenter;
	public int rowOrColLimitNum = 0;
	public float horizontalSpace=0;
	public float verticalSpace=0;
	public string _text = string.Empty;
	public Color _color = Color.white;
	public UIWidget _widget;
	
	private UILayoutByRowColLimit _layout = null;
	private List<UISprite> _children = null;
	
	private bool _start = false;
	private string _startval = null;

	void Start () 
	{
		// The widget must be found before SetLayoutOption, which adds the layout to its
		// GameObject.
		if(null == _widget)
		{
        	_widget = GetComponent<UIWidget >();
		}
		
		if(null == _layout)
		{
			SetLayoutOption(_option, rowOrColLimitNum);
		}
		
		_start = true;
		if(null != _startval)
		{
			SetText(_startval);
		}
	}	
	
	/// <summary>
	/// The first call creates and sets up the layout. Later calls push changes only when the option
	/// differs, so a new limit alone is stored but not applied.
	/// </summary>
	public void SetLayoutOption(LayoutOption option, int rowOrCol = 0)
	{
		rowOrColLimitNum = rowOrCol;
		if(null == _layout)
		{
			_option = option;
			_layout = _widget.gameObject.AddComponent <UILayoutByRowColLimit>();
			_layout.rowOrColLimitNum  = rowOrColLimitNum;
			_layout.layoutOption = _option ;
			_layout.manual = true;
			// Zero spacing is left for UpdateContent to fill in from the first sprite's size.
			if(horizontalSpace>0)
			{
				_layout.horizontalSpace = horizontalSpace;	
			}
			if(verticalSpace>0)
			{
				_layout.verticalSpace = verticalSpace;
			}
			UpdateContent();
		}
		else if(_option != option)
		{
			_option = option;
			_layout.rowOrColLimitNum = rowOrColLimitNum;
			_layout.layoutOption = _option ;
			UpdateContent();
		}	
	}
	
	public void SetPrefix(string prefix)
	{
		_prefix = prefix;
		UpdateContent();
	}
	
	public void SetText(string text)
	{
		if(text != _text)
		{
			if(!_start)
			{
				_startval = text;
			} 
			else 
			{
				_text = text;
				UpdateContent();
			}
		}
	}
	
	public void SetNum(int num)
	{
		SetText(num.ToString());
	}
	
	protected void UpdateContent()
	{
		if(null == _layout)
		{
			SetLayoutOption(_option, rowOrColLimitNum);
		}
		
		// Empty text hides the sprites already made.
		if(_text.Length>0 || null != _children)
		{
			if(null == _children)
			{
				_children = new List<UISprite>();
			}
			
			int index = 0;
			for(;index<_text.Length;index++)
			{
				UISprite sp = null;
				// Existing sprites are reused by position. A new one is created only when the text
				// is longer than any shown before.
				if(index >= _children.Count)
				{
					sp = CreateSprite();			
					_children.Add(sp);
				}
				else
				{
					sp = _children[index];
					_children[index].gameObject.SetActive(true);
				}
				
				UpdateSprite(sp, _text[index]);
			}		
			
			for(;index<_children.Count;index++)
			{
				_children[index].gameObject.SetActive(false);
			}
			
			// Spacing is filled only once: a first sprite 24 pixels wide sets horizontalSpace to
			// 24, and that value then stays.
			if(0 == horizontalSpace && _children.Count>0)
			{
				horizontalSpace = _children[0].width;
				_layout.horizontalSpace = horizontalSpace;
			}
			if(0 == verticalSpace && _children.Count>0)
			{
				verticalSpace = _children[0].height;
				_layout.verticalSpace = verticalSpace;
			}
			
			_layout.Layout();
		}
	}
	
	private UISprite CreateSprite()
	{
		GameObject obj = NGUITools.AddChild(_widget.gameObject);
		UISprite resultSp = obj.AddComponent <UISprite >();
		obj.name = "UITextImageElem";
		// One depth above the owning widget, so the characters draw over it.
		resultSp.depth = _widget.depth +1; 
		
		return resultSp;
	}
	
	private void UpdateSprite(UISprite sp, char ch)
	{
		sp.atlas = _atlas;
		sp.spriteName = _prefix + ch;
		sp.color = _color;
		sp.MakePixelPerfect();
	}
}
}
