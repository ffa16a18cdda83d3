/*
 * Drag container that hands drag permission, drag start and drag end to optional callbacks, and
 * never claims a touch as inside itself.
 */
using UnityEngine;
namespace UIExt
{
/// <summary>
///	屏幕另一侧也是可拖动块的 DragContaienr
/// </summary>
public class UICommonDragContainer : UIDragContainer
{
	public OnDragCellAvailable onDragCellAvailable; //是否允许进入侦听
	public OnDragCellEnded onDragCellEnded; //结果回调
	public OnDragCellStarted onDragCellStarted; //开始拖动回调
	
	public int Index = 0; //用来区分是哪一个容器
	
	
	public override bool IsItemAbleDrag (UIDragCell dragCell)
	{
		// With no callback set, every cell may be dragged.
		if(null != onDragCellAvailable)
		{
			return onDragCellAvailable.Invoke(this, dragCell);
		}
		
		return true;
	}
	
	/// <summary>
	/// Always false, so no touch counts as landing inside this container.
	/// </summary>
	public override bool IsTouchInSide (UIDragCell dragCell)
	{
		return false;
	}
	
	public override void OnDragItemStarted (UIDragCell dragCell)
	{				
		if(null != onDragCellStarted)
		{
			onDragCellStarted(this, dragCell);
		}
	}
	
	/// <summary>
	/// The dragged cell's GameObject is destroyed unless the end callback exists and returns true.
	/// </summary>
	public override void OnDragItemEnded (UIDragCell dragCell, UIDragContainer otherCaintainer, UIDragCell otherCell)
	{
		if(null != onDragCellEnded)
		{
			DragCellEndParam param = new DragCellEndParam();
			param.container = this;
			param.cell = dragCell;
			param.otherCaintainer= otherCaintainer;
			param.otherCell = otherCell;			
			if(onDragCellEnded(param))
			{
				//如果返回true，内部不自动销毁
				return;
			}
		}
		
		//销毁当前的进行了拖动的object
		Destroy(dragCell.gameObject);
	}
}
}
