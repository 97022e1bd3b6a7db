using UnityEngine;

/*
    Keeps the camera centred on a GameObject, and shakes it when asked
*/
[RequireComponent(typeof(Camera))]
public class Camera_FollowGameObject : MonoBehaviour
{
    private static Camera_FollowGameObject s_currentCamera;

    // The object to follow: the player's physics object, which is what moves
    public GameObject target;

    private float m_shakeEndTime = 0f;
    private float m_shakeMagnitude = 0f;

    void Awake()
    {
        s_currentCamera = this;
    }

    void Update()
    {
        Vector3 newPosition = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);

        // Offset the camera at random within the magnitude while a shake runs
        if (Time.timeSinceLevelLoad < m_shakeEndTime)
        {
            newPosition += new Vector3(Random.Range(-m_shakeMagnitude, m_shakeMagnitude),
                                       Random.Range(-m_shakeMagnitude, m_shakeMagnitude), 0);
        }

        transform.position = newPosition;
    }

    // Shakes the camera of the running scene for a duration in seconds
    public static void StartScreenShake(float duration, float magnitude)
    {
        s_currentCamera.m_shakeEndTime = Time.timeSinceLevelLoad + duration;
        s_currentCamera.m_shakeMagnitude = magnitude;
    }
}
