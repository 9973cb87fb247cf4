using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows and hides its object with a short scale animation; an instant element switches at once.
/// </summary>
public class ElementAnimator : MonoBehaviour
{
	const float DURATION = 0.3f;

	/// <summary>
	/// Called when a hide has finished and the object is inactive.
	/// </summary>
	public Action OnHide;
	/// <summary>
	/// Called when a hide starts.
	/// </summary>
	public Action OnStartHide;

	bool _instant;
	bool _hiding;
	float _shown = 1f;
	Vector3 _scale;
	bool _scaleKnown;
	Tween _tween;

	public void Init(bool instant = false)
	{
		_instant = instant;
	}

	/// <summary>
	/// Deactivates at once, without callbacks.
	/// </summary>
	public void InstantHide()
	{
		Kill();
		_hiding = false;
		gameObject.SetActive(false);
	}

	public virtual void Show()
	{
		Kill();
		_hiding = false;
		if (!gameObject.activeSelf)
		{
			SetShown(0f);
			gameObject.SetActive(true);
		}
		if (_instant)
		{
			SetShown(1f);
			ShowComplete();
			return;
		}
		_tween = DOTween.To(() => _shown, SetShown, 1f, DURATION).OnComplete(ShowComplete);
	}

	/// <summary>
	/// Does nothing when the object is inactive or already hiding.
	/// </summary>
	public void Hide()
	{
		if (!gameObject.activeSelf || _hiding)
		{
			return;
		}
		Kill();
		_hiding = true;
		if (OnStartHide != null)
		{
			OnStartHide();
		}
		if (_instant)
		{
			HideComplete();
			return;
		}
		_tween = DOTween.To(() => _shown, SetShown, 0f, DURATION).OnComplete(HideComplete);
	}

	protected virtual void ShowComplete()
	{
		_tween = null;
	}

	void HideComplete()
	{
		_tween = null;
		_hiding = false;
		gameObject.SetActive(false);
		SetShown(1f);
		if (OnHide != null)
		{
			OnHide();
		}
	}

	void SetShown(float value)
	{
		if (!_scaleKnown)
		{
			_scale = transform.localScale;
			_scaleKnown = true;
		}
		_shown = value;
		transform.localScale = _scale * value;
	}

	void Kill()
	{
		if (_tween != null)
		{
			_tween.Kill();
			_tween = null;
		}
	}

	void OnDestroy()
	{
		Kill();
	}
}
