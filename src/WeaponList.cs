/*
 * Loads the weapon asset once and indexes its weapons by type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/WeaponList", menuName = "GameConfigs/Base/WeaponList", order = 1)]
public class WeaponList : ScriptableObject
{
	static WeaponList _current;
	public List<Weapon> items;
	public static Dictionary<Weapon.WeaponType, Weapon> Items;

	public static void Init()
	{
		if (_current != null)
			return;

		_current = Resources.Load<WeaponList>("WeaponList");

		// Items stays null until Init runs; a duplicate Type in items makes Add throw.
		Items = new Dictionary<Weapon.WeaponType, Weapon>();
		for (int i = 0; i < _current.items.Count; i++)
			Items.Add(_current.items[i].Type, _current.items[i]);
	}

	public static Weapon.WeaponPlace WeaponPlace(Weapon.WeaponType weaponType)
	{
		return Items[weaponType].Place;
	}
}
