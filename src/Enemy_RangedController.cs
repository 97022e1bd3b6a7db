/*
 * Drives a ranged enemy. A coroutine started in Start fires gun every fireDelaySeconds while the
 * player is within 5.5 units, and player attacks tint it red for 0.2 seconds. A collision with a
 * player attack costs one health, while a trigger hit pushes it back. Death from health or a
 * killbox reports the kill and score to the current level, spawns effects and drops, then destroys
 * the object after a second.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof(Collider2D))]
[RequireComponent (typeof(Generic_Health))]
[RequireComponent (typeof(AudioSource))]
public class Enemy_RangedController : MonoBehaviour
{
	public Enemy_Gun gun;
	SpriteRenderer sr;
	public GameObject[] objectsToSpawnOnDeath;
	public GameObject deathEffect;
	public AudioClip Sfx_Enemy_Shoot;
	public AudioClip Sfx_Enemy_Damaged;
	public AudioClip Sfx_Enemy_Death;
	AudioSource audioSrc;

	public float fireDelaySeconds = 2.0f;

	float m_timeAtLastHit = -10.0f;
	public int scoreValue = 300;

	bool m_isDead;

	public Enemy_RangedController ()
	{
	}

	void Start ()
	{
		sr = GetComponentInChildren<SpriteRenderer> ();

		// The routine's first pass runs inside StartCoroutine, before audioSrc is assigned, so a
		// shot fired on that first pass plays no sound.
		StartCoroutine (EnemyRangedAIRoutine ());

		audioSrc = GetComponent<AudioSource> ();
	}

	void Update ()
	{  
		if (GetComponent<Generic_Health> ().IsDead () && m_isDead == false) {
			Kill ();
			m_isDead = true;
		}

		// Clears the tint 0.2 seconds after the last hit; unlike the melee enemy, a hit here does
		// not stun.
		if (Time.timeSinceLevelLoad - m_timeAtLastHit > 0.2f) {
			RemoveTint ();
		}
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.transform.tag == "Player_Attack") {
			// Physical collisions cost one health; trigger hits below only knock back and tint.
			GetComponent<Generic_Health> ().TakeDamage (1);
			OnHitByPlayer ();
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.transform.tag == "Player_Attack") {
			// This and the AI routine rely on the object also carrying a Rigidbody2D; knockback
			// follows the x scale of the attack's grandparent transform.
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (400 * other.transform.parent.parent.localScale.x, 200));
			OnHitByPlayer ();
		}

		if (other.transform.tag == "Killbox") {
			Kill ();
		}
	}

	void Kill ()
	{
		Level_Controller.GetCurrentLevel ().SubtractEnemy ();
		Level_Controller.GetCurrentLevel ().AddScore (scoreValue);

		if (deathEffect != null) {
			GameObject particlesDeath = Instantiate (deathEffect, this.transform.position, Quaternion.identity);
			particlesDeath.transform.localScale *= 2;
		}

		for (int i = 0; i < objectsToSpawnOnDeath.Length; i++) {
			GameObject newItem = Instantiate (objectsToSpawnOnDeath [i], transform.position, Quaternion.Euler (new Vector3 (0, 0, Random.Range (0f, 360f))));

			Rigidbody2D rb2d = newItem.GetComponent<Rigidbody2D> ();
			if (rb2d != null) {
				rb2d.AddForce (new Vector2 (Random.Range (-80f, 80f), 150));
			}
		}
    
		transform.GetChild (0).GetComponent<SpriteRenderer> ().enabled = false;
		GetComponent<Collider2D> ().enabled = false;
		StartCoroutine (PlayDeathSoundAndDestroy ());
	}

	IEnumerator EnemyRangedAIRoutine ()
	{
		while (true) {
			// Distance is the full vector length to the player; at 5.5 units or more the gun stays
			// silent, but the loop keeps waiting and checking.
			Vector3 displacementOfPlayer = Level_Controller.GetPlayerPosition () - this.GetComponent<Rigidbody2D> ().position;

			// After a health-driven death m_isDead stops firing, though the loop keeps running
			// until the object is destroyed.
			if (!m_isDead && displacementOfPlayer.magnitude < 5.5f) {
				gun.Fire ();
				if (audioSrc != null) {
					audioSrc.PlayOneShot (Sfx_Enemy_Shoot, 1);
				}
			}

			// With fireDelaySeconds 2, a player in range is shot at every two seconds.
			yield return new WaitForSeconds (fireDelaySeconds);
		}
	}

	public void OnHitByPlayer ()
	{   
		m_timeAtLastHit = Time.timeSinceLevelLoad;
		sr.color = Color.red;

		if (audioSrc != null) {
			audioSrc.PlayOneShot (Sfx_Enemy_Damaged, 1);
		}
	}

	void RemoveTint ()
	{
		sr.color = Color.white;
	}

	IEnumerator PlayDeathSoundAndDestroy ()
	{
		// The one-second wait lets the death clip play before the object and its AudioSource are
		// destroyed.
		audioSrc.PlayOneShot (Sfx_Enemy_Death);

		yield return new WaitForSeconds (1.0f);

		Destroy (this.gameObject);
	}
}
