/*
 * While the ball is inside the trigger, landed, unpaused and with no transition running, pushes it
 * with Force each physics step and sets its bounciness; exit restores RubberScript.Bounce.
 */
using UnityEngine;

// push the ball
public class Vacuum : MonoBehaviour {

	public Vector2 Force;
	public float Bounciness;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerStay (Collider other)
	{
		if (TransitionManager.Instance.CurrentState != TransitionManager.State.No || !RubberScript.Landed || TigerManager.Instance.Paused)
			return;


		if (other != null && other.tag == "Ball")
		{
			if (TigerManager.Instance.Ball != null)
			{
				TigerManager.Instance.Ball.GetComponent<Collider>().material.bounciness = Bounciness;
				// Force is a Vector2, so the applied force has z 0.
				TigerManager.Instance.Ball.GetComponent<Rigidbody>().AddForce(Force);
			}
		}



	}

	void OnTriggerExit (Collider other)
	{
		// Exit restores bounciness only once LevelLanded is true.
		if (TransitionManager.Instance.LevelLanded)
		{
			if(other != null && other.tag == "Ball")
            {
				if (TigerManager.Instance.Ball != null)
                    TigerManager.Instance.Ball.GetComponent<Collider>().material.bounciness = RubberScript.Bounce;
			}
		}

	}


}
