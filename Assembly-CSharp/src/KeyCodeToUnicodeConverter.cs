/*
 * Converts a few Unity key codes to display strings through a table filled once in the static
 * constructor. Any key not in the table gives an empty string rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class KeyCodeToUnicodeConverter
{
	static KeyCodeToUnicodeConverter()
	{
		m_keyToCharLUT.Add(KeyCode.BackQuote, "`"); 
		m_keyToCharLUT.Add(KeyCode.UpArrow, "↑"); 
		m_keyToCharLUT.Add(KeyCode.DownArrow, "↓"); 
	} 
	
	public static string Convert(KeyCode value)
	{
		string result = null;
		if(m_keyToCharLUT.TryGetValue(value, out result))
			return result;

		return string.Empty;
	}
	
	static Dictionary<KeyCode, string>	m_keyToCharLUT = new Dictionary<KeyCode, string>();
}
