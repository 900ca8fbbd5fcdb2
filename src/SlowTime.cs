/*
 * While the ball stays in this trigger, each physics step lowers Time.timeScale by 0.02, offset by
 * 1% of the ball's absolute x and y. It also weakens gravity and damps the ball's velocity.
 * Leaving the trigger restores bounciness, time scale and gravity.
 */
using UnityEngine;

// slows down time and affects physics so they remain the same
public class SlowTime : MonoBehaviour
{
    void OnTriggerStay (Collider other)
    {

	    if (Time.timeScale > 0.1f && !TigerManager.Instance.Paused && !TigerManager.Instance.GameOver &&
            TransitionManager.Instance.CurrentState == TransitionManager.State.No)
        {
		    Time.timeScale -= 0.02f;
		    // For example, a ball at (3, -2) gives -0.02 + 0.03 + 0.02 = +0.03, so away from the
		    // origin time speeds back up, capped at 1.
		    Time.timeScale += Mathf.Abs(TigerManager.Instance.Ball.transform.position.x * 0.01f);
		    Time.timeScale += Mathf.Abs(TigerManager.Instance.Ball.transform.position.y * 0.01f);

		    Physics.gravity = new Vector3(Physics.gravity.x, Mathf.Min(0.0f, Physics.gravity.y  +0.75f));
		    Time.timeScale = Mathf.Min(1.0f, Time.timeScale);

		    if (!TigerManager.Instance.Ball.GetComponent<Rigidbody>().isKinematic)
            {
                // The two-argument Vector3 sets z to 0, so each step also clears z velocity.
                TigerManager.Instance.Ball.GetComponent<Rigidbody>().velocity = new Vector3(
                    TigerManager.Instance.Ball.GetComponent<Rigidbody>().velocity.x * 0.973f,
                    TigerManager.Instance.Ball.GetComponent<Rigidbody>().velocity.y * 0.973f);
            }

        }

    } // OnTriggerStay


    void OnTriggerExit (Collider other)
    {
	    TigerManager.Instance.Ball.GetComponent<Collider>().material.bounciness = RubberScript.Bounce;

	    Time.timeScale = 1.0f + RubberScript.SpeedBoost;
	    Physics.gravity = new Vector3(0,-40f);
    } // OnTriggerExit


} // SlowTime
