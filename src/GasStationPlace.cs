/*
 * Turns refuelling on for the Gasoline above a Player-tagged collider while it is inside this
 * trigger and off when it leaves, which also saves the fuel level.
 */
using UnityEngine;

public class GasStationPlace : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponentInParent<Gasoline>().Refueling = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponentInParent<Gasoline>().Refueling = false;
        }
    }
}
