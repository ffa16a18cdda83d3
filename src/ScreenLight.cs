using UnityEngine;

/// <summary>
/// Enables or disables the TweenAlpha on three sprites; each sprite must carry a TweenAlpha
/// component or Play and Stop fail.
/// </summary>
public class ScreenLight : MonoBehaviour
{
	public UISprite Light_1;

	public UISprite Light_2;

	public UISprite Light_3;

	void Start()
	{
	}

	public void Play()
	{
		TweenAlpha component = Light_1.GetComponent<TweenAlpha>();
		TweenAlpha component2 = Light_2.GetComponent<TweenAlpha>();
		TweenAlpha component3 = Light_3.GetComponent<TweenAlpha>();
        component.enabled = true;
        component2.enabled = true;
        component3.enabled = true;
		// Looked up by name on every call, so the root object must be named exactly "UI Root".
		GameObject gameObject = GameObject.Find("UI Root");
		Light_1.SetAnchor(gameObject, 0, 0, 0, 0);
	}

	/// <summary>
	/// Disabling the tweens freezes each sprite at its current alpha rather than resetting it.
	/// </summary>
	public void Stop()
	{
        TweenAlpha component = Light_1.GetComponent<TweenAlpha>();
		TweenAlpha component2 = Light_2.GetComponent<TweenAlpha>();
		TweenAlpha component3 = Light_3.GetComponent<TweenAlpha>();
		component.enabled = false;
		component2.enabled = false;
		component3.enabled = false;
	}

	void Update()
	{
	}
}
