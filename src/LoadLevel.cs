using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loader kept under the persistent StaticController root.
/// </summary>
public class LoadLevel : MonoBehaviour
{
	public void Load(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
