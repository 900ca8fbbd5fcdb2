/*
 * Nudges the object 0.015 units on each ball hit and, once RubberScript.Landed turns false, snaps
 * it back to its Start local position a single time. Hits while Landed stays true add up.
 */
using UnityEngine;

public class MoveUpFromHit : MonoBehaviour {

	Vector3 m_StartPos;
	bool m_Restored;

	// Use this for initialization
	void Start () {
		m_StartPos = transform.localPosition;
		Debug.Log ("hello");
	}
	
	// Update is called once per frame
	void Update ()
    {
		if (!m_Restored && !RubberScript.Landed)
        {
			Debug.Log("restore plate pos");
			transform.localPosition = m_StartPos;
			m_Restored = true;
		}
	}

	void OnCollisionEnter (Collision collision)
    {
		if(collision.collider.tag == "Ball" && collision != null && collision.contacts != null)
        {
			m_Restored = false;

			ContactPoint contactPoint = collision.contacts[0];


			// Moves down only for a contact below world y 0 while the object sits above -1; any
			// other hit moves it up.
			if(contactPoint.point.y < 0.0f && transform.position.y > -1.0f)
            {
				transform.position = new Vector3 (transform.position.x, transform.position.y - 0.015f, transform.position.z);

			}
            else
            {
				transform.position = new Vector3 (transform.position.x, transform.position.y + 0.015f, transform.position.z);

			}


		}


	}

}
