/*
 * Snaps a scroll view's panel to whole pages after a drag and reports the current page. OnDrag
 * adds up the drag delta. On release, OnPress moves one page forward for a net leftward drag, one
 * page back for a rightward one, and otherwise springs back to the current page. MoveToPage keeps
 * an unbounded page count, offsets the panel from its starting position by page times pageSize,
 * and reports that count wrapped into 0 to pageNum-1. A page requested before Start is only
 * stored, and Start applies it without animation.
 */
using UnityEngine;

namespace UIExt
{
/// <summary>
/// 用于分页滚动,WrapContent要放在ScrollView下(即放在第一个子节点)  注意区别ScrollView的上下左右滚动
/// </summary>
public class UIPageScrollview : MonoBehaviour
{
	public OnPageviewPage onPage;
	public UIScrollView scrollview;
	public int pageNum; //页数
	public float pageSize;//每页大小
	
	protected Vector3 initOffset;

	public int Page
	{
		get
		{
			return _actualPage;
		}
	}
	
	private int _currPage = 0;
	private bool _move = false; //是否滑动
	private Vector2 _delta = Vector2.zero;
	private int _actualPage = 0; //实际页面
	private bool _isReady = false;

	void Start()
	{
		_isReady = true;
		initOffset = scrollview.panel.cachedTransform.localPosition;
		
		if(0 == pageSize)
		{
			// A zero pageSize defaults to the visible width minus both soft clip edges. A 640 wide
			// view with softness 20 gives 600.
			pageSize = scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2;
		}
		if(0 != _currPage)
		{
			MoveToPage(_currPage,false);
		}
	}
	
	public void OnStoppedMoving()
	{
		
	}

	protected void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			_move = false;
			_delta = Vector2.zero;
		}
		else
		{
			if(_move)
			{
				// A negative total x means the finger moved left, which advances a page.
				if(_delta.x < 0)//右滑
				{
					NextPage(true);
				}
				else if(_delta.x > 0)//左滑
				{
					PrePage(true);
				}
				else
				{
					MoveToPage(_currPage,true);
				}
				_move = false;
			}
			else
			{
				MoveToPage(_currPage,true);
			}
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		_move = true;
		_delta += delta;
	}

	/// <summary>
	/// Lays the wrap content's children out one page apart.
	/// </summary>

	public void ResetPosition ()
	{
		UIWrapContent content = scrollview.transform.GetChild(0).GetComponent<UIWrapContent>();
		for (int i = 0; i < content.transform.childCount; ++i)
		{
			Transform t = content.transform.GetChild(i);
			t.localPosition = new Vector3(i * pageSize, t.localPosition.y);
		}
	}
	
	public void MoveToPage(int page,bool move)
	{		
		_currPage = page;	
		if(_isReady)
		{
			// The panel offset uses the unwrapped page, so paging past the end keeps moving
			// further instead of jumping back.
			SetContainerOffset(_currPage*pageSize,move);
			if(_currPage >= 0 && _currPage <pageNum)
			{
				_actualPage = _currPage;
			}
			else if(_currPage < 0)
			{
				// Negative pages fold from the end, so with 5 pages, page -1 reports 4 and
				// page -5 reports 0. pageNum must not be zero here.
				_actualPage = (_currPage%pageNum + pageNum)%pageNum;
			}
			else
			{
				// Pages past the end wrap forward: with 5 pages, page 7 reports 2.
				_actualPage = _currPage%pageNum;
			}
			if(null != onPage)
			{
				onPage(_actualPage);
			}
		}
	}
	
	public void PrePage(bool move)
	{
		_currPage--;
		MoveToPage(_currPage,move);
	}
	
	public void NextPage(bool move)
	{
		_currPage++;
		MoveToPage(_currPage,move);
	}
	
	public void  SetContainerOffset (float offset, bool spring = true)
	{ 
		if (scrollview != null && scrollview.panel != null)
		{	
			//因为panel的位置有偏移，根据当前的的位置再偏移
			Vector3 pos = Vector3.zero;
			pos.x = 0-offset;//割线位置;			
			if (spring)
			{
				SpringPanel.Begin(scrollview.panel.cachedGameObject, initOffset + pos, 8.0f);	
			}
			else
			{
				// For an instant move, the spring is stopped and the panel jumps. clipOffset then
				// shifts by the opposite of the jump, so the clipped area stays fixed on screen
				// while the content moves.
				scrollview.DisableSpring();
				Vector3 lastPost = scrollview.panel.cachedGameObject.transform.localPosition;
			   	Vector3 newPost = initOffset + pos;
			   	scrollview.panel.cachedGameObject.transform.localPosition = newPost;
			   	Vector3 deltaPost = newPost - lastPost;
			
			   	Vector2 clipOffset = scrollview.panel.clipOffset;
			   	clipOffset.x -= deltaPost.x;
			   	clipOffset.y -= deltaPost.y;    
				scrollview.panel.clipOffset = clipOffset;

				scrollview.UpdateScrollbars(false);
			}
		}
	}
}
}
