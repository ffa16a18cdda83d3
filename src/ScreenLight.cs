/*
 * Starts and stops alpha tweens on three light sprites: Play enables each sprite's TweenAlpha and
 * Stop disables them again.
 */
using UnityEngine;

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
		TweenAlpha tween1 = Light_1.GetComponent<TweenAlpha>();
		TweenAlpha tween2 = Light_2.GetComponent<TweenAlpha>();
		TweenAlpha tween3 = Light_3.GetComponent<TweenAlpha>();
        tween1.enabled = true;
        tween2.enabled = true;
        tween3.enabled = true;
		// Only the first light is anchored, with zero offsets, to the scene object named UI Root;
		// Stop leaves that anchor in place.
		Light_1.SetAnchor(GameObject.Find("UI Root"), 0, 0, 0, 0);
	}

	public void Stop()
	{
        TweenAlpha tween1 = Light_1.GetComponent<TweenAlpha>();
		TweenAlpha tween2 = Light_2.GetComponent<TweenAlpha>();
		TweenAlpha tween3 = Light_3.GetComponent<TweenAlpha>();
		tween1.enabled = false;
		tween2.enabled = false;
		tween3.enabled = false;
	}

	void Update()
	{
	}
}
