/*
 * Destroys its GameObject on a physical collision with an object whose tag matches any entry in
 * collidesWith.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Generic_DieOnCollide : MonoBehaviour
{
	public string[] collidesWith;

	public Generic_DieOnCollide ()
	{
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnCollisionEnter2D (Collision2D collider)
	{
		foreach (string s in collidesWith) {
			if (s == collider.transform.tag) {
				Destroy (this.gameObject);
			}
		}
      
	}
}
