using UnityEngine;

public class AntiBounce : MonoBehaviour
{
    void OnTriggerEnter(Collider collidera)
    {
        if (collidera.tag == "Ball")
        {
            // Reduces bounce to 80% inside the trigger; leaving restores the level's base bounce.
            collidera.material.bounciness = 0.8f * RubberScript.Bounce;
        }
    }

    void OnTriggerExit(Collider collidera)
    {
        if (collidera.tag == "Ball")
        {
            collidera.material.bounciness = RubberScript.Bounce;
        }
    }
}
