/*
 * Shows a UI arrow that follows a world Transform, fading and rising in on Show and fading out on
 * Hide. One DOTween sequence serves both, so each new call kills the running one. Init must run
 * first: it records the shown pose and builds a hidden pose 40 units lower and fully transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PolygonTutorialTargetArrow : MonoBehaviour
{
	public Image Image;

	private Sequence _showSequence;
	private Transform _target;
	private Vector3 _showPosition;
	private Vector3 _hidePosition;
	private Color _showColor;
	private Color _hideColor;
	private bool _show;

	public void Init()
	{
		_showPosition = Image.transform.localPosition;
		_hidePosition = Image.transform.localPosition;
		_hidePosition.y -= 40f;

		_showColor = Image.color;
		_hideColor = Image.color;
		_hideColor.a = 0f;

		Image.color = _hideColor;
		Image.transform.localPosition = _hidePosition;

		gameObject.SetActive(false);
		_show = false;
	}

	public void Show(Transform target)
	{
		_target = target;
		if (_showSequence != null)
		{
			_showSequence.Kill();
		}

		_showSequence = DOTween.Sequence();
		// The start pose is reset each time, so a Show that interrupts a Hide still rises from
		// below.
		Image.color = _hideColor;
		Image.transform.localPosition = _hidePosition;
		_showSequence.Append(Image.DOColor(_showColor, 1f));
		_showSequence.Join(Image.transform.DOLocalMove(_showPosition, 1));

		gameObject.SetActive(true);
		_showSequence.Play();
		_show = true;
	}

	public void Hide()
	{
		if (_showSequence != null)
		{
			_showSequence.Kill();
		}
		// An arrow that is already inactive returns after the kill, with _show left as it was.
		if (gameObject.activeSelf == false)
		{
			return;
		}
		_showSequence = DOTween.Sequence();
		_showSequence.Append(Image.DOColor(_hideColor, 0.3f));
		_showSequence.OnComplete(() =>
		{
			gameObject.SetActive(false);
		});

		_showSequence.Play();
		_show = false;
	}

	/// <summary>
	/// Follows the target each physics tick and fades out once the target leaves the hierarchy or
	/// is destroyed.
	/// </summary>
	private void FixedUpdate()
	{
		if (_target == null)
		{
			if (_show)
			{
				Hide();
			}
			return;
		}

		transform.position = _target.position;
		if (_show && _target.gameObject.activeInHierarchy == false)
		{
			Hide();
		}
	}

}
