using UnityEngine;

namespace UIExt
{
/// <summary>
/// 1.按钮带开关功能
/// </summary>
public class UIToogleButton : UIExtButton {
	
	public bool toggle = false;
	public string toggleSprite = string.Empty;
	private string o_nomalSprite= string.Empty;
	
	protected override void OnInit ()
	{
		base.OnInit ();
		// A toggle set on from the start shows the toggle sprite and keeps the normal one to go
		// back to.
		if(toggle && toggleSprite!=string.Empty)
		{
			o_nomalSprite = normalSprite;
			normalSprite = toggleSprite;
		}
	}
	
	/// <summary>
	/// Each press flips the toggle and swaps the normal sprite before the base state is applied, so
	/// the new sprite shows straight away. With no toggle sprite set, presses change nothing here.
	/// </summary>
	public override void SetState (UIButtonColor.State state, bool immediate)
	{
		switch (state)	
		{
		case UIButtonColor.State.Pressed:
			if(toggleSprite!=string.Empty)
			{
				if(!toggle)
				{
					o_nomalSprite = normalSprite;
					normalSprite = toggleSprite;
					toggle = true;
				}
				else
				{
					normalSprite = o_nomalSprite;
					toggle = false;
				}
			}
			
			break;
		}
		
		base.SetState(state, immediate);
	}

}
}
