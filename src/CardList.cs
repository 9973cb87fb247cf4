using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card database, loaded once from Resources "CardList"; a card's id is its index.
/// </summary>
public class CardList : ScriptableObject
{
	public List<Card> items;
	/// <summary>
	/// Ids of the armor cards, in priority order.
	/// </summary>
	public List<int> armorCards;

	static CardList _current;

	static CardList Current
	{
		get
		{
			if (_current == null)
				_current = Resources.Load<CardList>("CardList");

			return _current;
		}
	}

	public static List<Card> Cards
	{
		get { return Current.items; }
	}

	public static List<int> ArmorCards
	{
		get { return Current.armorCards; }
	}
}
