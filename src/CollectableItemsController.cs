using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pickup pool: pickups are child objects on layer 17 made on demand and reused once inactive.
/// </summary>
public class CollectableItemsController : MonoBehaviour
{
	private static CollectableItemsController _instance;
	private static List<CollectableItem> _activeItems = new List<CollectableItem>();

	private List<CollectableItem> _items = new List<CollectableItem>();

	/// <summary>
	/// Every enabled pickup, pooled or placed in the scene.
	/// </summary>
	public static List<CollectableItem> ActiveItems
	{
		get { return _activeItems; }
	}

	public void Load()
	{
		_instance = this;
	}

	public void Hide()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].Hide();
		}
	}

	/// <summary>
	/// A dropped pickup is thrown with the velocity and falls; otherwise it stays where it is put.
	/// </summary>
	public static void Show(CollectableItem.CollectableType type, Vector3 position, float value, bool drop, Vector3 velocity)
	{
		CollectableItem item = _instance.GetFree();
		item.Type = type;
		item.Value = value;
		item.transform.position = position;
		Rigidbody body = item.GetComponent<Rigidbody>();
		body.isKinematic = !drop;
		body.velocity = drop ? velocity : Vector3.zero;
		item.gameObject.SetActive(true);
	}

	/// <summary>
	/// The trigger is what tanks pick up; the smaller solid sphere lets a dropped pickup land.
	/// </summary>
	private CollectableItem GetFree()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			if (!_items[i].gameObject.activeSelf)
			{
				return _items[i];
			}
		}
		GameObject item = new GameObject("CollectableItem");
		item.layer = 17;
		item.transform.parent = transform;
		SphereCollider trigger = item.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 1f;
		item.AddComponent<SphereCollider>().radius = 0.3f;
		item.AddComponent<Rigidbody>();
		_items.Add(item.AddComponent<CollectableItem>());
		return _items[_items.Count - 1];
	}
}
