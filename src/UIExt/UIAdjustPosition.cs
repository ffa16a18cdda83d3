/*
 * Places a widget at a screen point, such as a finger hint, and pulls it back inside the screen.
 * The screen is split into four quadrants around its center. The quadrant holding the point
 * decides which widget corner is pinned to it, so the widget extends toward the screen center.
 * SetPosition puts that corner on the point, then the far edges are measured in screen pixels and
 * any overflow is removed from the local position. World points and the current touch are
 * converted to screen points and sent through the same method.
 */
using UnityEngine;

namespace UIExt
{
/// <summary>
/// 调整位置控制类，自动适配屏幕，如手指位置提示
/// </summary>
#region UIAdjustPosition
public class UIAdjustPosition : MonoBehaviour
{
	/// <summary>
	/// The widget being positioned and clamped. All size and corner math reads from it.
	/// </summary>
	public UIWidget adjustWidget;
	
	void Start()
	{
		if(adjustWidget == null)
		{
			adjustWidget = GetComponent<UIWidget>();			
		}
	}
	
	/// <summary>
	/// Projects a world point through the UI camera into screen pixels, then places and clamps the
	/// widget around it.
	/// </summary>
	public void AdjustWorldPosition(Vector3 position)
	{
		AdjustScreenPosition(NGUIHelper.uiCamera.camera.WorldToScreenPoint(position));
	}
	/// <param name="position">显示中心位置</param>
	public void AdjustScreenPosition(Vector3 position)
	{
		// Depth is cleared so the screen-to-world conversion below does not depend on the incoming
		// z.
		position.z = 0;
		// The screen center lines pick the quadrant. A point exactly on either line falls through
		// to the final Center branch, which does no clamping.
		float halfScreenWidth = Screen.width * 0.5f;
		float halfScreenHeight = Screen.height * 0.5f;
		// The widget size is turned into screen pixels by dividing by the active scale, and shifts
		// below multiply by the same scale to go back. With scale 2, a 200 by 100 widget counts as
		// 100 by 50 pixels.
		Vector2 widgetSize = new Vector2(adjustWidget.width/AdapterInfo._activeScale,adjustWidget.height/AdapterInfo._activeScale);
		// Despite its name this is a world point; SetPosition assigns it to transform.position.
		Vector3 localPosition = NGUIHelper.uiCamera.camera.ScreenToWorldPoint(position);
		if(position.x < halfScreenWidth && position.y < halfScreenHeight)//左下角
		{
			//左下角顶点转化，并且移动y轴
			SetPosition(UIWidget.Pivot.BottomLeft,localPosition);
			// worldCorners index 0 is the bottom-left corner. Adding the size gives the top-right
			// corner in screen pixels.
			Vector3 leftBottom = NGUIHelper.uiCamera.camera.WorldToScreenPoint (adjustWidget.worldCorners[0]);
			float leftBottomTX = leftBottom.x+widgetSize.x;
			float leftBottomTY = leftBottom.y+widgetSize.y;
						
			// A negative shift is how far that corner passes the right or top screen edge; a
			// positive one means it fits and is cleared to zero. Example at scale 1: a 500 wide
			// widget whose left edge is at x 350 on an 800 wide screen ends at 850, so shiftX is
			// -50 and the widget moves 50 to the left.
			float shiftX = Screen.width - leftBottomTX;
			float shiftY = Screen.height - leftBottomTY;
			if(shiftX > 0)
			{
				shiftX = 0;
			}
			if(shiftY>0)
			{
				shiftY = 0;
			}
			Vector3 vec = adjustWidget.transform.localPosition;
			vec.x += shiftX * AdapterInfo._activeScale;
			vec.y += shiftY * AdapterInfo._activeScale;
			adjustWidget.transform.localPosition = vec;
		}
		else if(position.x < halfScreenWidth && position.y > halfScreenHeight)//左上角
		{
			//左上角顶点转化，并且移动y轴
			SetPosition(UIWidget.Pivot.TopLeft,localPosition);
			// Index 1 is the top-left corner. Subtracting the height gives the bottom edge, which
			// must stay at or above screen y 0.
			Vector3 leftTop = NGUIHelper.uiCamera.camera.WorldToScreenPoint (adjustWidget.worldCorners[1]);
			float leftTopTX = leftTop.x+widgetSize.x;
			float leftTopTY = leftTop.y-widgetSize.y;
						
			float shiftX = Screen.width - leftTopTX;
			// A bottom edge below zero gives a positive shift that moves the widget up. A bottom
			// edge above zero leaves it where it is.
			float shiftY = 0 - leftTopTY;
			if(shiftX > 0)
			{
				shiftX = 0;
			}
			if(leftTopTY>0)
			{
				shiftY = 0;
			}
						
			Vector3 vec = adjustWidget.transform.localPosition;
			vec.x += shiftX * AdapterInfo._activeScale;
			vec.y += shiftY * AdapterInfo._activeScale;
			adjustWidget.transform.localPosition = vec;
		}
		else if(position.x > halfScreenWidth && position.y < halfScreenHeight)//右下角
		{
			SetPosition(UIWidget.Pivot.BottomRight,localPosition);
			// Index 3 is the bottom-right corner. Subtracting the width gives the left edge in
			// screen pixels.
			Vector3 rightBottom = NGUIHelper.uiCamera.camera.WorldToScreenPoint (adjustWidget.worldCorners[3]);
			float rightBottomTX = rightBottom.x-widgetSize.x;
			float rightBottomTY = rightBottom.y+widgetSize.y;
			// A negative left edge is the overflow past screen x 0. It is subtracted below, so the
			// widget moves right by that amount.
			float shiftX = rightBottomTX;
			float shiftY = Screen.height - rightBottomTY;
			if(shiftX > 0)
			{
				shiftX = 0;
			}
			if(shiftY>0)
			{
				shiftY = 0;
			}
						
			Vector3 vec = adjustWidget.transform.localPosition;
			vec.x -= shiftX * AdapterInfo._activeScale;
			vec.y += shiftY * AdapterInfo._activeScale;
			adjustWidget.transform.localPosition = vec;
		}
		else if(position.x > halfScreenWidth && position.y > halfScreenHeight)//右上角
		{
			SetPosition(UIWidget.Pivot.TopRight,localPosition);
			// Index 2 is the top-right corner. The left and bottom edges are tested against zero,
			// and any negative overflow is subtracted so the widget moves right and up.
			Vector3 rightTop = NGUIHelper.uiCamera.camera.WorldToScreenPoint (adjustWidget.worldCorners[2]);
			float rightTopTX = rightTop.x-widgetSize.x;
			float rightTopTY = rightTop.y-widgetSize.y;
			float shiftX = rightTopTX;
			float shiftY = rightTopTY;
			if(shiftX > 0)
			{
				shiftX = 0;
			}
			if(shiftY>0)
			{
				shiftY = 0;
			}

			Vector3 vec = adjustWidget.transform.localPosition;
			vec.x -= shiftX * AdapterInfo._activeScale;
			vec.y -= shiftY * AdapterInfo._activeScale;
			adjustWidget.transform.localPosition = vec;
		}
		else
		{
			SetPosition(UIWidget.Pivot.Center,localPosition);
		}
	}
	
