/*
 * A serializable mission: a name and a type, Duel or Polygon.
 */
using System;

[Serializable]
public class Mission
{
	public string Name;
	public MissionType Type;

	public enum MissionType
	{
		Duel, Polygon
	}
}
