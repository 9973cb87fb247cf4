using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The modal message box of the scene; it hides itself on load.
/// </summary>
public class PopupWindow : MonoBehaviour
{
	public Text Title;
	public Text Message;
	public GameObject[] Buttons;

	static PopupWindow _instance;

	void Awake()
	{
		_instance = this;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the first `buttons` of Buttons and hides the rest.
	/// </summary>
	public static void Show(string title, string message, int buttons = 1)
	{
		_instance.Title.text = title;
		_instance.Message.text = message;
		for (int i = 0; i < _instance.Buttons.Length; i++)
		{
			_instance.Buttons[i].SetActive(i < buttons);
		}
		_instance.gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
