/*
 * Scrolls a RectTransform vertically from startY to endY over scrollTime seconds, keeping the x
 * and z it had in Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(RectTransform))]
public class Credits_Scroll : MonoBehaviour
{
	float m_scrollBeginTime;
	float m_x;
	float m_z;
	public float startY = -1100;
	public float endY = 1100;
	public float scrollTime = 10;
	public bool repeat;

	public Credits_Scroll ()
	{
	}

	void Start ()
	{
		m_scrollBeginTime = Time.timeSinceLevelLoad;
		m_x = this.GetComponent<RectTransform> ().position.x;
		m_z = this.GetComponent<RectTransform> ().position.z;
	}
	
	void Update ()
	{
		// Mathf.Lerp clamps t to 0..1, so the element stops at endY; with the defaults of -1100,
		// 1100 and 10 seconds, y is 0 after 5 seconds.
		float t = (Time.timeSinceLevelLoad - m_scrollBeginTime) / (scrollTime);
		float y = Mathf.Lerp (startY, endY, t);
		Debug.Log (y);
		this.gameObject.GetComponent<RectTransform> ().position = new Vector3 (m_x, y, m_z);
	}
}
