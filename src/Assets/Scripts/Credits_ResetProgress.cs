/*
 * Forwards a ResetProgress call to Game_Controller, which rebuilds and saves blank level stats.
 */
using UnityEngine;

public class Credits_ResetProgress : MonoBehaviour
{
	public Credits_ResetProgress ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void ResetProgress ()
	{
		Game_Controller.ResetProgress ();
	}
}
