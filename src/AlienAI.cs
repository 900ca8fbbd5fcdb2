/*
 * Watches the launched ball's speed each frame over a window of up to 20 samples and nudges it
 * depending on the world. It adds drag, freezes a nearly still ball, and in the Spider world
 * shrinks it into the origin. It also pushes a ball that is spinning early on, or one that is
 * stuck above the basket. Update runs the checks only in the main game on the main screen, after
 * launch and before a goal.
 */
using UnityEngine;

public class AlienAI : MonoBehaviour
{
    private Rigidbody m_Body;
    private int m_SampleIterator;
    private int m_StuckIterations;

    private float m_SpiderTimer;
    private float m_IterationTimer;
    /// <summary>
    /// Each array holds up to 20 absolute velocity samples, one per frame; m_SampleIterator counts
    /// how many of them are filled.
    /// </summary>
    private float[] m_BallVelocityYSamples;
    private float[] m_BallVelocityXSamples;
    private Vector2 m_BasketPos;
    private bool m_GoRight;
    private bool m_Tilting;

    void Start()
    {
        m_Body = GetComponent<Rigidbody>();
        m_BasketPos = LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel];
        m_BallVelocityXSamples = new float[20];
        m_BallVelocityYSamples = new float[20];
        Debug.Log("HELLO!");
    }

    void Update()
    {
        if (GoalScript.Goal == false && RubberScript.Launched && GameManager.CurrentGameState == GameManager.GameState.MainGame && TransitionManager.Instance.CurrentState == TransitionManager.State.MainScreen)
        {
            CheckIfStopped();
        }
    }

    private void CheckIfStopped()
    {
        float distanceToPass = 6f;
        int world = TigerManager.Instance.CurrentWorld;

        if (m_Body.isKinematic && world != (int)TigerManager.World.Spider)
        {
            return;
        }

        m_SampleIterator++;
        
        m_IterationTimer += Time.deltaTime;
        
        // The ball counts as on top when it is more than 3.4 units above the basket's y.
        bool ballIsTop = transform.position.y > m_BasketPos.y + 3.4f;
        
        m_BallVelocityXSamples[m_SampleIterator - 1] = Mathf.Abs(m_Body.velocity.x);
        m_BallVelocityYSamples[m_SampleIterator - 1] = Mathf.Abs(m_Body.velocity.y);

        // The average covers only the samples collected in this window; after 4 frames it divides
        // by 4.
        float averageX = 0, averageY = 0;
        for (int i = 0; i < m_SampleIterator; i++)
        {
            averageX += m_BallVelocityXSamples[i];
            averageY += m_BallVelocityYSamples[i];
        }
        averageX /= m_SampleIterator;
        averageY /= m_SampleIterator;
        // This mixes horizontal and vertical speed; averages of 2 and 4 give 3.
        float avg = (averageX + averageY) * 0.5f;
        float ballDistance = transform.position.x - m_BasketPos.x;
   
        if (m_IterationTimer >= 5f && m_Tilting == false)
        {
            if (avg > 5f)
            {
                if (m_SampleIterator == 20)
                {
                    m_SampleIterator = 0;
                }
                return;
            }
            
            if (avg < 0.01f)
			{
            	m_Body.isKinematic = true;
			}
            
            // Within 6 units of the basket horizontally and on top, only the Nursery world damps
            // spin and raises drag. In any other position, every world except the Nursery raises
            // drag instead. Drag grows by a factor of 1 + deltaTime per frame until it reaches 10,
            // and a drag of 0 stays 0.
            if (ballIsTop && Mathf.Abs(ballDistance) <= distanceToPass)
            {
                if (world == (int)TigerManager.World.Nursery)
                {
                    m_Body.AddTorque(-m_Body.angularVelocity * Time.deltaTime * 20f);
                    if (m_Body.drag < 10f)
                    {
                        m_Body.drag *= (1f + Time.deltaTime);
                    }
                }
            }
            else
            {
                if (world != (int)TigerManager.World.Nursery && m_Body.drag < 10f)
                {
                    m_Body.drag *= (1f + Time.deltaTime);
                }
            }
        }

        #region spider world specific ball trick
        // Under C# precedence the inner test reads (drag > 5 and on top) or at least 2 seconds
        // passed. The ball must also lie within 2.7 units of the origin on both axes.
        if (avg < 1f && world == (int)TigerManager.World.Spider)
        {
            m_Body.drag *= (1f + Time.deltaTime);
            if (m_Body.drag > 5f && ballIsTop || m_IterationTimer >= 2f)
            {
                if (Mathf.Abs(transform.position.x) <= 2.7f)
                {
                    if (Mathf.Abs(transform.position.y) <= 2.7f)
				    {
                        // A timer of 0 marks the first frame of the trick: time scale becomes 1 +
                        // SpeedBoost and the ball is frozen.
                        if (m_SpiderTimer == 0f)
						{
							Time.timeScale = 1f + RubberScript.SpeedBoost;
                            m_Body.isKinematic = true;
				        }
                        if (m_SpiderTimer < 1f)
				        {
                            // The timer advances at half speed, so it reaches 1 after about 2
                            // seconds. Because the scale lerp uses twice the timer, the ball is
                            // already at zero size when the timer reaches 0.5. The position lerps
                            // from the current position each frame, so it closes in on the origin
                            // faster than a straight line.
                            m_SpiderTimer = Mathf.Min(1f, m_SpiderTimer + Time.deltaTime * 0.5f);
                            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_SpiderTimer * 2f);
                            transform.position = Vector3.Lerp(transform.position, Vector3.zero, m_SpiderTimer);
                        }

                        // Past the halfway point the timer is forced to 5 so the 5-second block
                        // above runs from then on.
                        if (m_SpiderTimer > 0.5f)
                        {
                            m_IterationTimer = 5f;
                        }
                    }
                }
            }
        }
        #endregion

        #region alien speed trick
        // During the first 3 seconds a spinning ball gets a sideways push opposite its z spin;
        // angular z 2 at deltaTime 0.02 gives a force of -0.4.
        if (Mathf.Abs(m_Body.angularVelocity.z) > 1f && m_IterationTimer < 3f)
        {
            float trickForce = -m_Body.angularVelocity.z * 10f * Time.deltaTime;
            m_Body.AddForce(trickForce, 0f, 0f);   
        }
        #endregion
        #region alien bounce trick
        // Every 20 samples the tilt flag clears and the window restarts; the Arkanoid, Eyeogilvy
        // and Nursery worlds stop here and skip the bounce trick.
        if (m_SampleIterator == 20)
        {
            m_Tilting = false;
            m_SampleIterator = 0;
            if (world == (int)TigerManager.World.Arkanoid ||
                world == (int)TigerManager.World.Eyeogilvy ||
                world == (int)TigerManager.World.Nursery)
            {
                return;
            }
            // A ball barely moving sideways, not frozen, and on top within 6 units is pushed
            // toward the basket: right when it is left of the basket, left when it is right. Any
            // other position returns with m_Tilting left false.
            if (averageX < 0.5f && !m_Body.isKinematic)
            {
                if (ballDistance < 0f && ballIsTop && Mathf.Abs(ballDistance) <= distanceToPass)
                {
                    m_Tilting = true;
                    m_GoRight = true;
                }
                else if (ballDistance > 0f && ballIsTop && Mathf.Abs(ballDistance) <= distanceToPass)
                {
                    m_Tilting = true;
                    m_GoRight = false;
                }
                else
                {
                    return;
                }

                // A spinning ball is pushed with a force equal to its spin. Otherwise
                // m_StuckIterations only ever grows, so successive stuck windows push with 10, 40,
                // 90 and so on.
                if (Mathf.Abs(m_Body.angularVelocity.z) > 0.1f)
                {
                    float trickForce = Mathf.Abs(m_Body.angularVelocity.z);
                    if (m_GoRight)
                    {
                        // Torque and force flip their signs together for the two directions.
                        m_Body.AddTorque(0, 0, -trickForce);
                        m_Body.AddForce(trickForce, 0f, 0f);
                    }
                    else
                    {
                        m_Body.AddTorque(0, 0, trickForce);
                        m_Body.AddForce(-trickForce, 0f, 0f);
                    }
                }
                else
                {
                    m_StuckIterations++;
                    float trickForce = m_StuckIterations * m_StuckIterations * 10;
                    if (m_GoRight)
                    {
                        m_Body.AddTorque(0, 0, -trickForce);
                        m_Body.AddForce(trickForce, 0f, 0f);
                    }
                    else
                    {
                        m_Body.AddTorque(0, 0, trickForce);
                        m_Body.AddForce(-trickForce, 0f, 0f);
                    }
                }
            }
        }
        #endregion
    }
}
