/*
 * Lowers a ball's bounciness to 80% of RubberScript.Bounce while it is inside this trigger and
 * restores the full value when it leaves.
 */
using UnityEngine;

public class AntiBounce : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ball")
        {
            other.material.bounciness = 0.8f * RubberScript.Bounce;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Ball")
        {
            other.material.bounciness = RubberScript.Bounce;
        }
    }
}
