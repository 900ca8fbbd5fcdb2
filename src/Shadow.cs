/*
 * Shows a floor shadow under whatever object this is attached to. It uses its own copy of the
 * scene's BallShadow, which it moves and scales each frame with the same downward ray as the ball.
 * The copy is destroyed along with this component.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	GameObject m_Shadow;
	
	Collider m_FloorCollider;

	void Start()
	{
		m_FloorCollider = GameObject.Find("Floor").GetComponent<Collider>();
		m_Shadow = Instantiate(GameObject.Find("BallShadow"));
	}
	void OnDestroy()
	{
		Destroy(m_Shadow);
	}

	void Update()
	{
		RaycastHit hit;
		int layerMask = 1;
		if(Physics.Raycast (transform.position, -Vector3.up, out hit, Mathf.Infinity, layerMask))
		{
			if(hit.collider == m_FloorCollider)
			{
				m_Shadow.GetComponent<Renderer>().enabled = true;
				m_Shadow.transform.position = new Vector3(hit.point.x, m_Shadow.transform.position.y, m_Shadow.transform.position.z);
				m_Shadow.transform.localScale = new Vector3(transform.localScale.x / hit.distance, transform.localScale.x / hit.distance, transform.localScale.x);
				if(m_Shadow.transform.localScale.x < 0.3f)
				{
					m_Shadow.GetComponent<Renderer>().enabled = false;
				}
				if(transform.position.y < -4.6f)
				{
					// Low down, the scale is a fixed 2 and ignores this object's own scale.
					m_Shadow.transform.localScale = new Vector3(2, 2, 1);
				}
			}
			else
			{
				m_Shadow.GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			m_Shadow.GetComponent<Renderer>().enabled = false;
		}		
	}
}
