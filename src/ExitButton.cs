/*
 * Logs a message, then quits the application when exitgame is called.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
	public void exitgame()
	{
		Debug.Log("exitgame");
		Application.Quit();
	}
}
