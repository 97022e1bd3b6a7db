/*
 * Pauses and resumes the game by setting Time.timeScale to 0 or 1.
 */
using UnityEngine;

public class Generic_CanPause : MonoBehaviour
{
	public Generic_CanPause ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void Pause ()
	{
		Time.timeScale = 0;
	}

	public void Unpause ()
	{
		Time.timeScale = 1;
	}
}
