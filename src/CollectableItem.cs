using UnityEngine;

/// <summary>
/// A pickup; while enabled it is listed in CollectableItemsController.ActiveItems.
/// </summary>
public class CollectableItem : MonoBehaviour
{
	public enum CollectableType
	{
		Money, Health, Diamond, Fuel
	}

	public CollectableType Type;
	public float Value;

	private void OnEnable()
	{
		CollectableItemsController.ActiveItems.Add(this);
	}

	private void OnDisable()
	{
		CollectableItemsController.ActiveItems.Remove(this);
	}

	/// <summary>
	/// A dropped pickup stops where it lands on the ground.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == 0)
		{
			Rigidbody body = GetComponent<Rigidbody>();
			body.isKinematic = true;
			body.velocity = Vector3.zero;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
