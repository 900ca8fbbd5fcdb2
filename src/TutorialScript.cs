/*
 * Repeats a hint of the launch gesture while the main game waits for the first launch. The object
 * slides from a start point to a first target, plays RubberScript.ShockWave, moves to a second
 * target with its trail on, then pauses and starts again. It hides while
 * RubberScript.MiniTimerStarted is true and destroys itself once the score is above zero.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    float m_Timer;
    Vector3 m_StartPos;
    Vector3 m_FirstTarget;
    Vector3 m_SecondTarget;
	
	// Use this for initialization
	void Start ()
	{
	    m_StartPos = new Vector3(-3.0f, 0.0f, -20.0f);
        transform.position = m_StartPos;
	    m_FirstTarget = new Vector3(-5.2f, -4.5f, -7.0f);
	    m_SecondTarget = new Vector3(-2.0f, 3.0f, -7.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( HUDManager.Instance.CurrentScore > 0 )
		{
			Destroy(gameObject);
		}
	    if (RubberScript.MiniTimerStarted)
	    {
	        GetComponent<Renderer>().enabled = false;
	        m_Timer = 0.0f;
            GetComponentInChildren<TrailRenderer>().enabled = false;
            // Resetting m_Timer means the next cycle starts from the beginning and turns the
            // renderer back on.
            return;
	    }
		if ( GameManager.CurrentGameState == GameManager.GameState.MainGame && RubberScript.Launched == false )
		{
			// The trail stays off for the first move, so only the move to the second target leaves
			// a trail.
			if ( m_Timer == 0.0f )
			{
				GetComponent<Renderer>().enabled = true;
				GetComponentInChildren<TrailRenderer>().enabled = false;
    		}
			if ( m_Timer < 1.0f )
			{
				m_Timer = Mathf.Min (1f,m_Timer + Time.deltaTime * 3f);
				transform.position = Vector3.Lerp(m_StartPos, m_FirstTarget, m_Timer);
			}
			if ( m_Timer == 1.0f)
			{
				GetComponentInChildren<TrailRenderer>().enabled = true;
				m_Timer = 1.1f;
				RubberScript.ShockWave.Play();
			}
			if ( m_Timer > 1.0f && m_Timer < 2.0f)
			{
				m_Timer = Mathf.Min (2f,m_Timer + Time.deltaTime * 1.2f);
				// This phase starts at 1.1, so the first frame is already 10% of the way. At 1.2
				// per second the move takes 0.75 s.
				transform.position = Vector3.Lerp (m_FirstTarget, m_SecondTarget, m_Timer - 1f);
			}
			if ( m_Timer == 2.0f)
			{
				m_Timer = 2.1f;
			}
			if ( m_Timer > 2.0f && m_Timer < 3.0f)
			{
				m_Timer = Mathf.Min (3f,m_Timer + Time.deltaTime * 2f);
			}
			if ( m_Timer == 3.0f)
			{
				GetComponentInChildren<TrailRenderer>().enabled = false;
				m_Timer = 0.0f;
			}
		}
	}
}
