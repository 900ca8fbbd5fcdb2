using UnityEngine;

// scale up in the menu screens
public class ScaleCoinScript : MonoBehaviour {

	Vector3 m_StartScale;

	float m_Timer;

	public Vector3 TargetScale;
	public Vector3 TargetRot;

	/// <summary>
	/// Static flag, so setting it scales every ScaleCoinScript at once; the first one to finish
	/// clears it for all, and each one already pulsing finishes its own pulse.
	/// </summary>
	public static bool Scale;

	Quaternion m_Rot;

	// Use this for initialization
	void Start ()
    {
		m_StartScale = transform.localScale;

	}
	
	// Update is called once per frame
	void Update ()
    {

		if (Scale || m_Timer > 0.0f)
        {
			if(m_Timer < 1.0f)
            {
				// At 10 per second one pulse lasts about 0.1 seconds.
				m_Timer = Mathf.Min (1.0f, m_Timer + Time.deltaTime * 10.0f);
				transform.localScale = Vector3.Lerp (m_StartScale, TargetScale, m_Timer);

				m_Rot.eulerAngles = Vector3.Lerp (Vector3.zero, TargetRot, m_Timer);
				transform.rotation = m_Rot;
			}

			// The scale snaps back to start and the rotation target flips, so the next pulse tilts
			// the other way.
			if(m_Timer == 1.0f)
            {
				m_Timer = 0.0f;
				transform.localScale = m_StartScale;
				TargetRot = -TargetRot;
				Scale = false;
			}

		}

	}

}
