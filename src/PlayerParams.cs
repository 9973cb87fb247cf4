using System;
using System.Collections.Generic;

/// <summary>
/// A player profile, the local player's or a bot's; EquipedCards holds indexes into CardList.Cards.
/// </summary>
[Serializable]
public class PlayerParams
{
	public string Name;
	public int TankID;
	public int Level;
	public List<int> EquipedCards;
}
