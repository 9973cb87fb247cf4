/*
 * Fills the stat bars that compare the active tank with a shop candidate. Damage and fire rate
 * come from the main gun in both dictionaries, so those bars always match, while health, speed and
 * mobility come from each tank. Each value is divided by its stat's MaxValue to give a fraction,
 * and unused bar elements are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TankShopParamField : MonoBehaviour
{
	public TechnoTankParamElem[] Elems;

	public void Show(TankParams tankParams)
	{
		var currentTank = TankParamsList.GetTank(StaticData.PlayerParams.TankID);

		var weapon = Weapon.WeaponType.Maingun;

		// Fire rate is the inverse of reload time, so a ReloadSpeed of 0.5 gives 2.
		var currentParams = new Dictionary<TankStat.StatType, float>()
		{
			{ TankStat.StatType.Damage, WeaponList.Items[weapon].BaseDamage }, // Урон
			{ TankStat.StatType.ShootSpeed, 1f / WeaponList.Items[weapon].ReloadSpeed }, // Скорострельность
			{ TankStat.StatType.Health, currentTank.Health },
			{ TankStat.StatType.Speed, currentTank.MaxSpeed },
			{ TankStat.StatType.Mobility, currentTank.Acceleration }
		};

		var newParams = new Dictionary<TankStat.StatType, float>()
		{
			{ TankStat.StatType.Damage, WeaponList.Items[weapon].BaseDamage },
			{ TankStat.StatType.ShootSpeed, 1f / WeaponList.Items[weapon].ReloadSpeed },
			{ TankStat.StatType.Health, tankParams.Health },
			{ TankStat.StatType.Speed, tankParams.MaxSpeed },
			{ TankStat.StatType.Mobility, tankParams.Acceleration }
		};

		var count = 0;
		// Casting the index to StatType requires the enum's first five values to be exactly these
		// five keys, and Elems must hold at least five entries.
		for (int i = 0; i < currentParams.Count; i++)
		{
			var type = (TankStat.StatType)i;
			var paramInfo = TankParamsList.GetTankStat(type);
			Elems[count].Show(type.ToString(), currentParams[type] / paramInfo.MaxValue, newParams[type] / paramInfo.MaxValue, paramInfo.Icon);
			count++;
		}

		while (count < Elems.Length)
		{
			Elems[count++].Hide();
		}
	}
}
