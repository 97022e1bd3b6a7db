/*
 * Sits on the player's physics child, caps the body's speed each frame, and turns collisions into
 * Player_Controller calls for wall landings, enemy hits and kill zones. player must be assigned,
 * since every handler goes through it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Player_PhysicsHandler : MonoBehaviour
{
    // Object references
    public Player_Controller player;
    private Rigidbody2D playerRB;

    public float horizontalKnockbackForce = 120f;
    public float verticalKnockbackForce = 80f;

    // Start is called before the first frame update
    void Start()
    {
        playerRB = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Constrain the player's velocity
        float xVel = playerRB.velocity.x;
        float yVel = playerRB.velocity.y;

        // The cap is ±3 horizontally and ±30 vertically, so a horizontalMovementVelocity above 3
        // or a larger knockback is cut to 3.
        xVel = Mathf.Clamp(xVel, -3, 3);
        yVel = Mathf.Clamp(yVel, -30, 30);

        playerRB.velocity = new Vector2(xVel, yVel);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Counts as a landing only when the contact's vertical relative velocity exceeds 0.1, so
        // touching a wall with no vertical speed does not reset the jump.
        if ( (collision.gameObject.tag == "Wall" || collision.gameObject.tag == "Wall_Destroyable") 
            && collision.relativeVelocity.y > 0.1f)
        {
            player.SetPlayerAirborne(false);

            // Two dust particles spawn at the first contact point and are pushed and spun in
            // opposite directions.
            GameObject leftSpawn = Instantiate(player.dustParticle, new Vector3(collision.contacts[0].point.x, 
                                        collision.contacts[0].point.y, 0), Quaternion.identity);
            leftSpawn.GetComponent<Rigidbody2D>().AddForce(new Vector2(-70, 0));
            leftSpawn.GetComponent<Rigidbody2D>().AddTorque(-100f);

            GameObject rightSpawn = Instantiate(player.dustParticle, new Vector3(collision.contacts[0].point.x,
                            collision.contacts[0].point.y, 0), Quaternion.identity);
            rightSpawn.GetComponent<Rigidbody2D>().AddForce(new Vector2(70, 0));
            rightSpawn.GetComponent<Rigidbody2D>().AddTorque(100f);
        }
        else if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Enemy_Attack")
        {
            // Apply knockback and take damage
            player.TakeDamage();
            // Knockback is applied on every enemy contact, even when TakeDamage ignores the hit
            // during its delay. The sideways force scales with relative x speed (2 gives 240),
            // while the upward 80 is fixed.
            playerRB.AddForce(new Vector3(collision.relativeVelocity.x * horizontalKnockbackForce, verticalKnockbackForce, 0));
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Killbox")
        {
            // A Killbox trigger kills the player at once, whatever the health.
            player.OnDeath();
        }
    }
}
