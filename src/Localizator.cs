using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text table, read once from Resources "Localizator".
/// </summary>
public class Localizator : ScriptableObject
{
	public Entry[] Entries;

	static Dictionary<string, string> _texts;

	/// <summary>
	/// The text of a key, or the key itself when the table has none.
	/// </summary>
	public static string s(string key)
	{
		if (_texts == null)
		{
			_texts = new Dictionary<string, string>();
			var entries = Resources.Load<Localizator>("Localizator").Entries;
			for (int i = 0; i < entries.Length; i++)
			{
				_texts[entries[i].Key] = entries[i].Value;
			}
		}
		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}

	[Serializable]
	public class Entry
	{
		public string Key;
		public string Value;
	}
}
