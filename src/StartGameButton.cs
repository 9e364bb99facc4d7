/*
 * Loads the scene at build index 1 when Scene1 is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGameButton : MonoBehaviour
{
	public void Scene1()
	{
		SceneManager.LoadScene(1);
	}
}
