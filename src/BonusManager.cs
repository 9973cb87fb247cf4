using System.Collections.Generic;

/// <summary>
/// The bonuses of one machine: card bonuses multiply, technology bonuses add.
/// </summary>
public class BonusManager
{
	List<int> _equipedCards;
	int[] _technologies;

	/// <param name="technologies">Installed levels, indexed by Technology.ID.</param>
	public BonusManager(List<int> equipedCards, int[] technologies)
	{
		_equipedCards = equipedCards;
		_technologies = technologies;
	}

	/// <summary>
	/// The product of the matching bonuses of the equipped cards, 1 when there is none.
	/// </summary>
	public float GetBonus(Bonus.BonusType type, Weapon.WeaponPlace place)
	{
		float result = 1;
		for (int c = 0; c < _equipedCards.Count; c++)
		{
			var bonuses = CardList.Cards[_equipedCards[c]].Bonuses;
			if (bonuses == null)
				continue;

			for (int b = 0; b < bonuses.Length; b++)
			{
				if (bonuses[b].Type == type && bonuses[b].Place == place)
					result *= bonuses[b].Value;
			}
		}
		return result;
	}

	/// <summary>
	/// The sum of the bonuses of that type in every installed technology level, 0 when there is none.
	/// </summary>
	public float GetTechnologyBonus(Bonus.BonusType type)
	{
		float result = 0;
		var technologies = TechnologiesList.Instance.Technologies;
		for (int t = 0; t < technologies.Length; t++)
		{
			var id = technologies[t].ID;
			int installed = id < _technologies.Length ? _technologies[id] : 0;
			for (int l = 0; l < installed && l < technologies[t].Levels.Length; l++)
			{
				var bonuses = technologies[t].Levels[l].Bonuses;
				for (int b = 0; b < bonuses.Length; b++)
				{
					if (bonuses[b].Type == type)
						result += bonuses[b].Value;
				}
			}
		}
		return result;
	}
}
