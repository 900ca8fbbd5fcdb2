using UnityEngine;
using UnityEngine.Advertisements;

public class Move : MonoBehaviour {

    /// <summary>
    /// Phase counter: 0 to 1 is the initial wait, 1 to 2 moves out to Target, 2 to 3 moves back to
    /// StartPos.
    /// </summary>
    private float m_Timer;
    public Vector3 StartPos;
    public Vector3 Target;
    public float Speed;
    public float Delay;

    private void Awake () {

    }

    private void Update () {
        if (TransitionManager.Instance.LevelLanded && !TigerManager.Instance.Paused && RubberScript.Landed) {
            // With no wait set, jump straight into the outbound phase; 1.01 skips past the
            // equality checks.
            if (m_Timer == 0 && Delay == 0) m_Timer = 1.01f;

            // The wait lasts 1/Delay seconds, so Delay 0.5 gives two seconds.
            if (m_Timer < 1) m_Timer = Mathf.Min (1, m_Timer + Time.deltaTime * Delay);
            if (m_Timer == 1) m_Timer = 1.01f;
            if (m_Timer > 1 && m_Timer < 2) {
                m_Timer = Mathf.Min (2, m_Timer + Time.deltaTime * Speed);
                this.transform.position = Vector3.Lerp (StartPos, Target, m_Timer - 1f);
            }
            if (m_Timer == 2) m_Timer = 2.01f;
            if (m_Timer > 2) {
                m_Timer = Mathf.Min (3, m_Timer + Time.deltaTime * Speed);
                this.transform.position = Vector3.Lerp (Target, StartPos, m_Timer - 2f);
            }
            // Clearing Delay makes every later cycle skip the wait and loop continuously.
            if (m_Timer == 3) {
                m_Timer = 0;
                Delay = 0;
            }
        }
    }
}
