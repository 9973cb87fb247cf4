/*
 * Holds the battle HUD references. Bind wires the buttons to a weapon controller, and
 * SetWeaponCursor picks a cursor and fire point for each weapon place. LateUpdate then moves each
 * cursor onto the point its fire point aims at.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD: controls, weapon buttons, aim cursors and warnings.
/// </summary>
public class FightUI : MonoBehaviour
{
	public TopPanel TopPanel;
	public Button PauseButton;
	public RectTransform MoveControlField;
	public Joystick MoveControl;
	public ShotButton SpecialShot;
	public Button MachinegunButton;
	public Button ActionButton;
	public Button BinocularsButton;
	public AutoTargetController AutoTargetController;
	public TankCameraControll CameraControll;
	public HitWarning HitWarning;
	public WarningMessage WarningMessage;
	public GameObject BinocularsOverlay;
	public Image MachinegunCursor;
	public Image SpecialGunCursor;

	private Transform _machinegunFirePoint;
	private Transform _specialGunFirePoint;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowBinoculars(bool show)
	{
		BinocularsOverlay.SetActive(show);
	}

	/// <summary>
	/// The cursor of the place follows the world point that the fire point aims at.
	/// </summary>
	public void SetWeaponCursor(Transform firePoint, Sprite icon, Color color, Weapon.WeaponPlace place)
	{
		Image cursor;
		// Any place other than Machinegun uses the special gun cursor.
		if (place == Weapon.WeaponPlace.Machinegun)
		{
			_machinegunFirePoint = firePoint;
			cursor = MachinegunCursor;
		}
		else
		{
			_specialGunFirePoint = firePoint;
			cursor = SpecialGunCursor;
		}
		cursor.sprite = icon;
		cursor.color = color;
	}

	public void Bind(WeaponController weapons)
	{
		// Listeners are added, not replaced, so calling Bind twice makes each click act twice.
		MachinegunButton.onClick.AddListener(delegate { weapons.ShotMachinegun(); });
		ActionButton.onClick.AddListener(weapons.SpecialAction);
		SpecialShot.onClick.AddListener(delegate { weapons.ShotSpecial(); });
		BinocularsButton.onClick.AddListener(CameraControll.ZoomAction);
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so the cursors use this frame's fire point
	/// positions.
	/// </summary>
	private void LateUpdate()
	{
		// A cursor stays where it is until SetWeaponCursor has given its place a fire point.
		if (_machinegunFirePoint != null)
		{
			MachinegunCursor.transform.position = TankCameraControll.GetTargetPoint(_machinegunFirePoint);
		}
		if (_specialGunFirePoint != null)
		{
			SpecialGunCursor.transform.position = TankCameraControll.GetTargetPoint(_specialGunFirePoint);
		}
	}
}
