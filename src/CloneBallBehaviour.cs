/*
 * Drives a second ball with its own copy of the floor shadow, which is destroyed together with it.
 * When the mini timer starts, the ball launches with the opposite of RubberScript.Force. When
 * Spawn is set, it instead mirrors the main ball's horizontal velocity. Each frame a downward
 * raycast places and sizes the shadow on the floor.
 */
using UnityEngine;

public class CloneBallBehaviour : MonoBehaviour
{
    private bool m_Done = false;
    private GameObject m_Shadow;
    private Collider m_FloorCollider;
    private Rigidbody m_Body;
    public bool Spawn = false;

    void Start()
    {
        m_FloorCollider = GameObject.Find("Floor").GetComponent<Collider>();
        m_Shadow = Instantiate<GameObject>(GameObject.Find("BallShadow"));
        m_Body = GetComponent<Rigidbody>();
        m_Body.GetComponent<Collider>().material.bounciness = 0.0f;
    }

    void OnDestroy()
    {
        Destroy(m_Shadow);
    }

    void Update()
    {
        if ( GameManager.CurrentGameState == GameManager.GameState.Menu )
        {
            return;
        }

        #region Detect ifLaunched
        if (RubberScript.MiniTimerStarted && !m_Done)
        {
            m_Body.isKinematic = false;

            m_Body.AddForce(-RubberScript.Force);
            // The spin comes from the force's x component: a force x of 20 gives a torque of 2
            // about z.
            m_Body.AddTorque(new Vector3(0, 0, RubberScript.Force.x * 0.1f));

            m_Body.GetComponent<Collider>().material.bounciness = 1f;

            m_Done = true;
        }

        RaycastHit hit;
        // A layer mask of 1 means the raycast hits only the Default layer.
        int layerMask = 1;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            if (hit.collider == m_FloorCollider)
            {
                m_Shadow.GetComponent<Renderer>().enabled = true;
                m_Shadow.transform.position = new Vector3(hit.point.x, m_Shadow.transform.position.y, m_Shadow.transform.position.z);
                // Shadow size is the ball's scale divided by its height above the hit: scale 1 at
                // a distance of 2 gives 0.5. Below 0.3, which for scale 1 means more than about
                // 3.3 units up, the shadow is hidden.
                m_Shadow.transform.localScale = new Vector3(transform.localScale.x / hit.distance, transform.localScale.x / hit.distance, transform.localScale.x);
                if (m_Shadow.transform.localScale.x < 0.3f)
                {
                    m_Shadow.GetComponent<Renderer>().enabled = false;
                }

                // Once the ball drops below -4.6, the shadow gets a fixed size of 2.
                if (transform.position.y < -4.6f)
                {
                    m_Shadow.transform.localScale = new Vector3(2f, 2f, 1f);
                }
            }
        }
        else
        {
            m_Shadow.GetComponent<Renderer>().enabled = false;
        }
        #endregion

        if(Spawn)
        {
            Rigidbody ball = TigerManager.Instance.Ball.GetComponent<Rigidbody>();
            // A spawned clone follows the main ball's drag plus 0.5, and copies its frozen state
            // during game over.
            m_Body.drag = ball.drag + 0.5f;
            if ( TransitionManager.Instance.CurrentState == TransitionManager.State.GameOver )
            {
                m_Body.isKinematic = ball.isKinematic;
                Debug.Log("wake up?");
            }
        }
		
        // m_Done is shared with the launch branch, so only whichever start comes first takes
        // effect.
        if (Spawn && !m_Done)
        {
            m_Body.GetComponent<Collider>().material.bounciness = RubberScript.Bounce;
            // x is mirrored, y is copied and z is set to zero.
            m_Body.velocity = new Vector3(-TigerManager.Instance.Ball.GetComponent<Rigidbody>().velocity.x, TigerManager.Instance.Ball.GetComponent<Rigidbody>().velocity.y, 0f);
            m_Done = true;
        }
    }
}
