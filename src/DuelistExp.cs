using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The technology levels of a bot: a bot of TankDuelistNames has every technology at half its player
/// level (capped at the technology's levels); an unknown name has none.
/// </summary>
public class DuelistExp
{
	/// <summary>
	/// Installed levels, indexed by Technology.ID.
	/// </summary>
	public int[] Technologies;

	static readonly Dictionary<string, DuelistExp> _exps = new Dictionary<string, DuelistExp>();

	public static DuelistExp GetExp(string name)
	{
		DuelistExp exp;
		if (_exps.TryGetValue(name, out exp))
			return exp;

		var technologies = TechnologiesList.Instance.Technologies;
		exp = new DuelistExp();
		exp.Technologies = new int[technologies.Length];

		var bots = TankDuelistNames.Instant.FakePlayerParams;
		for (int i = 0; i < bots.Length; i++)
		{
			if (bots[i].Name != name)
				continue;

			for (int t = 0; t < technologies.Length; t++)
				exp.Technologies[technologies[t].ID] = Mathf.Min(bots[i].Level / 2, technologies[t].Levels.Length);
			break;
		}

		_exps.Add(name, exp);
		return exp;
	}
}
