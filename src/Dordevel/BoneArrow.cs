using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// Movement arrow under the player's tank; its Tip leans toward the bend vector.
	/// </summary>
	public class BoneArrow : MonoBehaviour
	{
		public Transform Tip;
		public Vector3 Bend;

		public void Show(Vector3 position, Vector3 direction, Vector3 vector, bool bend)
		{
			transform.position = position;
			transform.rotation = Quaternion.LookRotation(direction);
			Bend = bend ? vector : Vector3.zero;
			if (Tip != null)
			{
				Tip.rotation = Quaternion.LookRotation(direction + Bend);
			}
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
