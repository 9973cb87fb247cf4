/*
 * Sums float values per stat type; a type never added reads as 0.
 */
using System.Collections.Generic;

namespace Dordevel
{
	/// <summary>
	/// Totals collected in one battle.
	/// </summary>
	public class GameStatsCounter
	{
		public enum StatType
		{
			MoneyGain, PremiunMoneyGain, FuelGain
		}

		readonly Dictionary<StatType, float> _values = new Dictionary<StatType, float>();

		public void Add(StatType type, float value)
		{
			_values[type] = Get(type) + value;
		}

		public float Get(StatType type)
		{
			float value;
			// TryGetValue leaves value at 0 for a missing key, so Add starts from 0.
			_values.TryGetValue(type, out value);
			return value;
		}
	}
}
