/*
 * Declares an empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;

public class Enemy_Patrolling : MonoBehaviour
{
	public Enemy_Patrolling ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
