using UnityEngine;
using UnityEngine.Advertisements;


public class GoalScript : MonoBehaviour
{
	float m_Timer;
	public static bool Goal;


	float m_GoalTime;



	// Use this for initialization
	void Start ()
    {
		Goal = false;

		m_GoalTime = 0.002f;

		m_Timer = 0.0f; // scale timer

	}

	/// <summary>
	/// The ball has to stay in the trigger while m_Timer reaches m_GoalTime (0.002 seconds) before the
	/// goal counts.
	/// </summary>
	void OnTriggerStay (Collider other)
	{
		if (!Goal) // not goal achieved yet, so do normal
        {
			if (other.tag == "Ball" && !TigerManager.Instance.Paused)
			{
				// m_Timer only grows while the ball stays inside and is never cleared on exit, so
				// separate short visits add up.
				m_Timer = Mathf.Min(m_GoalTime, m_Timer + Time.deltaTime);
				// The ball's bounce is cut to 60 percent so it settles in the goal.
				other.material.bounciness = 0.6f * RubberScript.Bounce;

				if (m_Timer >= m_GoalTime && TransitionManager.Instance.CurrentState == TransitionManager.State.No) {

					if(!Goal)
                    {
						// fixedDeltaTime is reset to the usual 0.02 once, at the first goal.
						Time.fixedDeltaTime = 0.02f;
						Goal = true;
						RubberScript.ReplayOn = false;

					}

					// In the level editor the ball is reloaded for another try; otherwise the HUD
					// handles the goal.
					if(GameManager.LevelEditor)
                    {
						TigerManager.Instance.ReloadBall();
						m_Timer = 0.0f;
					}
                    else
                    {
                        HUDManager.Instance.HandleGoal();
                        m_Timer = 0.0f;
                    }

				}

			}

		} // end of if (!Goal)

	}


}
