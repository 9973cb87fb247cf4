using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows for a second an arrow that points, as seen from the camera, to where a hit came from.
/// </summary>
public class HitWarning : MonoBehaviour
{
	public Image Arrow;

	private float _hideTimer;

	public void ShowHitByDirection(Vector3 direction)
	{
		Vector3 source = StaticController.Camera.transform.InverseTransformDirection(-direction);
		Arrow.transform.localEulerAngles = new Vector3(0f, 0f, -Mathf.Atan2(source.x, source.z) * Mathf.Rad2Deg);
		Arrow.gameObject.SetActive(true);
		_hideTimer = 1f;
	}

	private void Update()
	{
		if (_hideTimer > 0f)
		{
			_hideTimer -= Time.deltaTime;
			if (_hideTimer <= 0f)
			{
				Arrow.gameObject.SetActive(false);
			}
		}
	}
}
