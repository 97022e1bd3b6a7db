/*
 * Tracks a float health value that starts at maxHealth in Start. Its dead flag is set when damage
 * brings health to zero or below and is cleared only by HealFully.
 */
using UnityEngine;

public class Generic_Health : MonoBehaviour
{
	protected float health;
	public float maxHealth = 5.0f;

	bool isDead;

	public Generic_Health ()
	{
	}

	void Start ()
	{
		health = maxHealth;
		isDead = false;
	}

	void Update ()
	{
	}

	public void TakeDamage (float damage)
	{
		health -= damage;

		if (health <= 0.0f) {
			isDead = true;
		}
	}

	/// <summary>
	/// Heal caps health at maxHealth but leaves the dead flag as it was.
	/// </summary>
	public void Heal (float amount)
	{
		health += amount;

		if (health >= maxHealth) {
			health = maxHealth; 
		}
	}

	public void HealFully ()
	{
		health = maxHealth;
		isDead = false;
	}

	public bool IsDead ()
	{
		return isDead;
	}

	public float GetHealth ()
	{
		return health;
	}

	public void Kill ()
	{
		isDead = true;
		health = 0.0f;
	}

	public float GetPercentageOfHealth ()
	{
		// Returns a fraction, for example 2 of 5 gives 0.4; damage past zero makes it negative.
		return health / maxHealth;
	}
}
