using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A countdown warning: "message seconds"; calls back once when the time runs out, unless hidden
/// first.
/// </summary>
public class WarningMessage : MonoBehaviour
{
	public Text Text;

	private string _message;
	private float _timeLeft;
	private Action _onTimeOut;

	public void Show(string message, float time, Action onTimeOut)
	{
		_message = message;
		_timeLeft = time;
		_onTimeOut = onTimeOut;
		gameObject.SetActive(true);
		Refresh();
	}

	public void Hide()
	{
		_onTimeOut = null;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		_timeLeft -= Time.deltaTime;
		if (_timeLeft > 0f)
		{
			Refresh();
			return;
		}
		Action onTimeOut = _onTimeOut;
		Hide();
		if (onTimeOut != null)
		{
			onTimeOut();
		}
	}

	private void Refresh()
	{
		Text.text = _message + " " + Math.Ceiling(_timeLeft);
	}
}
