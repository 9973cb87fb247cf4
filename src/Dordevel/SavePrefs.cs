using System;
using System.Globalization;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// PlayerPrefs with typed values; a true flag on a write saves the prefs file at once.
	/// </summary>
	public static class SavePrefs
	{
		public static bool HasKey(string key, bool flag = false)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0, bool flag = false)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value, bool flag = false)
		{
			PlayerPrefs.SetInt(key, value);
			Save(flag);
		}

		public static float GetFloat(string key, float defaultValue = 0f, bool flag = false)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value, bool flag = false)
		{
			PlayerPrefs.SetFloat(key, value);
			Save(flag);
		}

		public static string GetString(string key, string defaultValue = "", bool flag = false)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value, bool flag = false)
		{
			PlayerPrefs.SetString(key, value);
			Save(flag);
		}

		/// <summary>
		/// Reads a value stored by Set as invariant text, so longs such as DateTime ticks come back exactly.
		/// </summary>
		public static T Get<T>(string key, T defaultValue, bool flag = false)
		{
			var text = PlayerPrefs.GetString(key, null);
			if (text == null)
			{
				return defaultValue;
			}
			return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
		}

		public static void Set<T>(string key, T value, bool flag = false)
		{
			PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
			Save(flag);
		}

		static void Save(bool flag)
		{
			if (flag)
			{
				PlayerPrefs.Save();
			}
		}
	}
}
