/*
 * Spawns one projectile per entry in projectiles at the gun's position each time Fire is called.
 * Each projectile is aimed by the gun's rotation plus the entry's angle offset, pushed along that
 * direction with a force, and turned to face the same way as the gun's parent.
 */
using System;
using UnityEngine;

public class Enemy_Gun : MonoBehaviour
{
	/// <summary>
	/// One projectile prefab to spawn per Fire, with the extra z rotation in degrees and the force
	/// magnitude applied to it.
	/// </summary>
	[Serializable]
	public struct ProjectileDefinition
	{
		public GameObject projectile;
		public float angleOffset;
		public float projectileSpeed;
	}

	public ProjectileDefinition[] projectiles;

	public Enemy_Gun ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void Fire ()
	{
		for (int i = 0; i < projectiles.Length; i++) {
			GameObject projectileInstance = Instantiate (projectiles [i].projectile, transform.position, Quaternion.identity);
			Rigidbody2D rb = projectileInstance.GetComponent<Rigidbody2D> ();
        
			// An instance without a Rigidbody2D stays where it spawned, unrotated and with no
			// force applied.
			if (rb != null) {
				projectileInstance.transform.rotation = transform.rotation;
				projectileInstance.transform.Rotate (0, 0, projectiles [i].angleOffset);

				// The force follows the rotated up axis; with angleOffset 90 it points along the
				// gun's left, scaled by projectileSpeed.
				rb.AddForce (projectileInstance.transform.up * projectiles [i].projectileSpeed);
				// Copies the parent's x scale so the projectile faces the same way as the shooter;
				// this requires the gun to have a parent transform.
				projectileInstance.transform.localScale = new Vector3 (transform.parent.localScale.x, 1, 1);
			}
		}
	}
}
