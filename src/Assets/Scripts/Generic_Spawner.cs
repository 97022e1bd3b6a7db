/*
 * Repeatedly creates copies of a prefab at this object's position, waiting the set delay before
 * each one. Any copy carrying a melee or ranged enemy controller is added to the level's enemy
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generic_Spawner : MonoBehaviour
{
    public GameObject objectReference;
    public float delayBetweenSpawns;
    public int orderInLayer = 3;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator SpawnRoutine()
    {
        while(true)
        { 
            yield return new WaitForSeconds(delayBetweenSpawns);

            GameObject newObject = Instantiate(objectReference);
            newObject.transform.position = transform.position;

            // Only copies with an enemy controller are counted, so other spawned objects leave the
            // level tally unchanged.
            if (newObject.GetComponent<Enemy_MeleeController>() != null || newObject.GetComponent<Enemy_RangedController>() != null)
            {
                Level_Controller.AddEnemyToStartCount();
            }
        }
    }
}
