// Stand-in for UnityEngine.JsonUtility (Unity engine): fills the public fields of an object from JSON; references to assets are written as their names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Sets public instance fields from the parsed JSON, recursing into arrays, lists and nested
	/// objects; unlike Unity, an enum may also be given as its name.
	/// </summary>
	public static class JsonUtility
	{
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (var document = JsonDocument.Parse(json))
				Fill(document.RootElement, objectToOverwrite);
		}

		static void Fill(JsonElement element, object target)
		{
			foreach (var property in element.EnumerateObject())
			{
				var field = target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
				if (field != null)
					field.SetValue(target, Read(property.Value, field.FieldType));
			}
		}

		static object Read(JsonElement element, Type type)
		{
			if (element.ValueKind == JsonValueKind.Null)
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				return Resources.Find(element.GetString(), type);
			if (type.IsEnum)
				return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString()) : Enum.ToObject(type, element.GetInt32());
			if (type == typeof(string))
				return element.GetString();
			if (type == typeof(bool))
				return element.GetBoolean();
			if (type.IsPrimitive)
				return Convert.ChangeType(element.GetDouble(), type);
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = new List<object>();
				foreach (var item in element.EnumerateArray())
					items.Add(Read(item, itemType));
				if (type.IsArray)
				{
					var array = Array.CreateInstance(itemType, items.Count);
					for (int i = 0; i < items.Count; i++)
						array.SetValue(items[i], i);
					return array;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items)
					list.Add(item);
				return list;
			}
			var value = Activator.CreateInstance(type, true);
			Fill(element, value);
			return value;
		}
	}
}
