using UnityEngine;

/*
Controls the projectile from the gun object
*/
public class Player_Gun : MonoBehaviour
{
    // Object References
    public GameObject projectile;

    public float bulletSpeed = 50f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Fire()
    {
        GameObject spawn = Instantiate(projectile, transform.position, Quaternion.identity);

        // Send the projectile in the correct direction
        Rigidbody2D rb = spawn.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            rb.AddForce(transform.up * bulletSpeed);
            spawn.transform.localScale = new Vector3(1.5f * transform.parent.parent.localScale.x, 1.5f, 1f);
        }
    }
}
