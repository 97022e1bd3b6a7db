/*
 * Reports a checkpoint to Level_Controller the first time an object tagged Player enters this
 * trigger collider; any later entry does nothing.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider2D))]
public class Checkpoint : MonoBehaviour
{
	bool m_triggered;

	public Checkpoint ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.gameObject.tag == "Player") {
			if (!m_triggered) {
				Level_Controller.TriggerCheckpoint ();
				m_triggered = true;
			}
		}
	}
}
