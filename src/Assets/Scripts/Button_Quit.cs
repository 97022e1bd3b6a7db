/*
 * Exposes QuitGame, which ends the running application through Application.Quit.
 */
using UnityEngine;

public class Button_Quit : MonoBehaviour
{
	public Button_Quit ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void QuitGame ()
	{
		Application.Quit ();
	}
}
