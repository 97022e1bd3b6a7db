/*
 * Bobs the object vertically around its starting position by sampling curve, which runs at half
 * the speed of the time elapsed since Start.
 */
using UnityEngine;

public class Collectible_Reward : MonoBehaviour
{   
	Vector3 m_startPosition;
	public AnimationCurve curve;

	float m_startTime;

	public Collectible_Reward ()
	{
	}

	void Start ()
	{
		m_startTime = Time.timeSinceLevelLoad;
		m_startPosition = this.transform.position;
	}

	void Update ()
	{   
		// Four seconds after Start, t is 2.0; the curve's value at t is the vertical offset added
		// to the start position.
		float t = (Time.timeSinceLevelLoad - m_startTime) / 2.0f;
		this.transform.position = m_startPosition + new Vector3 (0, curve.Evaluate (t), 0);
	}
}
