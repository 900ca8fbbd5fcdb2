/*
 * Flies a coin from the latest rubber hit point to the HUD, with random size and speed. On each
 * arrival it pulses the coin icon, plays a sound whose pitch rises with speed, and adds a coin to
 * the HUD. It then starts another flight until the HUD's coin count is used up.
 */
using UnityEngine;

public class Collect : MonoBehaviour
{
    private float m_Timer;
    private float m_Speed;
    private Vector3 m_StartPos;
    private Vector3 m_TargetPos;
    private Vector3 m_TargetSize;

    void Start()
    {


    }

    void Update()
    {
        // A timer of 0 marks the start of a flight, so both ends, the size and the speed are
        // picked again.
        if (m_Timer == 0f)
        {
            m_StartPos = new Vector3(RubberScript.HitPoint.x + 1f, RubberScript.HitPoint.y + 1f, -4f);
            m_TargetPos = new Vector3(0.35f, GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain).y - 0.1f, -7f);
            float size = Random.Range(0.7f, 1.4f);
            m_TargetSize = new Vector3(size, size, 0.01f);
            m_Speed = Random.Range(1.0f, 3.5f);
        }

        if (m_Timer < 1f)
        {
            m_Timer = Mathf.Min(1f, m_Timer + Time.deltaTime * m_Speed);
            transform.position = Vector3.Lerp(m_StartPos, m_TargetPos, m_Timer);
            transform.localScale = Vector3.Lerp(Vector3.zero, m_TargetSize, m_Timer);
        }

        if (m_Timer == 1f)
        {
            ScaleCoinScript.Scale = true;
            AudioManager.Instance.Play(AudioManager.GameAudio.CoinCollect, 1.5f + m_Speed * 0.1f);
            m_Timer = 0f;
            // AddCoin gets 0 while CoinsToGive is positive; otherwise it gets 1 and the coin
            // switches itself off.
            if (HUDManager.Instance.CoinsToGive > 0)
            {
                HUDManager.Instance.AddCoin(0);
            }
            else
            {
                HUDManager.Instance.AddCoin(1);
                gameObject.SetActive(false);
            }

            // The coin stops once counter times multiplier reaches CoinsToGive; 5 × 2 against 10
            // stops it.
            if (HUDManager.Instance.CoinCounter * HUDManager.Instance.CoinsMultiplier >= HUDManager.Instance.CoinsToGive)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
