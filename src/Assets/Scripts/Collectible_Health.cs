/*
 * On the first entry of an object tagged Player, heals that player and then collects like a normal
 * pickup. It adds score, decrements the level's collectible count, hides the sprite and destroys
 * itself once its sound ends.
 */
using System.Collections;
using UnityEngine;

public class Collectible_Health : MonoBehaviour
{
	bool collected;
	public int scoreValue;
	AudioSource audioSrc;
	/// <summary>
	/// A public field, so Unity serializes it and the Inspector can override this default of 3.
	/// </summary>
	public float healAmount = 3;

	public Collectible_Health ()
	{
	}

	void Start ()
	{
		audioSrc = this.gameObject.GetComponent<AudioSource> ();
	}

	void Update ()
	{
	}

	void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.gameObject.tag == "Player") {
			if (!collected) {
				// The search for Generic_Health starts at the collider's parent, so the
				// Player-tagged collider must have a parent transform.
				collision.gameObject.transform.parent.GetComponentInParent<Generic_Health> ().Heal (healAmount);
				StartCoroutine (OnCollect ());
			}

			collected = true;
		}
	}

	public IEnumerator OnCollect ()
	{
		Level_Controller.GetCurrentLevel ().AddScore (scoreValue);
		Level_Controller.GetCurrentLevel ().SubtractCollectible ();

		if (audioSrc != null) {
			audioSrc.Play ();
		}

		collected = true;
		this.gameObject.GetComponent<SpriteRenderer> ().enabled = false;

		while (audioSrc != null && audioSrc.isPlaying) {
			yield return null;
		}

		Destroy (this.gameObject);
	}

	public bool WasCollected ()
	{
		return collected;
	}
}
