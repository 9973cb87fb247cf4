/*
 * Fills the stat rows for the selected technology. GetPrams computes the tank stats twice: once
 * with the stored technology levels and once with a copy where the selected technology is one
 * level higher. Both sets are then divided by each stat's MaxValue before display.
 */
using Dordevel.UI; 
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class TechnoTankParamField : MonoBehaviour
{

	public TechnoTankParamElem[] Elems;

	public void Show(Technology technology)
	{
		// Stats are always computed for the main gun.
		var weaponType = Weapon.WeaponType.Maingun;

		var paramsCurrent = GetPrams(StaticData.Technologies[StaticData.PlayerParams.TankID], weaponType);
		// A copy, so the preview never changes the stored levels.
		var technologiesNew = new int[StaticData.Technologies[StaticData.PlayerParams.TankID].Length];
		for (int i = 0; i < technologiesNew.Length; i++)
		{
			if (i == technology.ID)
			{
				technologiesNew[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i] + 1;
			}
			else
			{
				technologiesNew[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i];
			}
		}
		var paramsNew = GetPrams(technologiesNew, weaponType);

		int count = 0;
		// Casts indices 0 to Count-1 to StatType, so those enum values must be exactly the five
		// keys GetPrams adds, or the lookup throws KeyNotFoundException. Elems needs at least that
		// many rows.
		for (int i = 0; i < paramsCurrent.Count; i++)
		{
			var type = (TankStat.StatType)i;
			var stat = TankParamsList.GetTankStat(type);
			Elems[count].Show(type.ToString(), paramsCurrent[type] / stat.MaxValue, paramsNew[type] / stat.MaxValue, stat.Icon);
			count++;
		}

		while (count < Elems.Length)
		{
			Elems[count++].Hide();
		}
	}

	public static Dictionary<TankStat.StatType, float> GetPrams(int[] technologies, Weapon.WeaponType weaponType)
	{
		// Each stat is its base value times the BonusManager.GetBonus factor plus
		// GetTechnologyBonus. ShootSpeed inverts the reload result, so a 2 s reload with factor 1
		// and no bonus gives 0.5.
		var result = new Dictionary<TankStat.StatType, float>();

		var tank = TankParamsList.GetTank(StaticData.PlayerParams.TankID);
		var bonuses = new BonusManager(StaticData.PlayerParams.EquipedCards, technologies);

		result.Add(TankStat.StatType.Damage, WeaponList.Items[weaponType].BaseDamage * bonuses.GetBonus(Bonus.BonusType.Weapon_Damage, WeaponList.Items[weaponType].Place) +
			bonuses.GetTechnologyBonus(Bonus.BonusType.Weapon_Damage));
		result.Add(TankStat.StatType.ShootSpeed, 1 / (WeaponList.Items[weaponType].ReloadSpeed * bonuses.GetBonus(Bonus.BonusType.Weapon_Reload, WeaponList.Items[weaponType].Place) +
			bonuses.GetTechnologyBonus(Bonus.BonusType.Weapon_Reload)));
		result.Add(TankStat.StatType.Health, tank.Health * bonuses.GetBonus(Bonus.BonusType.Tank_Health, Weapon.WeaponPlace.Machinegun) +
			bonuses.GetTechnologyBonus(Bonus.BonusType.Tank_Health));
		result.Add(TankStat.StatType.Speed, tank.MaxSpeed * bonuses.GetBonus(Bonus.BonusType.Tank_Speed, Weapon.WeaponPlace.Machinegun) +
			bonuses.GetTechnologyBonus(Bonus.BonusType.Tank_Speed));
		result.Add(TankStat.StatType.Mobility, tank.Acceleration * bonuses.GetBonus(Bonus.BonusType.Tank_Acceleration, Weapon.WeaponPlace.Machinegun) +
		bonuses.GetTechnologyBonus(Bonus.BonusType.Tank_Acceleration));

		return result;
	}
}
