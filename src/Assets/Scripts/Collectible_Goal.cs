/*
 * A goal pickup whose animation stays frozen until an object tagged Player first enters the
 * trigger. It then adds score, decrements the level's collectible count, spawns the reward prefab
 * at its position, starts the animation and plays its sound. The object is neither hidden nor
 * destroyed afterwards.
 */
using System.Collections;
using UnityEngine;

public class Collectible_Goal : MonoBehaviour
{
	bool collected;
	public int scoreValue;
	AudioSource audioSrc;
	Animator anim;
	public GameObject reward;

	public Collectible_Goal ()
	{
	}

	void Start ()
	{
		audioSrc = this.gameObject.GetComponent<AudioSource> ();
		anim = this.gameObject.GetComponent<Animator> ();

		// A speed of zero pauses the Animator until OnCollect sets it back to 1.
		anim.speed = 0;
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

			collected = true;
		}
	}

	public IEnumerator OnCollect ()
	{
		Level_Controller.GetCurrentLevel ().AddScore (scoreValue);
		Level_Controller.GetCurrentLevel ().SubtractCollectible ();

		Instantiate (reward, this.transform.position, Quaternion.identity);
		anim.speed = 1;

		if (audioSrc != null) {
			audioSrc.Play ();
		}

		collected = true;

		// Nothing follows this loop, so it only keeps the coroutine alive until the sound stops.
		while (audioSrc != null && audioSrc.isPlaying) {
			yield return null;
		}
	}

	public bool WasCollected ()
	{
		return collected;
	}
}
