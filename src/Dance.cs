/*
 * Animates an object to the audio values that Analysis publishes. It can scale the object each
 * frame by ScalingValue, swing its rotation around its start rotation, and step it back and forth
 * along MovementAxis. The speed of swings and steps grows with RotatingValue. Nothing moves while
 * StopDance is set, while the object is invisible, during a global pause, for menu items in the
 * main game, or for effect-only objects when no effect plays.
 */
using UnityEngine;

public class Dance : MonoBehaviour
{
    public float RotationSpeed = 1f;
    public float MovementSpeed = 0.5f;
    /// <summary>
    /// Caps the swing angle in degrees; the angle is 5π × RotatingValue, so a RotatingValue of 0.5
    /// gives about 7.85 and anything above about 0.64 is capped at 10.
    /// </summary>
    public int ArcLength = 10;
    public float StepLength = 0.2f;
    public Vector3 MovementAxis = new Vector3(0f, 0f, 1f);
    public Vector3 RotationAxis = new Vector3(0f, 1f, 0f);
    public Vector3 ScalingVector = new Vector3(1f, 1f, 1f);

    #region Enums
    private enum MoveDirection
    {
        Left,
        Straight,
        Right
    };
    private MoveDirection m_CurrentMove;
    private MoveDirection m_PreviousMove;

    private enum SwingDirection
    {
        Left,
        Straight,
        Right
    };
    private SwingDirection m_CurrentSwing;
    private SwingDirection m_PreviousSwing;
    #endregion

    private float m_RotationTimer;
    private float m_MovementTimer;
    private Vector3 m_StartRot;
    private Vector3 m_StartScale;
    private Quaternion m_PreviousRot;
    private Quaternion m_TargetRot;
    private Vector3 m_PreviousPos;
    private Vector3 m_TargetPos;
    private Renderer m_Renderer;

    public bool Scale = false;
    public bool Rotate = false;
    public bool Move = false;
    public bool MenuItem = false;
    public bool OnlySfx = false;

    /// <summary>
    /// Start sets this from whether Account.MusicOff returns 1, and CloseMusic sets it afterward.
    /// </summary>
    static private bool _musicOff = false;

