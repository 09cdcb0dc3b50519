/*
 * Loads the scene named in scene when LoadScene is called; a null or empty name does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Demo_LoadScene : MonoBehaviour
{
	public string scene;
	
	public void LoadScene()
	{
		if (!string.IsNullOrEmpty(scene)) {
			SceneManager.LoadScene(scene);
		}
	}
}
