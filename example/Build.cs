/*
 * Shorthand constructors for scene objects. Each helper makes a named GameObject under a parent,
 * adds the requested component, and returns it so callers can chain assignments. Box, Text and
 * Button layer settings on top of Object and Ui.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shorthands for building objects the way the editor's scene files would hold them.
/// </summary>
public static class Build
{
	public static GameObject Object(string name, Transform parent, Vector3 localPosition)
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps local values. With a null parent the object sits at the
		// scene root, so localPosition is its world position.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Object<T>(string name, Transform parent, Vector3 localPosition) where T : Component
	{
		return Object(name, parent, localPosition).AddComponent<T>();
	}

	/// <summary>
	/// A UI object: it has a RectTransform.
	/// </summary>
	public static GameObject Ui(string name, Transform parent)
	{
		// Passing typeof(RectTransform) makes the transform a RectTransform, which lets callers
		// cast transform to it.
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	public static T Ui<T>(string name, Transform parent) where T : Component
	{
		return Ui(name, parent).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var label = Ui<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static Image Image(string name, Transform parent)
	{
		return Ui<Image>(name, parent);
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		return Button<Button>(name, parent, onClick);
	}

	public static T Button<T>(string name, Transform parent, UnityAction onClick) where T : Button
	{
		var button = Ui<T>(name, parent);
		// A null onClick adds no listener.
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A solid or trigger box on a layer.
	/// </summary>
	public static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, int layer, bool trigger)
	{
		var box = Object<BoxCollider>(name, parent, position);
		box.size = size;
		box.isTrigger = trigger;
		box.gameObject.layer = layer;
		return box;
	}

	public static T[] Array<T>(int count, Func<int, T> make)
	{
		// Calls make once per index from 0 upwards. A count of 0 gives an empty array.
		var items = new T[count];
		for (int i = 0; i < count; i++)
			items[i] = make(i);
		return items;
	}
}
