/*
 * Spawns a wave of enemies the first time the player enters this trigger, then removes the
 * trigger. Each enemy is placed at the spawn point, optionally flipped, pushed once by a force and
 * counted by the level. If it has a gun, that gun's projectile angles are set from a list, with a
 * delay between spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerEnemyEntrance : MonoBehaviour
{


    private bool isTriggered;
    public GameObject enemy;
    public int amount;
    public bool mirrorFacingDirection;
    public GameObject SpawnPoint;
    public Vector2 initialPush;
    public float inBetweenSpawnDelay;
    public List<float> angleOffset;
    public int nOfBullets = 1;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The flag makes later player entries do nothing once the wave has started.
        if (!isTriggered & collision.gameObject.tag == "Player")
        {
            StartCoroutine(SpawnEnemyRoutine());
            
            isTriggered = true;
        }

    }


    private IEnumerator SpawnEnemyRoutine()
    {
        for (int i = 0; i < amount; i++)
        {
            GameObject newEnemy = Instantiate(enemy);
            newEnemy.transform.position = SpawnPoint.transform.position;
            // Mirroring the sprite direction of the enemy
            if (mirrorFacingDirection)
            {
                // Negating the x scale flips the sprite horizontally, so a scale of (1, 1, 1)
                // becomes (-1, 1, 1).
                newEnemy.transform.localScale = new Vector3(newEnemy.transform.localScale.x * -1, newEnemy.transform.localScale.y, newEnemy.transform.localScale.z);
            }
            newEnemy.GetComponent<Rigidbody2D>().AddForce(initialPush);

            Transform enemyGun = newEnemy.gameObject.transform.Find("Gun");

            Level_Controller.AddEnemyToStartCount();

            if (enemyGun)
            {
                for (int j = 0; j < nOfBullets; j++)
                {
                    // Each of the first nOfBullets projectiles takes the angle at the same index,
                    // so both lists need at least that many entries.
                    enemyGun.gameObject.GetComponent<Enemy_Gun>().projectiles[j].angleOffset = angleOffset[j];
                }
            }
            

            yield return new WaitForSeconds(inBetweenSpawnDelay);
        }
        // Destroying this object only after the loop lets the coroutine finish spawning every
        // enemy first.
        Destroy(gameObject);
    }
}
