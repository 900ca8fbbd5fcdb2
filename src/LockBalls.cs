/*
 * Freezes the ball's x and z position until the mini timer starts, then frees x once and keeps z
 * frozen.
 */
using UnityEngine;

public class LockBalls : MonoBehaviour
{
    bool m_Done = false;
    void Start()
    {
        // Both x and z stay frozen before launch.
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        transform.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionX;
    }

    void Update()
    {
        if (RubberScript.MiniTimerStarted && !m_Done)
        {
            m_Done = true;
            // This assignment replaces the whole constraint set, so any other freeze flags on the
            // body are cleared as well.
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        }
    }
}
