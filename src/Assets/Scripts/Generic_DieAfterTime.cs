/*
 * Destroys its GameObject once more than lifeTime seconds of level time have passed since Start.
 */
using UnityEngine;

public class Generic_DieAfterTime : MonoBehaviour
{
	float m_spawnTime;
	public float lifeTime = 1.0f;

	public Generic_DieAfterTime ()
	{
	}

	void Start ()
	{
		m_spawnTime = Time.timeSinceLevelLoad;
	}

	void Update ()
	{
		if (Time.timeSinceLevelLoad - m_spawnTime > lifeTime) {
			Destroy (this.gameObject);
		}
	}
}
