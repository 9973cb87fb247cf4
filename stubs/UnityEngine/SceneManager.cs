// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by code that the host registers under their names.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public class SceneManager
	{
		internal static string _activeScene;

		/// <summary>
		/// Called during a frame the load happens at the end of that frame, as in Unity.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = _activeScene };
		}
	}
}
