/*
 * One button in the technology list. Show binds it to a technology. Click asks the shared
 * TechnoWindow to select that technology, unless the tutorial has made the button
 * non-interactable. RefreshWarning lights the button's marker while a delivered upgrade is waiting
 * to be equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TechnoListElement : MonoBehaviour {

    public Text Name;
    public Image Icon;
    public GameObject Warning;
    /// <summary>
    /// Assigned by TechnoWindow.Show before any click is handled.
    /// </summary>
    public static TechnoWindow TechnoWindow;
    public Technology Technology
    {
        get { return technology; }
    }
    public bool Interactable = true;
    private Technology technology;

    public void Show(Technology technology, bool interactable = true)
    {
        this.technology = technology;

        Name.text = Localizator.s(technology.Name);
        Icon.sprite = technology.BigIcon;
        Interactable = interactable;
        RefreshWarning();
        gameObject.SetActive(true);
    }

    public void Click()
    {
        if (!Interactable) return;
        SoundManager.PlayClick();
        TechnoWindow.Refresh(technology);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void RefreshWarning()
    {
        var warning = false;
        if (technology != null)
        {
            for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
            {
                // A match needs both the technology ID and the current tank, the same test
                // TechnoInfo.Show uses to offer Equip.
                if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
                {
                    warning = true;
                    break;
                }
            }
        }
        Warning.SetActive(warning);
    }
}
