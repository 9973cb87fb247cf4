/*
 * Draws one tank stat row comparing the current value with the value after an upgrade. Both values
 * arrive as fractions of the stat's maximum.
 */
using Dordevel.UI; 
using UnityEngine.UI;
using UnityEngine;

public class TechnoTankParamElem : MonoBehaviour {

	public Image FillGreen;
	public Image FillOrange;
	public Color FillPositive;
	public Color FillNegative;
	public Text Name;
	public Text Value;
	public Text DeltaValue;
	public Image Icon;

	public Color PositiveDeltaColor;
	public Color NegativeDeltaColor;

	public void Show(string name, float value, float newValue, Sprite icon)
	{
		Name.text = Localizator.s(name);
		Value.text = (value * 100).ToString("F0");
		// Change in percentage points, truncated toward zero; 0.456 to 0.472 shows 46 and +1.
		var delta = (int)((newValue - value) * 100);

		if (delta == 0)
		{
			DeltaValue.gameObject.SetActive(false);
		}
		else
		{
			DeltaValue.gameObject.SetActive(true);
			if (delta > 0)
			{
				DeltaValue.text = "+" + delta;
				DeltaValue.color = PositiveDeltaColor;
			}
			else
			{
				DeltaValue.text = delta.ToString();
				DeltaValue.color = NegativeDeltaColor;
			}
		}

		// The green bar holds the lower value and the orange bar the higher one. Orange is tinted
		// positive on a gain and negative on a loss, so the orange part shows the difference.
		if (newValue >= value)
		{
			FillGreen.fillAmount = value;
			FillOrange.fillAmount = newValue;
			FillOrange.color = FillPositive;
		}
		else
		{
			FillGreen.fillAmount = newValue;
			FillOrange.fillAmount = value;
			FillOrange.color = FillNegative;
		}

		Icon.sprite = icon;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
