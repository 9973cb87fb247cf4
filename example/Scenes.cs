/// <summary>
/// The scenes and prefabs of the game, built in code as the editor's files would hold them.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
	}
}
