/*
 * Drives a walking melee enemy that moves in the direction of its x scale and turns around when it
 * hits walls or other enemies. A player attack makes it flash red and stop steering for half a
 * second. It dies when its Generic_Health reports death or when it touches a killbox. On death it
 * reports the kill and score to the current level, spawns its death effect and drops, and hides
 * its sprite and collider. It then plays a sound and destroys itself a second later.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof(Rigidbody2D))]
[RequireComponent (typeof(CapsuleCollider2D))]
[RequireComponent (typeof(AudioSource))]
public class Enemy_MeleeController : MonoBehaviour
{
	Rigidbody2D rb;
	SpriteRenderer sr;
	public GameObject[] objectsToSpawnOnDeath;
	public GameObject deathEffect;
	bool m_isAirborne;
	bool m_isStunned;

	public AudioClip Sfx_Enemy_Damaged;
	public AudioClip Sfx_Enemy_Death;
	AudioSource audioSrc;

	public float walkingSpeed = 2.0f;
	public string collidesWith = "wall";

	/// <summary>
	/// Starts ten seconds in the past, so the tint and stun timers treat a new enemy as not
	/// recently hit.
	/// </summary>
	float m_timeAtLastHit = -10.0f;
	public int scoreValue = 300;

	bool m_isDead;

	public Enemy_MeleeController ()
	{
	}

	void Start ()
	{
		rb = GetComponent<Rigidbody2D> ();

		sr = GetComponentInChildren<SpriteRenderer> ();

		// Flips the placed x scale, so an enemy placed at scale 1 starts walking left.
		MirrorSpriteHorizontally ();

		audioSrc = GetComponent<AudioSource> ();
	}

	void Update ()
	{   
		if (rb.velocity.y > 0.05f) {
			m_isAirborne = true;
		}
    
		if (m_isStunned == false) {
			// Facing sets the direction: velocity x is walkingSpeed times x scale, for example -2
			// at scale -1. Vertical velocity is kept so gravity and knockback still act.
			rb.velocity = new Vector2 (walkingSpeed * transform.localScale.x, rb.velocity.y);
		}

		// Half a second after the last hit, the red tint clears and walking resumes; this check
		// runs every frame, so the colour is reset to white even while unhit.
		if (Time.timeSinceLevelLoad - m_timeAtLastHit > 0.5f) {
			RemoveTint ();
			m_isStunned = false;
		}

		// m_isDead makes the health-driven Kill happen only once.
		if (GetComponent<Generic_Health> ().IsDead () && m_isDead == false) {
			Kill ();
			m_isDead = true;
		}
	}

	public void MirrorSpriteHorizontally ()
	{
		transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Wall" || collision.gameObject.tag == "Wall_Destroyable") {
			// Uses only the first contact point. A wall to the left (negative difference) sets
			// scale 1 so the enemy walks right, and one to the right sets -1; a difference of
			// exactly 0 leaves the facing unchanged.
			float collisionDirection = collision.contacts [0].point.x - rb.position.x;

			if (collisionDirection < 0) {
				transform.localScale = new Vector3 (1, transform.localScale.y, transform.localScale.z);
			} else if (collisionDirection > 0) {
				transform.localScale = new Vector3 (-1, transform.localScale.y, transform.localScale.z);
			}
		}

		if (collision.gameObject.tag == "Player_Attack") {
			OnHitByPlayer ();
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.transform.tag == "Player_Attack") {
			// Knockback follows the x scale of the attack's grandparent transform: 400 right and
			// 200 up when it is 1.
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (400 * other.transform.parent.parent.localScale.x, 200));
			OnHitByPlayer ();
		}

		if (other.transform.tag == "Killbox") {
			Kill ();	
		}
	}

	public void Kill ()
	{
		Level_Controller.GetCurrentLevel ().SubtractEnemy ();
		Level_Controller.GetCurrentLevel ().AddScore (scoreValue);
      
		if (deathEffect != null) {
			GameObject particlesDeath = Instantiate (deathEffect, this.transform.position, Quaternion.identity);
			particlesDeath.transform.localScale *= 2;
		}

		for (int i = 0; i < objectsToSpawnOnDeath.Length; i++) {
			// Each drop spawns with a random z rotation and, if it has a Rigidbody2D, gets an
			// upward push with a random sideways part.
			GameObject newItem = Instantiate (objectsToSpawnOnDeath [i], transform.position, Quaternion.Euler (new Vector3 (0, 0, Random.Range (0f, 360f))));

			Rigidbody2D rb2d = newItem.GetComponent<Rigidbody2D> ();
			if (rb2d != null) {
				rb2d.AddForce (new Vector2 (Random.Range (-80f, 80f), 150));
			}
		}
    
		// Hides only the first child's sprite and disables the collider, so the body stops
		// interacting while the death sound plays.
		transform.GetChild (0).GetComponent<SpriteRenderer> ().enabled = false;
		GetComponent<Collider2D> ().enabled = false;
		StartCoroutine (PlayDeathSoundAndDestroy ());
	}

	/// <summary>
	/// Only stuns, tints and plays a sound; it does not change Generic_Health.
	/// </summary>
	public void OnHitByPlayer ()
	{
		m_isStunned = true;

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
