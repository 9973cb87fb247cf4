/*
 * A static-access game-over dialog. Show finds or creates the window, sets Time.timeScale to 0,
 * fills the texts, rebinds both buttons and lays them out by which actions are non-null. Hide
 * deactivates the window and sets timeScale back to 1. Awake records the buttons' designed
 * positions so the two-button layout can restore them after a one-button show has moved a button.
 */
using Debug = System.Diagnostics.Debug;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameOverWindow : MonoBehaviour
{
	static GameOverWindow instance;

	public Text HeadText;
	public Text MessageText;
	public Text ButtonMessageText;

	public Button RightButton;
	public Button LeftButton;
	public Text RightButtonText;
	public Text LeftButtonText;

	/// <summary>
	/// Captured in Awake; a one-button show moves a button to x = 0, so later two-button shows
	/// restore from these.
	/// </summary>
	Vector3 _leftButtonPosition;
	Vector3 _rightButtonPosition;

	void Awake ()
	{
		instance = this;
		_leftButtonPosition = LeftButton.transform.localPosition;
		_rightButtonPosition = RightButton.transform.localPosition;
	}

	static void CheckInstance()
	{
		if (instance == null)
			GenerateWindow();
	}

	static void GenerateWindow()
	{
		// A window already in the scene is preferred; only when none is found is the prefab loaded
		// from Resources and instantiated.
		instance = FindObjectOfType<GameOverWindow>();
		if (instance == null)
			instance = Instantiate(Resources.Load("Prefab/Game/Windows/GameOverWindow") as GameObject).GetComponent<GameOverWindow>();
	}

	public static void Show(string message, string buttonMessage, UnityAction rightButtonAction, string rightButtonText, UnityAction leftButtonAction, string leftButtonText)
	{
		CheckInstance();

		// Freezes time-scaled gameplay while the dialog shows; Hide sets the scale back to 1.
		Time.timeScale = 0;

		instance.HeadText.text = "Game Over".ToUpper();
		instance.MessageText.text = message;
		instance.ButtonMessageText.text = buttonMessage;

		// Clearing first keeps actions bound by an earlier Show from also firing.
		instance.RightButton.onClick.RemoveAllListeners();
		instance.RightButton.onClick.AddListener(rightButtonAction);
		instance.RightButtonText.text = rightButtonText;

		instance.LeftButton.onClick.RemoveAllListeners();
		instance.LeftButton.onClick.AddListener(leftButtonAction);
		instance.LeftButtonText.text = leftButtonText;

		if (rightButtonAction != null && leftButtonAction != null)
		{
			instance.RightButton.gameObject.SetActive(true);
			instance.RightButton.transform.localPosition = instance._rightButtonPosition;

			instance.LeftButton.gameObject.SetActive(true);
			instance.LeftButton.transform.localPosition = instance._leftButtonPosition;
		}

		else
		{
			Vector3 pos;

			// When both actions are null this branch still runs, so the left button is shown. The
			// one remaining button keeps its saved y and z with x set to 0, for example (-150,
			// -80, 0) becomes (0, -80, 0).
			if(rightButtonAction == null)
			{
				pos = instance._leftButtonPosition;
				pos.x = 0;
				instance.LeftButton.transform.localPosition = pos;

				instance.LeftButton.gameObject.SetActive(true);
				instance.RightButton.gameObject.SetActive(false);
			}

			else
			{
				pos = instance._rightButtonPosition;
				pos.x = 0;
				instance.RightButton.transform.localPosition = pos;

				instance.LeftButton.gameObject.SetActive(false);
				instance.RightButton.gameObject.SetActive(true);
			}
		}

		// Activated last, so the window appears already filled in and laid out.
		instance.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		instance.gameObject.SetActive(false);
		Time.timeScale = 1;
	}

	void OnDestroy()
	{
		// Clearing the static reference makes the next Show look up or instantiate a window again.
		instance = null;
	}
}
