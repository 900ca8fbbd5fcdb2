/*
 * Moves a tutorial pointer between a start point and a target chosen by Type; many of these points
 * are offsets from positions reported by GameManager.ButtonPosition. Start places the object and
 * fixes both points once. Update then uses m_Timer as a phase counter: from 0 to 1 it moves to the
 * target, from 1.1 to 2 it holds still, and from 2.1 to 3 it moves back. After that, Balls and
 * Arrow start over and the other types destroy themselves. A mouse click whose ray hits any
 * collider ends it early.
 */
using UnityEngine;

public class TutorialFinger : MonoBehaviour
{
   	float m_Timer;
	Vector3 m_StartPos;
	Vector3 m_Target;

	public enum Types
	{
		Arrow,
		Bomb,
		Map,
		Mode,
		Options,
		Balls,
		Shuffle,
		ExtraShuffle,
		Rate
	}
	public Types Type;
	
	// Use this for initialization
	void Start () {
		switch (Type)
		{
		case Types.Arrow :
			m_StartPos = new Vector3 (GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).x - 10.0f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y + 1.0f ,0.0f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).x - 12.5f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y + 1.0f ,0.0f);
			break;
		case Types.Bomb :
			m_StartPos = new Vector3 (-1.3f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain).y + 4.0f, -7.0f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (-2.2f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain).y - 1.0f, -7.0f);
			break;
		case Types.Map :
			m_StartPos = new Vector3 (GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).x - 14.5f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y + 9.0f ,0.0f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).x - 14.5f ,GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y +2.5f ,0.0f);
			break;
		case Types.Mode : 
			m_StartPos = new Vector3 (-28.0f, -6.0f, -8.0f);
			transform.position = m_StartPos;				
			m_Target = new Vector3 (-28.0f, -4.0f, -8.0f);
			break;
		case Types.Options :
			m_StartPos = new Vector3 (-29.5f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y + 9.0f, 0.0f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (-29.5f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign).y + 2.5f, 0.0f);
			break;
		
		case Types.Shuffle :
			m_StartPos = new Vector3 (-18.0f, 10f, 0.0f);
			transform.position = m_StartPos;
			// If this object is not found, m_Target keeps its default of (0,0,0), and the finger
			// moves toward the origin.
			GameObject l_Shuffle = GameObject.Find ("CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/SHUFFLE");
			if (l_Shuffle) {
				Vector3 l_Pos = l_Shuffle.transform.position;
				m_Target = new Vector3 (l_Pos.x, l_Pos.y - 0.5f, l_Pos.z - 1);
			}
			break;
		
		case Types.ExtraShuffle :
			m_StartPos = new Vector3 (-20f, 10f, 0.0f);
			transform.position = m_StartPos;
			GameObject l_ShuffleExtra = GameObject.Find ("CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/SHUFFLE");
			if (l_ShuffleExtra) {
				Vector3 l_Pos = l_ShuffleExtra.transform.position;
				m_Target = new Vector3 (l_Pos.x, l_Pos.y - 0.5f, l_Pos.z - 1);
			}
			break;
		
		case Types.Balls :
			m_StartPos = new Vector3 (-23f, -4.5f, -4.5f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (-22.5f, -4.5f, -4.5f);
			break;

		case Types.Rate :
			m_StartPos = new Vector3 (-18.0f, -10f, -7.0f);
			transform.position = m_StartPos;
			m_Target = new Vector3 (-18f, -3f, -7.0f);
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A hit on any collider within 100 units counts, not only this object. Destroy takes
		// effect after the frame, so the rest of Update still runs.
		if ( Input.GetMouseButtonDown( 0 ) ) {
			Ray l_Ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit l_Hit;
			if ( Physics.Raycast( l_Ray, out l_Hit, 100 )) {
				Destroy( gameObject );
			}
		}
		if ( m_Timer < 1.0f )
		{
			// At 1.5 per second, the move to the target takes about 0.67 s.
			m_Timer = Mathf.Min (1f,m_Timer + Time.deltaTime * 1.5f);
			transform.position = Vector3.Lerp(m_StartPos, m_Target, m_Timer);
		}
		// The exact comparison works because Mathf.Min clamps the timer to exactly 1f. The hold
		// runs from 1.1 at 0.5 per second, so it lasts 1.8 s. Balls jumps to 2.1 and skips the
		// hold.
		if ( m_Timer == 1.0f)
		{
			m_Timer = 1.1f;
			if (Type == Types.Balls)
			{
				m_Timer = 2.1f;
			}
		}
		if ( m_Timer > 1.0f && m_Timer < 2.0f)
		{
			m_Timer = Mathf.Min (2f,m_Timer + Time.deltaTime * 0.5f);
		}
		if ( m_Timer == 2.0f)
		{
			m_Timer = 2.1f;
		}
		if ( m_Timer > 2.0f && m_Timer < 3.0f)
		{
			m_Timer = Mathf.Min (3f,m_Timer + Time.deltaTime * 2.5f);
			// This phase starts at 2.1, so the first frame already places the finger 10% of the
			// way back. The return takes about 0.36 s.
			transform.position = Vector3.Lerp (m_Target, m_StartPos, m_Timer - 2f);
		}
		if ( m_Timer == 3.0f)
		{
			if (Type == Types.Balls || Type == Types.Arrow)
			{
				m_Timer = 0;
				transform.position = m_StartPos;
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
