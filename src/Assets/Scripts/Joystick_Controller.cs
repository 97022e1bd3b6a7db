using UnityEngine;
using UnityEngine.UI;

public class Joystick_Controller : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void ReturnJoystickToCenter()
    {
        GetComponent<Slider>().value = 0.5f;
    }
}
