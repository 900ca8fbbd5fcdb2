using UnityEngine;

// shrinks the ball and slows time when its put in a shrink hole
public class Shrink : MonoBehaviour
{
    void OnTriggerEnter (Collider other)
    {
	    // is it the ball?
	    if (RubberScript.Landed && other.tag == "Ball")
        {

		    // Each entry shrinks the ball by 20 percent and adds 0.05 to timeScale; entries stack.
		    TigerManager.Instance.Ball.transform.localScale *= 0.8f; // shrink the ball
		    Time.timeScale += 0.05f;


	    }

    } // OnTriggerEnter

} // Shrink
