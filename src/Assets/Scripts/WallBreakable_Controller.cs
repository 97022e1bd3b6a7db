using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
    Handles the basic functionality of breakable walls
*/
[RequireComponent(typeof(BoxCollider2D))]
public class WallBreakable_Controller : MonoBehaviour
{
    // Objects to spawn when this is destroyed
    public GameObject[] spawnOnDestroy;

    // SFX
    public AudioClip playOnDestroy;

    private bool m_wasDestroyed = false;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private IEnumerator OnDestroyed()
    {
        m_wasDestroyed = true;

        GetComponent<AudioSource>().PlayOneShot(playOnDestroy);
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;

        // Spawn the bits and parts from the wall breaking
        for (int x = 0; x < spawnOnDestroy.Length; x++)
        {
            GameObject spawn = Instantiate(spawnOnDestroy[x], 
                transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f))));

            Rigidbody2D rb = spawn.GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                rb.AddForce(new Vector2(Random.Range(-80f, 80f), 150));
            }
        }

        while (GetComponent<AudioSource>().isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player_Attack" && !m_wasDestroyed)
        {
            StartCoroutine(OnDestroyed());
        }
    }
}
