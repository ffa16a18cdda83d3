/*
 * On each new press, reports through callback whether it hit a BoxCollider on this object or its
 * children. A hit gives true; any other collider, or no hovered UI object, gives false.
 */
using UnityEngine;
namespace UIExt
{
/// <summary>
/// 自定义输入处理，用于输入类界面的关闭
/// </summary>
public class UICustomInput : MonoBehaviour
{
	public CallFuncBool callback;
	
	public void ResetBoxes ()
	{
		
	}
  
	void Start ()
	{   

	}
 
	void Update ()
	{
		// Touch takes priority. Mouse buttons 0 to 2 are checked only when no finger is down, and
		// one frame triggers at most one check.
		if (Input.touchCount > 0)
		{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
						CheckClick();
		}
		else
		{
				for (int i = 0; i < 3; ++i)
				{
						if (Input.GetMouseButtonDown(i))
						{
								CheckClick();
								break;
						}
				}
		}
	}
	
	private void CheckClick()
	{
		if(null == UICamera.hoveredObject)
		{
			if(null != callback)
			{
				callback.Invoke(false);
			}
			return;
		}
		
		BoxCollider clickedBox = UICamera.hoveredObject.GetComponent<BoxCollider>();
		
		BoxCollider [] boxColliders = GetComponentsInChildren<BoxCollider>();
		if(null != boxColliders)
		{
			for(int index = 0; index < boxColliders.Length;index++)
			{
				//和监听块重叠，返回true
				if(boxColliders[index] == clickedBox)
				{
					if(null != callback)
					{
						callback.Invoke(true);
					}
					return;
				}
			}
		}
				
		if(null != callback)
		{
			callback.Invoke(false);
		}
	}
}
}
