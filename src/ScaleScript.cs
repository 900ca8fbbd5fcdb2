using UnityEngine;

// scale objects
public class ScaleScript : MonoBehaviour {

	public float Size;
	public float Speed;

	float m_LerpTimer;
	float m_Size;

	Dance m_Dance;

	Vector3 m_StartScale;
	Vector3 m_TargetScale;
	Vector3 m_OriginalScale;


	// Use this for initialization
	void Start ()
    {
		// Dance scaling is turned off so it does not fight this script over localScale.
		m_Dance = GetComponent<Dance> (); // see if its dancing
		if (m_Dance)
			m_Dance.Scale = false; // stop dance

		m_Size = Size;
		m_StartScale = transform.localScale;
		m_OriginalScale = m_StartScale;
		m_TargetScale = m_StartScale * m_Size;

	}
	
	// Update is called once per frame
	void Update () {

		// Changing Size during play pulses again from the scale saved in Start.
		if (Size != m_Size) // then new size has been set
        {
			m_Size = Size;
			m_StartScale = m_OriginalScale;
			m_TargetScale = m_OriginalScale * m_Size;
		}



		if (m_LerpTimer < 1.0f)
        {
			m_LerpTimer = Mathf.Min (1.0f, m_LerpTimer + Time.deltaTime * Speed);
			transform.localScale = Vector3.Lerp (m_StartScale, m_TargetScale, m_LerpTimer);
		}

		if (m_LerpTimer == 1.0f)
        {

			// Start and target swap, so the object pulses between its original scale and Size
			// times that scale forever.
			m_TargetScale = m_StartScale; // switch over to shrink back down
			m_StartScale = transform.localScale;
			m_LerpTimer = 0.0f;
		}


	}

}
