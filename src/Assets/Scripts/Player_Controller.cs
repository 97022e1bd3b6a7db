/*
 * Drives a player made of two swappable characters, Dozer and Smith, which share one Rigidbody2D
 * on the first child object. Start caches the character objects by child index, so it must run
 * before any other method is called. Update then turns arrow keys, the slider and the UI movement
 * flags into velocity, facing and animator flags, fires automatic attacks and handles the C swap
 * key. Player_PhysicsHandler on the physics child reports landings, hits and kill zones through
 * SetPlayerAirborne, TakeDamage and OnDeath. Damage flows into the required Generic_Health
 * component, and the player counts as dead from load until Respawn is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
    The main Player Controller class. Handles movement, state, attacking, and dying.
*/
[RequireComponent(typeof(Generic_Health))]
public class Player_Controller : MonoBehaviour
{
    /// <summary>
    /// Selects which child sprite is active and which jump force, attack, damage amount and health
    /// bar length apply.
    /// </summary>
    private enum character {DOZER, SMITH}

    // OBJECT REFERENCES
    public Slider sliderReference;

    // CACHED VARIABLES
    private bool m_isMovingLeft = false;
    /// <summary>
    /// This flag and m_isMovingLeft are set and cleared only by the Start/End movement methods
    /// below, so a held UI button keeps the player moving until its End method runs.
    /// </summary>
    private bool m_isMovingRight = false;
    /// <summary>
    /// Set by Jump and cleared by SetPlayerAirborne(false) on landing. While it is true the ground
    /// jump is unavailable and Smith fires automatically.
    /// </summary>
    private bool isAirborne = false;
    /// <summary>
    /// Allows Smith one extra jump per airborne period; it is cleared on landing and on Respawn.
    /// </summary>
    private bool hasDoubleJumped = false;
    private character activeCharacter = character.DOZER;

    private GameObject smith;
    private GameObject dozer;
    private GameObject swapEffect;
    private Rigidbody2D playerRigidbody;
    /// <summary>
    /// Assigned in Start from child 0, replacing any Inspector value.
    /// </summary>
    public GameObject playerPhysicsObject;
    private GameObject smithGun;

    private GameObject meleeAttack;

    public bool isRunning = false;

    public float horizontalMovementVelocity = 1f;
    public float smithJumpForce = 9.81f;
    public float dozerJumpForce = 9.81f;
    /// <summary>
    /// Width of the slider's neutral band around 0.5; with 0.2, values from 0.4 to 0.6 produce no
    /// movement.
    /// </summary>
    public float deadZone = 0.2f;

    /// <summary>
    /// Stays true until Respawn, so Update ignores movement input right after load.
    /// </summary>
    private bool m_isPlayerDead = true;

    public RectTransform healthBarTransform;

    private float m_timeOfLastShot = 0f;
    private float m_timeOfLastSwing = 0f;
    /// <summary>
    /// Also blocks all movement input in Update for 0.2 s after a hit, which leaves the knockback
    /// velocity from Player_PhysicsHandler untouched for that time.
    /// </summary>
    private float m_timeWhenLastHit = 0f;

    // The minimum time in seconds Smith must wait before it can shoot again
    public float smithShotDelay = 0.3f;

    // The minimum time in seconds Dozer must wait before he can swing again
    public float dozerSwingDelay = 0.5f;

    // The delay from taking damage in seconds
    public float damageDelay = 1f;

    // The speed at which the health bar changes length
    public float healthBarScaleSpeed = 0.5f;

    // Health bar length bounds
    public float minHealthBarScale = 1f;
    public float maxHealthBarScale = 1.4f;
    /// <summary>
    /// Animated each frame toward maxHealthBarScale while Dozer is active and toward
    /// minHealthBarScale while Smith is.
    /// </summary>
    private float m_currentHealthBarScale = 0;

    // The UI Element for the damage effect
    private Image m_damageEffect;

