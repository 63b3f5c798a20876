/*
 * Loads the scene whose name is set in sceneName when ChangeScene runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneScript : MonoBehaviour
{
	public string sceneName = string.Empty;

	public void ChangeScene()
	{
		SceneManager.LoadScene(sceneName);
	}
}
