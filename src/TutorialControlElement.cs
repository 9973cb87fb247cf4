/*
 * Tutorial hint that shows a message with one highlighted control. PlayAnimation then slides that
 * control to a target and reveals the target. Show records the control type and target that
 * PlayAnimation uses, so Show must run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialControlElement : ElementAnimator
{
	public Text Title;
	public GameObject MoveControl;
	public GameObject FireButton;
	public GameObject SniperButton;
	public Animation LightAnimation;

	Tween _showTween;
	ElementType elementType;
	Transform moveTo;

	public void Show(string message, ElementType moveType, Transform to)
	{
        // Killing a running tween stops an earlier slide from completing and activating its target
        // after a new hint is set.
        if (_showTween != null)
        {
            _showTween.Kill();
        }
		elementType = moveType;
		moveTo = to;
        Title.text = message;
		LightAnimation.gameObject.SetActive(true);
        switch (moveType)
        {
			case ElementType.MoveControl:
				MoveControl.SetActive(true);
				FireButton.SetActive(false);
				SniperButton.SetActive(false);
                break;
			case ElementType.FireButton:
				MoveControl.SetActive(false);
				FireButton.SetActive(true);
				SniperButton.SetActive(false);
				break;
			case ElementType.SniperButton:
				MoveControl.SetActive(false);
				FireButton.SetActive(false);
				SniperButton.SetActive(true);
				break;
			default:
				// An unknown type returns before the base Show is called, so nothing is shown.
				return;
        }
        Show();
	}

	public void PlayAnimation()
	{
		LightAnimation.gameObject.SetActive(false);
		GameObject element;
		switch(elementType)
		{
			case ElementType.MoveControl: element = MoveControl; break;
			case ElementType.FireButton: element = FireButton; break;
			case ElementType.SniperButton: element = SniperButton; break;
			default: return;
		}
		// Moves the control to the target's anchoredPosition over 1.5 s. On completion the target
		// is activated and the hint hidden.
		_showTween = element.GetComponent<RectTransform>().DOAnchorPos(moveTo.GetComponent<RectTransform>().anchoredPosition, 1.5f).OnComplete(() => { moveTo.gameObject.SetActive(true); Hide();}).Pause();
		_showTween.Play();
	}

	public enum ElementType
	{
		MoveControl,
		FireButton,
		SniperButton,
	}
}
