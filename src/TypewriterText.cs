/*
 * Reveals a string on the UILabel of the same object one character per step. SetText loads the
 * text and clears the label, and Update adds a character once speed seconds have built up.
 * Finishing, on its own or through ForceComplete, clears the stored text and calls onOver.
 */
using System;
using UnityEngine;

public class TypewriterText : MonoBehaviour
{
	public float speed = 0.03f;

	public bool IsOver = true;

	private float time;

	private int index;

	private string full_text = string.Empty;

	private UILabel lab;

	public CallFuncVoid onOver;

	void Start()
	{
		this.lab = base.gameObject.GetComponent<UILabel>();
	}

	void Update()
	{
		if (!this.IsOver && this.full_text.Length > 0)
		{
			this.time += Time.deltaTime;
			// The end is detected one frame after the last character is shown, because this check
			// needs no elapsed time.
			if (this.index >= this.full_text.Length)
			{
				this.IsOver = true;
				this.time = 0f;
				this.index = 0;
				this.full_text = string.Empty;
                if (this.onOver != null)
				{
					this.onOver();
				}
			}
			else if (this.time >= this.speed && this.index < this.full_text.Length)
			{
				this.index++;
                // On a '[' the index jumps to just past the next "[-]", so a colour tag and the
                // text it wraps appear in one step. If no "[-]" follows, the index stays one past
                // the '['.
                if (this.full_text.Substring(this.index - 1, 1) == "[")
				{
                    int closeTagOffset = this.full_text.Substring(this.index, this.full_text.Length - this.index).IndexOf("[-]");
					if (closeTagOffset >= 0)
					{
						this.index += closeTagOffset + 3;
					}
				}
				// Leftover time is dropped, so at most one character appears per frame; with speed
				// 0.03 and frames of about 0.017 s, a character appears every second frame.
				this.time = 0f;
				if (this.lab != null)
				{
					this.lab.text = this.full_text.Substring(0, this.index);
				}
			}
		}
	}

	public void SetText(string text)
	{
		this.IsOver = false;
		if (this.lab != null)
		{
			this.lab.text = string.Empty;
		}
		this.index = 0;
		this.full_text = text ?? string.Empty;
		this.time = 0f;
	}

	public void ForceComplete()
	{
		this.lab.text = this.full_text;
        this.IsOver = true;
		this.time = 0f;
		this.index = 0;
        this.full_text = string.Empty;
        if (this.onOver != null)
        {
            this.onOver();
        }
	}
}
