/*
 * Switches a passed-in GameObject active or inactive through two public methods taking it as
 * argument.
 */
using UnityEngine;

public class Generic_ObjectToggler : MonoBehaviour
{
    public void TurnOff(GameObject thingToSetActive)
    {
        thingToSetActive.SetActive(false);
    }

    public void TurnOn(GameObject thingToSetActive)
    {
        thingToSetActive.SetActive(true);
    }
}
