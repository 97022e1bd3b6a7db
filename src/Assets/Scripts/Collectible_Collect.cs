/*
 * Adds score and decrements the level's collectible count the first time an object tagged Player
 * enters the trigger. It then hides the sprite, waits for the pickup sound to finish and destroys
 * the object.
 */
using System.Collections;
using UnityEngine;

public class Collectible_Collect : MonoBehaviour
{
	bool collected;
	public int scoreValue;
	AudioSource audioSrc;

	public Collectible_Collect ()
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
				StartCoroutine (OnCollect ());
			}

			// Setting the flag on every Player entry means later overlaps never start a second
			// coroutine.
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

		// Destroying at once would cut the sound off, so the object stays in the scene, invisible,
		// until playback ends.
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
