/*
 * Moves this object with the camera by a fraction of the camera's offset from a scene object named
 * "ParallaxReferencePoint", measured from the object's starting position, so layers with different
 * factors shift by different amounts.
 */
using UnityEngine;

public class Generic_Parallax : MonoBehaviour
{

    private Camera gameCamera;
    private GameObject referencePoint;
    /// <summary>
    /// 0 keeps the object fixed, 1 makes it follow the camera fully; e.g. camera 10 units right of
    /// the reference with 0.5 puts the object 5 units right of its start.
    /// </summary>
    public float parallaxFactor;
    private Vector3 actualPosition;

    void Start()
    {
        actualPosition = transform.position;
        referencePoint = GameObject.Find("ParallaxReferencePoint");
        gameCamera = FindObjectOfType<Camera>();

        if (referencePoint == null)
        {
            Debug.Log("Cannot find ParallaxReferencePoint");
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 diff = gameCamera.transform.position - referencePoint.transform.position;
        // Zeroing z keeps the object on its own depth plane.
        diff.z = 0;
        transform.position = actualPosition + diff * parallaxFactor;
    }
}
