using UnityEngine;

/// <summary>
/// The force field effect: follows its owner for a given time, then hides.
/// </summary>
public class ForceField : MonoBehaviour
{
	private Transform _owner;
	private float _timeLeft;

	public void Show(Transform owner, float value, Vector3 scale)
	{
		_owner = owner;
		_timeLeft = value;
		transform.localScale = scale;
		transform.position = owner.position;
		gameObject.SetActive(true);
	}

	private void LateUpdate()
	{
		transform.position = _owner.position;
		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
