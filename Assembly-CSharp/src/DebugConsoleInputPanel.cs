/*
 * Keeps the console's typed line in a StringBuilder and redraws it each frame into a UI Text. The
 * line is drawn as the prompt string, a space, then the trimmed input. Append, TrimEnd, Clear and
 * the Text setter edit the buffer; Update only reads it.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DebugConsoleInputPanel : MonoBehaviour
{
	public Text	Label;
	/// <summary>
	/// Prompt prefix drawn before the input text.
	/// </summary>
	public string CarrotString = ">";

	StringBuilder m_inputTextBuilder = new StringBuilder();

	public	void Append(string text)
	{
		// Prevent two spaces form appearing in the input when a history item is selected.
		if(m_inputTextBuilder.Length == 0 && text.StartsWith(" "))
			text = text.TrimStart(new char[]{' '});

		m_inputTextBuilder.Append(text);
	}

	public	void TrimEnd(int letterCount)
	{
		// Clamped to the current length. For example, with 3 characters, TrimEnd(5) removes 3 and
		// leaves 0 instead of setting a negative length, which StringBuilder rejects.
		m_inputTextBuilder.Length -= Mathf.Min(letterCount, m_inputTextBuilder.Length);
	}

	public	void Clear()
	{
		Text = string.Empty;
		m_inputTextBuilder.Length = 0;
	}

	public string Text
	{
		get
		{
			return m_inputTextBuilder.ToString();
		}
		set
		{
			m_inputTextBuilder.Length = 0;
			m_inputTextBuilder.Append(value);
		}
	}

	//---------------------------------------------------------------------------------------------
	// Ticking
	void Update()
	{
		DrawInputBox();
	}
    
	protected void DrawInputBox()
	{
		// Trimming affects only the display; leading and trailing spaces stay in the buffer and in
		// Text.
		Label.text = CarrotString + " " + m_inputTextBuilder.ToString().Trim();
	}
}
