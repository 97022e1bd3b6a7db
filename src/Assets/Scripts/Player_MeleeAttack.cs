/*
 * Acts as Dozer's melee hitbox trigger. On entering another collider, it destroys objects tagged
 * wall_destroyable or damages objects tagged Enemy through their Generic_Health, spawning
 * hitEffect at the hitbox in both cases.
 */
using UnityEngine;

/*
    Handles Dozer's melee attack
*/
[RequireComponent(typeof(BoxCollider2D))]
public class Player_MeleeAttack : MonoBehaviour
{
    // Object References
    public GameObject hitEffect;

    // Damage
    public int damage = 3;

    void Start()
    {
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GameObject enemy = other.gameObject;

        if (other.gameObject.tag == "wall_destroyable")
        {
            Instantiate(hitEffect, this.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
        } 
        else if (enemy.tag == "Enemy")
        {
            Instantiate(hitEffect, this.transform.position, Quaternion.identity);
            enemy.GetComponent<Generic_Health>().TakeDamage(damage);
        }
    }
}