    // Audio
    public AudioClip Sfx_Swap, Sfx_Dozer_Jump, Sfx_Smith_Jump, Sfx_Dozer_Attack, Sfx_Smith_Attack;
    /// <summary>
    /// May be null; every PlayOneShot call checks it first.
    /// </summary>
    private AudioSource audioSource;

    public GameObject floatingScore;

    // Environmental objects to spawn on character death
    public GameObject dustParticle;
    /// <summary>
    /// Each prefab is spawned at the body and, if it has a Rigidbody2D, flung upward with a random
    /// sideways push.
    /// </summary>
    public GameObject[] spawnOnDeath;

    private void Start()
    {
        // Get the player components
        playerPhysicsObject = transform.GetChild(0).gameObject;
        // Child order is fixed: 0 is Smith, 1 is Dozer and 2 is the swap effect. Smith's child 0
        // is the gun, and Dozer's child 0 is the melee hitbox.
        smith = playerPhysicsObject.transform.GetChild(0).gameObject;
        dozer = playerPhysicsObject.transform.GetChild(1).gameObject;
        swapEffect = playerPhysicsObject.transform.GetChild(2).gameObject;
        smithGun = smith.transform.GetChild(0).gameObject;
        
        // All movement acts on this body, so moving it carries both sprites, which are its
        // children.
        playerRigidbody = playerPhysicsObject.GetComponent<Rigidbody2D>();

        meleeAttack = dozer.transform.GetChild(0).gameObject;
        // Hidden until AttackWithMelee enables it for one swing.
        meleeAttack.SetActive(false);

        // Set health bar to max scale at start of the level
        m_currentHealthBarScale = maxHealthBarScale;

        // If Smith is supposed to be the active character to start, force a swap
        if (activeCharacter != character.DOZER)
        {
            SwapCharacters();
        }

        //Set the health effect flashing to off
        smith.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 0f);
        // sharedMaterial edits the material shared by every renderer that uses it, so this clears
        // the flash flag for both sprites and for anything else on those materials.
        dozer.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 0f);

        audioSource = gameObject.GetComponent<AudioSource>();

        // Requires a scene object named DamageEffect that has an Image; otherwise Find returns
        // null and the GetComponent call throws.
        m_damageEffect = GameObject.Find("DamageEffect").GetComponent<Image>();
        m_damageEffect.enabled = false;
    }

    /// <summary>
    /// Toggles which character sprite is active and copies the outgoing sprite's position onto the
    /// incoming one, so the swap happens in place. It does nothing while dead or while
    /// Level_Controller reports the player spawning.
    /// </summary>
    public void SwapCharacters()
    {
        if (!IsDead() && !Level_Controller.IsPlayerSpawning())
        {
            if (audioSource != null)
            {
                audioSource.PlayOneShot(Sfx_Swap, 1f);
            }
            
            // Play the character swap animation
            swapEffect.GetComponent<Animator>().Play("Anim_Swap");

            // Swap sprites and set a flag for the character state
            if (activeCharacter == character.SMITH)
            {
                smith.SetActive(false);
                dozer.SetActive(true);
                activeCharacter = character.DOZER;

                // Force Dozer to the position of Smith
                dozer.transform.position = smith.transform.position;
            }
            else
            {
                smith.SetActive(true);
                dozer.SetActive(false);
                activeCharacter = character.SMITH;

                // Force Smith to the position of Dozer
                smith.transform.position = dozer.transform.position;
            }
        }
    }

    /// <summary>
    /// Sets the vertical velocity directly rather than adding a force, so a jump always leaves at
    /// the same speed (for example 9.81 even while falling at -5). Horizontal speed is kept.
    /// </summary>
    public void Jump()
    {
        if (!m_isPlayerDead)
        {
            if (!isAirborne)
            {
                if(activeCharacter == character.SMITH)
                {
                    smith.GetComponent<Animator>().SetBool("isAirborne", true);
                    playerRigidbody.velocity = new Vector2(playerRigidbody.velocity.x, smithJumpForce);

                    if (audioSource != null)
                    {
                        audioSource.PlayOneShot(Sfx_Smith_Jump, 1f);
                    }
                }
                else
                {
                    playerRigidbody.velocity = new Vector2(playerRigidbody.velocity.x, dozerJumpForce);
                    if (audioSource != null)
                    {
                        audioSource.PlayOneShot(Sfx_Dozer_Jump, 1f);
                    }
                }

                isAirborne = true;
            } 
            else if (!hasDoubleJumped && activeCharacter == character.SMITH)
            {
                // A second jump is only for Smith, and only once until SetPlayerAirborne(false)
                // resets hasDoubleJumped.
                playerRigidbody.velocity = new Vector2(playerRigidbody.velocity.x, smithJumpForce);
                hasDoubleJumped = true;

                // Play the double jump flip over the base jump animation
                Animator smithAnimator = smith.GetComponent<Animator>();
                // Normalized time 0 restarts the flip animation from its first frame each time.
                smithAnimator.Play("Anim_Smith_DoubleJump", gameObject.layer, 0f);

                if (audioSource != null)
                {
                    audioSource.PlayOneShot(Sfx_Smith_Jump, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Updates the health bar every frame. It reads input only while alive, at least 0.2 s after
    /// the last hit, while not spawning and before the level is completed.
    /// </summary>
    private void Update()
    {
        UpdateHealthBarLength();

        if (!m_isPlayerDead && Time.timeSinceLevelLoad - m_timeWhenLastHit > 0.2f
           && !Level_Controller.IsPlayerSpawning() && !Level_Controller.WasLevelCompleted())
        {
            // Clears the running flag on key release or when no UI flag is set. The direction
            // checks below run in the same frame and set it back if a key or the slider still asks
            // for movement.
            if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) 
                || (!m_isMovingRight && ! m_isMovingLeft))
            {
                if (activeCharacter == character.SMITH)
                {
                    smith.GetComponent<Animator>().SetBool("isRunning", false);
                }
                else if (activeCharacter == character.DOZER)
                {
                    dozer.GetComponent<Animator>().SetBool("isRunning", false);
                }
            }

            // Move/face objects to left
            if (Input.GetKey(KeyCode.LeftArrow) || sliderReference.value < (0.5 - (deadZone / 2f)) || m_isMovingLeft)
            {
                // Left applies when the left arrow is held, the slider is below 0.5 - deadZone/2
                // (0.4 with the default 0.2), or the left UI flag is set. Negating the x scale
                // mirrors both sprites and the gun, and Player_Gun reads this scale to orient its
                // bullets.
                playerPhysicsObject.transform.localScale = new Vector3(-1, 1, 1);
                playerRigidbody.velocity = new Vector2(-horizontalMovementVelocity, playerRigidbody.velocity.y);

                if (activeCharacter == character.SMITH)
                {
                    smith.GetComponent<Animator>().SetBool("isRunning", true);
                }
                else if (activeCharacter == character.DOZER)
                {
                    dozer.GetComponent<Animator>().SetBool("isRunning", true);
                }
            }

            // Move/face objects to right
            if (Input.GetKey(KeyCode.RightArrow) || sliderReference.value > (0.5 + (deadZone / 2f)) || m_isMovingRight)
            {
                // Checked after left, so when both directions are requested the right velocity is
                // the one that stays.
                playerPhysicsObject.transform.localScale = new Vector3(1, 1, 1);
                playerRigidbody.velocity = new Vector2(horizontalMovementVelocity, playerRigidbody.velocity.y);

                if (activeCharacter == character.SMITH)
                {
                    smith.GetComponent<Animator>().SetBool("isRunning", true);
                } 
                else if (activeCharacter == character.DOZER)
                {
                    dozer.GetComponent<Animator>().SetBool("isRunning", true);
                }
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Jump();
            }

            if (isAirborne && activeCharacter == character.SMITH)
            {
                // Smith fires every frame while airborne; the shot delay in Attack limits this to
                // one shot per smithShotDelay.
                Attack();
            }

            // Dozer only attacks when he is running
            if (activeCharacter == character.DOZER && dozer.GetComponent<Animator>().GetBool("isRunning"))
            {
                // Dozer swings whenever his running flag is set; dozerSwingDelay in Attack spaces
                // the swings.
                Attack();
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                SwapCharacters();
            }
        } 
        else
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                // This branch runs while dead, within 0.2 s of a hit, while spawning or after
                // completion. N only refills health and leaves m_isPlayerDead unchanged.
                GetComponent<Generic_Health>().HealFully();
            }
            if (Level_Controller.WasLevelCompleted())
            {
                // After level completion the running flag is switched off, so the active sprite
                // stops playing its running state.
                if (activeCharacter == character.SMITH)
                {
                    smith.GetComponent<Animator>().SetBool("isRunning", false);
                }
                else if (activeCharacter == character.DOZER)
                {
                    dozer.GetComponent<Animator>().SetBool("isRunning", false);
                }
            }
        }
    }

    // A coroutine to make Dozer attack with his melee swing
    public IEnumerator AttackWithMelee()
    {
        // Wait until the animation finishes
        yield return new WaitForSeconds(0.0833f);

        // Only swing the melee hitbox once
        meleeAttack.SetActive(true);

        if (audioSource != null)
        {
            audioSource.PlayOneShot(Sfx_Dozer_Attack, 1f);
        }

        // 0.0833 s plus 0.4167 s totals 0.5 s, the default dozerSwingDelay, so by default one
        // swing ends just as the next may start.
        yield return new WaitForSeconds(0.4167f);

        if (audioSource != null)
        {
            // Stop cuts the swing sound and anything else playing on this source.
            audioSource.Stop();
        }
        
        meleeAttack.SetActive(false);
    }

    /// <summary>
    /// Called by Player_PhysicsHandler with false on landing. Clearing the flag updates only the
    /// active character's animator and gives Smith his double jump back.
    /// </summary>
    public void SetPlayerAirborne(bool value)
    {
        isAirborne = value;

        if (!isAirborne)
        {
            if (activeCharacter == character.SMITH)
            {
                smith.GetComponent<Animator>().SetBool("isAirborne", false);
            } 
            else
            {
                dozer.GetComponent<Animator>().SetBool("isAirborne", false);
            }

            hasDoubleJumped = false;
        }
    }

    /// <summary>
    /// Both attacks use a cooldown measured from a stored timestamp. With a 0.5 s swing delay and a
    /// last swing at 3.0 s, a call at 3.4 s is ignored and one at 3.51 s swings. A stunned
    /// character cannot attack.
    /// </summary>
    public void Attack()
    {
        // Melee attack for Dozer
        if (activeCharacter == character.DOZER)
        {
            // Check to make sure Dozer isn't stunned and the swing delay has passed
            if (!dozer.GetComponent<Animator>().GetBool("isStunned")
                && Time.timeSinceLevelLoad - m_timeOfLastSwing > dozerSwingDelay)
            {
                // Save the time of last swing
                m_timeOfLastSwing = Time.timeSinceLevelLoad;

                // Start the melee hitbox coroutine
                StartCoroutine(AttackWithMelee());
            }
        }
        // Gun attack for Smith
        else
        {
            // Check to make sure Smith isn't stunned and the shot delay has passed
            if (!smith.GetComponent<Animator>().GetBool("isStunned")
                && Time.timeSinceLevelLoad - m_timeOfLastShot > smithShotDelay)
            {
                // Player_Gun.Fire spawns the projectile at the gun and pushes it along the gun's
                // up direction.
                smithGun.GetComponent<Player_Gun>().Fire();

                // Save the time of last bullet
                m_timeOfLastShot = Time.timeSinceLevelLoad;

                if (audioSource != null)
                {
                    audioSource.PlayOneShot(Sfx_Smith_Attack, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Damage is ignored for damageDelay seconds after the last accepted hit. An accepted hit
    /// shakes the camera, starts the red flash, and removes 1 health from Dozer or 3 from Smith.
    /// </summary>
    public void TakeDamage()
    {
        if (Time.timeSinceLevelLoad - m_timeWhenLastHit > damageDelay)
        {
            m_timeWhenLastHit = Time.timeSinceLevelLoad;

            Camera_FollowGameObject.StartScreenShake(0.2f, 0.15f);
            StartCoroutine(FlashFromDamage());

            // Don't bother calculating the exact damage boosts
            if (activeCharacter == character.DOZER)
            {
                GetComponent<Generic_Health>().TakeDamage(1f);
            }
            else
            {
                GetComponent<Generic_Health>().TakeDamage(3f);
            }

            // Generic_Health decides death after the damage is applied.
            if (GetComponent<Generic_Health>().IsDead())
            {
                OnDeath();
            }
        }
    }

    /// <summary>
    /// Reads the health value held by Generic_Health.
    /// </summary>
    public float GetHealth()
    {
        return GetComponent<Generic_Health>().GetHealth();
    }

    /// <summary>
    /// Reports this controller's own flag rather than Generic_Health, so it stays true from load
    /// until Respawn.
    /// </summary>
    public bool IsDead()
    {
        return m_isPlayerDead;
    }

    /// <summary>
    /// Marks the player dead in both Generic_Health and the local flag; OnDeath is what hides the
    /// sprites and freezes the body.
    /// </summary>
    public void Kill()
    {
        GetComponent<Generic_Health>().Kill();
        m_isPlayerDead = true;
    }

    /// <summary>
    /// Restores full health, returns to Dozer and clears the movement and jump state.
    /// </summary>
    public void Respawn()
    {
        GetComponent<Generic_Health>().HealFully();
        m_isPlayerDead = false;

        dozer.SetActive(true);
        activeCharacter = character.DOZER;

        isAirborne = true; // Set this flag when the player first shows up into the level so they can't use the shoot/swing attacks
        m_isMovingLeft = false;
        m_isMovingRight = false;
        isAirborne = false;
        hasDoubleJumped = false;

        // Undoes OnDeath, which sets gravity to zero and stops the body.
        playerRigidbody.gravityScale = 2.5f;
        playerRigidbody.velocity = new Vector2(0, 0);
    }

    /// <summary>
    /// Reached from TakeDamage when health runs out, and from Player_PhysicsHandler when a Killbox
    /// trigger is entered.
    /// </summary>
    public void OnDeath()
    {
        Kill();

        Camera_FollowGameObject.StartScreenShake(1, 0.4f);

        // Spawn death gore
        for (int x = 0; x < spawnOnDeath.Length; x++)
        {
            GameObject spawn = Instantiate(spawnOnDeath[x], playerRigidbody.transform.position, Quaternion.identity);

            Rigidbody2D rb = spawn.GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                // Each piece gets a random sideways force between -200 and 200 and a fixed upward
                // force of 400.
                rb.AddForce(new Vector2(Random.Range(-200f, 200f), 400));
            }
        }

        // Zero gravity and zero velocity hold the hidden body where it died.
        playerRigidbody.gravityScale = 0;
        playerRigidbody.velocity = new Vector2(0, 0);

        smith.SetActive(false);
        dozer.SetActive(false);
    }

    // Called from the UI input
    public void StartLeftMovement()
    {
        // Called from the UI buttons; each flag stays set until the matching End method runs.
        m_isMovingLeft = true;
    }

    public void EndLeftMovement()
    {
        m_isMovingLeft = false;
    }

    public void StartRightMovement()
    {
        m_isMovingRight = true;
    }

    public void EndRightMovement()
    {
        m_isMovingRight = false;
    }

    // A coroutine to make the player do a flashing red effect when they take damage
    IEnumerator FlashFromDamage()
    {
        // Flickering effect
        smith.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 1f);
        // Both materials flash, not just the active character's.
        dozer.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 1f);

        // Red screen effect
        m_damageEffect.enabled = true;

        if (activeCharacter == character.SMITH)
        {
            smith.GetComponent<Animator>().SetBool("isStunned", true);
        }
        else
        {
            dozer.GetComponent<Animator>().SetBool("isStunned", true);
        }

        // isStunned stays true for one frame only; during that frame Attack refuses to fire or
        // swing.
        yield return null;

        if (activeCharacter == character.SMITH)
        {
            smith.GetComponent<Animator>().SetBool("isStunned", false);
        }
        else
        {
            dozer.GetComponent<Animator>().SetBool("isStunned", false);
        }

        // The red screen shows for 0.2 s, then sprite flashing continues for another 0.3 s, 0.5 s
        // in total.
        yield return new WaitForSeconds(0.2f);

        m_damageEffect.enabled = false;

        yield return new WaitForSeconds(0.3f);

        smith.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 0f);
        dozer.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat(Shader.PropertyToID("_isFlashing"), 0f);
    }

    /// <summary>
    /// Only positive point values produce a popup; zero or negative values are ignored.
    /// </summary>
    public void OnGetPoints(int points)
    {
        if (points > 0)
        {
            // Parented to the body so the number moves with the player, then raised 0.5 units
            // above it.
            GameObject spawn = Instantiate(floatingScore, playerRigidbody.transform.position,
                        Quaternion.identity, playerRigidbody.transform);

            spawn.transform.Translate(0, 0.5f, 0);
            spawn.GetComponent<FloatingScore_Script>().SetScore(points);
        }
    }

    /// <summary>
    /// Moves the bar's x scale toward the active character's target at healthBarScaleSpeed per
    /// second. It then sizes the inner bar (child 0) to 218 times the health fraction, for example
    /// 109 at half health; Lerp clamps the fraction to 0..1.
    /// </summary>
    private void UpdateHealthBarLength()
    {
        float healthBarGoToScale;

        if (activeCharacter == character.DOZER)
        {
            healthBarGoToScale = maxHealthBarScale;
        }
        else
        {
            healthBarGoToScale = minHealthBarScale;
        }

        if (m_currentHealthBarScale > healthBarGoToScale)
        {
            // With speed 0.5, going from 1.4 to 1.0 takes 0.8 s. A step that overshoots is pulled
            // back by the clamp below, because both targets are the clamp bounds.
            m_currentHealthBarScale -= Time.deltaTime * healthBarScaleSpeed;
        }
        else if (m_currentHealthBarScale < healthBarGoToScale)
        {
            m_currentHealthBarScale += Time.deltaTime * healthBarScaleSpeed;
        }

        // Lock the health bar length to its min and max scale
        m_currentHealthBarScale = Mathf.Clamp(m_currentHealthBarScale, minHealthBarScale, maxHealthBarScale);
        healthBarTransform.localScale = new Vector3(m_currentHealthBarScale, healthBarTransform.localScale.y, healthBarTransform.localScale.z);

        // Edit the inner length of the health bar
        healthBarTransform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(
            RectTransform.Axis.Horizontal, Mathf.Lerp(0f, 218f, 
            GetComponent<Generic_Health>().GetPercentageOfHealth()));
    }

    /// <summary>
    /// Returns the physics body's position, or the origin before Start has cached the body.
    /// </summary>
    public Vector2 GetPosition()
    {
        if (playerRigidbody != null)
        {
            return playerRigidbody.GetComponent<Rigidbody2D>().position;
        }
        else
        {
            return new Vector2(0, 0);
        }
    }
}