	/// <summary>
	/// Uses the current touch position from NGUIHelper as the screen point.
	/// </summary>
	public void AdjustScreenPosition()
	{
		Vector2 pos = NGUIHelper.GetTouchPosition();
		AdjustScreenPosition(new Vector3(pos.x,pos.y));
	}

	/// <summary>
	/// Puts the widget's world position on the point. The widget's own pivot is never changed, so
	/// the local position is then moved by the offset between its current pivot and the requested
	/// one, which lands the requested corner on the point. Offsets use the unscaled widget width
	/// and height.
	/// </summary>
	protected void SetPosition(UIWidget.Pivot pivot,Vector3 position)
	{
		adjustWidget.transform.position = position;
		// A matching pivot needs no offset. Pivot pairs without a branch below, such as a current
		// Left pivot, get none either.
		if(adjustWidget.pivot != pivot)
		{
			float width = adjustWidget.width;
			float height = adjustWidget.height;
			// For a Center target, each branch moves the widget by the offset from its current
			// pivot to its middle.
			if(pivot == UIWidget.Pivot.Center)
			{
				if(adjustWidget.pivot == UIWidget.Pivot.Bottom)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y -= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.BottomRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y -= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Right)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Top)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
			}
			else if(pivot == UIWidget.Pivot.BottomLeft)
			{
				// From Center, the bottom-left corner sits half the size down and to the left of
				// the point, so the widget moves half its width right and half its height up. A
				// 200 by 100 widget shifts by 100 and 50.
				if(adjustWidget.pivot == UIWidget.Pivot.Center)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Bottom)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.BottomRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Right)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Top)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
			}
			else if(pivot == UIWidget.Pivot.BottomRight)
			{
				if(adjustWidget.pivot == UIWidget.Pivot.Center)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Bottom)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.BottomLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Right)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y += height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Top)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width;
					vec.y += height;
					adjustWidget.transform.localPosition = vec;
				}
			}
			else if(pivot == UIWidget.Pivot.TopRight)
			{
				if(adjustWidget.pivot == UIWidget.Pivot.Center)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					vec.y -= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Bottom)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					vec.y -= height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.BottomLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width;
					vec.y -= height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Right)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y-= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Top)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x -= width;
					adjustWidget.transform.localPosition = vec;
				}
			}
			else if(pivot == UIWidget.Pivot.TopLeft)
			{
				if(adjustWidget.pivot == UIWidget.Pivot.Center)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y -= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Bottom)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					vec.y -= height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.BottomLeft)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.y -= height;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Right)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x +=width;
					vec.y -= height*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.Top)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width*0.5f;
					adjustWidget.transform.localPosition = vec;
				}
				else if(adjustWidget.pivot == UIWidget.Pivot.TopRight)
				{
					Vector3 vec = adjustWidget.transform.localPosition;
					vec.x += width;
					adjustWidget.transform.localPosition = vec;
				}
			}
		}
	}
}
#endregion
}