    public static bool StopDance = false;

    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        m_CurrentSwing = SwingDirection.Left;
        m_CurrentMove = MoveDirection.Left;
        m_StartRot = GetComponent<Renderer>().transform.rotation.eulerAngles;
        m_StartScale = GetComponent<Renderer>().transform.localScale;
        m_PreviousRot.eulerAngles = m_StartRot;
        m_PreviousPos = transform.position;
        m_TargetPos = m_PreviousPos;
        float rot = Mathf.PI * 5f * Analysis.RotatingValue;
        rot = Mathf.Min(ArcLength, rot);
        // The first swing leg heads toward the negative side of RotationAxis.
        m_TargetRot = Quaternion.Euler(new Vector3(m_StartRot.x - rot * RotationAxis.x, m_StartRot.y - rot * RotationAxis.y, m_StartRot.z - rot * RotationAxis.z));
		_musicOff = Account.Instance.MusicOff() == 1;
    }

	public static void CloseMusic( bool close )
	{
		_musicOff = close;
	}

	void Update()
    {
        if (OnlySfx && !AudioManager.Instance.FxPlaying() )
        {
            return;
        }
        if (GameManager.CurrentGameState == GameManager.GameState.MainGame && MenuItem)
        {
            return;
        }
        if (GameManager.CurrentGameState == GameManager.GameState.GlobalPause)
        {
            return;
        }

        if ( !StopDance && m_Renderer.isVisible)
        {
            if (Scale)
            {
                // Scale always starts from m_StartScale, so outside scale changes are overwritten
                // unless UpdateScale captures them again.
                m_Renderer.transform.localScale = new Vector3(m_StartScale.x * Analysis.ScalingValue, m_StartScale.y * Analysis.ScalingValue, m_StartScale.z * Analysis.ScalingValue);
                m_Renderer.transform.localScale = Vector3.Scale(m_Renderer.transform.localScale, ScalingVector);
            }
            if (Rotate)
            {
                DoRotate();
            }
            if (Move)
            {
                DoMove();
            }
        }
        
    }

    public void UpdateScale()
    {
        m_StartScale = GetComponent<Renderer>().transform.localScale;
    }

    private void DoRotate()
    {
        float rot = Mathf.PI * 5f * Analysis.RotatingValue;
        rot = Mathf.Min(ArcLength, rot);

        if (m_RotationTimer < 1f)
        {
            // The timer advances in proportion to RotatingValue: at 0 the swing stalls, and at 0.2
            // with RotationSpeed 1 a leg takes 5 seconds.
            m_RotationTimer = Mathf.Min(1f, m_RotationTimer + Analysis.RotatingValue * Time.deltaTime * RotationSpeed);
            m_Renderer.transform.rotation = Quaternion.Slerp(m_PreviousRot, m_TargetRot, m_RotationTimer);
        }
        if (m_RotationTimer == 1f)
        {
            // The swing cycles Left, Straight, Right, Straight; Straight reads m_PreviousSwing to
            // choose the next side. Each case sets the target of the next leg: the start rotation
            // minus the angle, the start rotation itself, or the start rotation plus the angle.
            switch (m_CurrentSwing)
            {
                case SwingDirection.Left:
                    m_TargetRot = Quaternion.Euler(new Vector3(m_StartRot.x - rot * RotationAxis.x, m_StartRot.y - rot * RotationAxis.y, m_StartRot.z - rot * RotationAxis.z));
                    m_PreviousSwing = m_CurrentSwing;
                    m_CurrentSwing = SwingDirection.Straight;
                    break;
                case SwingDirection.Straight:
                    if (m_PreviousSwing == SwingDirection.Left)
                    {
                        m_PreviousSwing = m_CurrentSwing;
                        m_CurrentSwing = SwingDirection.Right;
                    }
                    else if (m_PreviousSwing == SwingDirection.Right)
                    {
                        m_PreviousSwing = m_CurrentSwing;
                        m_CurrentSwing = SwingDirection.Left;
                    }
                    m_TargetRot = Quaternion.Euler(m_StartRot);
                    break;
                case SwingDirection.Right:
                    m_TargetRot = Quaternion.Euler(new Vector3(m_StartRot.x + rot * RotationAxis.x, m_StartRot.y + rot * RotationAxis.y, m_StartRot.z + rot * RotationAxis.z));
                    m_PreviousSwing = m_CurrentSwing;
                    m_CurrentSwing = SwingDirection.Straight;
                    break;
            }
            // The next leg starts from the rotation actually reached, not from the old target.
            m_PreviousRot = GetComponent<Renderer>().transform.rotation;
            m_RotationTimer = 0f;
        }
    }

    private void DoMove()
    {
        if (m_MovementTimer < 1f)
        {
            // As with rotation, RotatingValue sets the pace, so a value of 0 freezes the step.
            m_MovementTimer = Mathf.Min(1f, m_MovementTimer + Analysis.RotatingValue * Time.deltaTime * MovementSpeed);
            transform.position = Vector3.Lerp(m_PreviousPos, m_TargetPos, m_MovementTimer);
        }
        if (m_MovementTimer == 1f)
        {
            m_PreviousPos = transform.position;
            switch (m_CurrentMove)
            {
                case MoveDirection.Left:
                    // With ScalingValue 1, StepLength 0.2 and axis z, the step is +0.2 in z. Right
                    // steps back with the current ScalingValue, so the two steps cancel only when
                    // that value is the same for both.
                    m_TargetPos = new Vector3(m_PreviousPos.x + MovementAxis.x * (Analysis.ScalingValue * StepLength), m_PreviousPos.y + MovementAxis.y * (Analysis.ScalingValue * StepLength), m_PreviousPos.z + MovementAxis.z * (Analysis.ScalingValue * StepLength));
                    m_PreviousMove = m_CurrentMove;
                    m_CurrentMove = MoveDirection.Straight;
                    break;
                // The target is left unchanged here, and m_PreviousPos already equals it, so the
                // Straight leg is a pause.
                case MoveDirection.Straight:
                    if (m_PreviousMove == MoveDirection.Left)
                    {
                        m_PreviousMove = m_CurrentMove;
                        m_CurrentMove = MoveDirection.Right;
                    }
                    else if (m_PreviousMove == MoveDirection.Right)
                    {
                        m_PreviousMove = m_CurrentMove;
                        m_CurrentMove = MoveDirection.Left;
                    }
                    break;
                case MoveDirection.Right:
                    m_TargetPos = new Vector3(m_PreviousPos.x - MovementAxis.x * (Analysis.ScalingValue * StepLength), m_PreviousPos.y - MovementAxis.y * (Analysis.ScalingValue * StepLength), m_PreviousPos.z - MovementAxis.z * (Analysis.ScalingValue * StepLength));
                    m_PreviousMove = m_CurrentMove;
                    m_CurrentMove = MoveDirection.Straight;
                    break;
            }
            m_MovementTimer = 0f;
        }
    }
}
