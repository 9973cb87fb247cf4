// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value prefs kept in a JSON file whose path is a setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
		static Dictionary<string, object> _values;

		/// <summary>
		/// Host side: the file the prefs are read from and saved to (a JSON object of numbers and
		/// strings). Setting it drops what was read before, so the next access reads the file again.
		/// </summary>
		public static string FilePath
		{
			get { return _filePath; }
			set
			{
				_filePath = value;
				_values = null;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, object>();
					if (File.Exists(_filePath))
					{
						using (var document = JsonDocument.Parse(File.ReadAllText(_filePath)))
						{
							foreach (var property in document.RootElement.EnumerateObject())
							{
								if (property.Value.ValueKind == JsonValueKind.Number)
									_values[property.Name] = property.Value.GetDouble();
								else
									_values[property.Name] = property.Value.ToString();
							}
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is double ? (int)(double)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = (double)value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = (double)value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// Writes the prefs to the file; Unity also saves them when the application quits.
		/// </summary>
		public static void Save()
		{
			var sorted = new SortedDictionary<string, object>(Values, StringComparer.Ordinal);
			File.WriteAllText(_filePath, JsonSerializer.Serialize(sorted, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
