/*
 * Moves a score popup upward at one unit per second and shows the awarded points as text prefixed
 * with a plus sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingScore_Script : MonoBehaviour
{
	public Text scoreText;

	public FloatingScore_Script ()
	{
	}

	void Start ()
	{
	}
	
	void Update ()
	{
		transform.Translate (0, 1f * Time.deltaTime, 0);

		// When the parent is mirrored at x scale -1, the popup flips too, so the text still reads
		// left to right; the size stays 0.45 either way.
		if (transform.parent.localScale.x == -1.0f) {
			transform.localScale = new Vector3 (-.45f, .45f, .45f);
		} else {
			transform.localScale = new Vector3 (.45f, .45f, .45f);
		}
	}

	public void SetScore (int points)
	{   
		scoreText.text = "+" + points;
	}
}
