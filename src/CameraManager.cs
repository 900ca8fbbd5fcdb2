/*
 * Fits the main camera to the screen's aspect ratio and animates it through fades, a loading
 * display and moves that follow the ball, one step per Update call. Init builds a table of ratios,
 * finds the fade overlay and the loading object, and then runs CheckRatio. CheckRatio interpolates
 * field of view, height and pitch from the table and recomputes the menu, start and target poses.
 * Update refits when the pixel size changes, picks MoveUp or MoveDown from the ball's height
 * during play, and runs the handler for the current State. The handlers share the three timers and
 * m_Rotation, and each resets its timer and returns to Idle when done.
 */
using System;
using UnityEngine;

public class CameraManager 
{
    /// <summary>
    /// Created lazily by Instance and owned by no Unity object, so its Update runs only when
    /// GameManager calls it.
    /// </summary>
    private static CameraManager s_Instance;
    /// <summary>
    /// MoveUp progress: from 0 to 1 the camera tilts and pulls back, and from 1 to 2 it rises; 0
    /// means no move has started.
    /// </summary>
    private float m_LerpUpTimer;
    /// <summary>
    /// MoveDown progress from 0 to 1; it is reset to 0 whenever a new MoveUp begins.
    /// </summary>
    private float m_LerpDownTimer;
    /// <summary>
    /// Fade progress shared by the transition states: 0 to 1 darkens the overlay, the step at
    /// exactly 1 swaps content while the screen is black, and above 1 up to 2 it brightens again.
    /// </summary>
    private float m_TransitionTimer;

    /// <summary>
    /// One row of the ratio table; CheckRatio reads View.x as field of view, View.y as camera
    /// height and View.z as pitch in degrees.
    /// </summary>
    public struct CameraStruct
    {
        public float MinRatio;
        public Vector3 View;
    }

    /// <summary>
    /// Camera mode run by Update; Idle has no case there and leaves the camera where it is.
    /// </summary>
    public enum State
    {
        Idle,
        GoToMenu,
        GoToGame,
        MoveUp,
        MoveDown,
        GoToCheckpoints,
        GoToShop,
        ShowLoading
    }

    private Vector3 m_CameraStartRotation;
    private Vector3 m_CameraTargetRotation;
    private Vector3 m_CameraStartPosition;
    private Vector3 m_CameraTargetPosition;
    /// <summary>
    /// Pose for the menu, shop and checkpoints: fixed x and z with the fitted height.
    /// </summary>
    private Vector3 m_CameraMenuPosition;
    /// <summary>
    /// Pose where MoveUp last left the camera, so that MoveDown starts from there rather than
    /// jumping.
    /// </summary>
    private Vector3 m_SavedPosition;
    private Vector3 m_SavedRotation;
    /// <summary>
    /// This initializer reads Camera.main when Instance constructs the object, so a main camera
    /// must exist by then; every Euler-to-rotation step reuses this value.
    /// </summary>
    private Quaternion m_Rotation = Camera.main.transform.rotation;
    private State m_CurrentState = State.Idle;
    private float m_Fov;
    /// <summary>
    /// Material of the full-screen fade overlay; its color alpha is the fade level.
    /// </summary>
    public Material CameraTexture;
    private GameObject m_LoadingBar;
    /// <summary>
    /// Fade rate per second; at 5.5 each half of a fade takes about 0.18 s.
    /// </summary>
    private float m_BlinkSpeed;
    private int m_CurrentWidth;
    private int m_CurrentHeight;

    private CameraStruct[] m_Camera;
    /// <summary>
    /// Width over height of the main camera, set on each fit.
    /// </summary>
    public static float AspectRatio;
    public static float RatioPercent;
    /// <summary>
    /// Lower index of the table pair the ratio fell in; left unchanged when the ratio is below the
    /// table.
    /// </summary>
    public static int RatioIndex;

    /// <summary>
    /// Ball height above which the camera follows upward, half a unit above the HudMain button.
    /// </summary>
    private float m_UpperPoint;
    /// <summary>
    /// True while a ball-follow move is running; cleared when MoveDown ends or when SetState is
    /// called.
    /// </summary>
    public static bool IsMoving;
    public static bool IsBlack;

    public static CameraManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new CameraManager();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Objects named CameraSprite and Rotator must exist in the scene; the loading object stays
    /// hidden until a transition shows it.
    /// </summary>
    public void Init()
    {
        // The table must exist before CheckRatio reads it below.
        SetupCameras();
        m_BlinkSpeed = 5.5f;
        CameraTexture = GameObject.Find("CameraSprite").GetComponent<Renderer>().material;
        m_LoadingBar = GameObject.Find("Rotator");
        m_LoadingBar.SetActive(false);
        m_CameraTargetRotation = new Vector3(0, 0, 0);
        m_CurrentWidth = Camera.main.pixelWidth;
        m_CurrentHeight = Camera.main.pixelHeight;
        CheckRatio();
        GameManager.CameraDone = true;
        Splash.Hide();
    }

    /// <summary>
    /// MinRatio rises from 0.9 to 2.1 across the seven rows, and CheckRatio depends on that order
    /// when it treats each consecutive pair as a range.
    /// </summary>
    private void SetupCameras()
    {
        m_Camera = new CameraStruct[7];
        m_Camera[0].MinRatio = 0.9f;
        m_Camera[1].MinRatio = 1.25f;
        m_Camera[2].MinRatio = 1.43f;
        m_Camera[3].MinRatio = 1.6f;
        m_Camera[4].MinRatio = 1.666f;
        m_Camera[5].MinRatio = 1.77777f;
        m_Camera[6].MinRatio = 2.1f;

        m_Camera[0].View = new Vector3(28, 6.5f, 5);
        m_Camera[1].View = new Vector3(22, 4.5f, 5);
        m_Camera[2].View = new Vector3(20, 7, 10);
        m_Camera[3].View = new Vector3(18, 6.5f, 10);
        m_Camera[4].View = new Vector3(17.5f, 6.2f, 10);
        m_Camera[5].View = new Vector3(16.5f, 6, 10);
        m_Camera[6].View = new Vector3(17, 6, 10);
    }

    private void CheckRatio()
    {
        m_CurrentWidth = Camera.main.pixelWidth;
        m_CurrentHeight = Camera.main.pixelHeight;
        AspectRatio = (float) m_CurrentWidth / m_CurrentHeight;
        // Below 0.9 the game enters GlobalPause with the camera parked at the menu spot and the
        // menu hidden, returning before the table, field of view or pitch are touched.
        if (AspectRatio < m_Camera[0].MinRatio)
        {
            if (GameManager.CurrentGameState == GameManager.GameState.MainGame)
            {
                TigerManager.Instance.Paused = true;
            }
            GameManager.CurrentGameState = GameManager.GameState.GlobalPause;
            m_CameraMenuPosition = new Vector3(-21, 6.5f, -41);
            Camera.main.transform.position = m_CameraMenuPosition;
            if (GameManager.MenuDone)
            {
                MenuManager.Instance.ActivateMenu(false);
            }
            return;
        }
        // Widening out of that pause leads to the menu, not back into play.
        if (GameManager.CurrentGameState == GameManager.GameState.GlobalPause)
        {
            Debug.Log("switched to menu");
            GameManager.CurrentGameState = GameManager.GameState.Menu;
            MenuManager.Instance.ActivateMenu(true);
        }
        // A ratio exactly on an entry's MinRatio matches the earlier pair first, as its upper end.
        // There nextDiff is 0, so the upper entry's view is used unchanged. A ratio above 2.1 is
        // fitted as 2.1, the last entry.
        float ratio = Mathf.Min(AspectRatio, m_Camera[m_Camera.Length - 1].MinRatio);
        // Each consecutive pair forms a range, and any ratio from 0.9 to 2.1 falls in one, so for
        // those ratios the loop always sets the outputs.
        for (var i = 0; i < m_Camera.Length - 1; i++)
        {
            if (ratio >= m_Camera[i].MinRatio && ratio <= m_Camera[i + 1].MinRatio)
            {
                RatioIndex = i;
                // Each diff is the distance to that entry divided by the mean of the two values.
                // For 1.5 in the pair 1.43 to 1.6, diff is 0.07/1.465 ≈ 0.048 and nextDiff is
                // 0.1/1.55 ≈ 0.065.
                float diff = Mathf.Abs(ratio - m_Camera[i].MinRatio) / ((ratio + m_Camera[i].MinRatio) / 2);
                float nextDiff = Mathf.Abs(ratio - m_Camera[i + 1].MinRatio) / ((ratio + m_Camera[i + 1].MinRatio) / 2);
                // The nearer entry sets the weight: 1 - nextDiff near the upper entry, diff near
                // the lower one. For 1.5 the else branch uses 0.048, giving a field of view of
                // about 19.9, a height of about 6.98 and a pitch of 10.
                if (nextDiff < diff)
                {
                    // For example, 1.77 in the pair 1.666 to 1.77777 gives nextDiff ≈ 0.0078/1.774
                    // ≈ 0.0044, so the weight is about 0.996 and the view is almost that of the
                    // upper entry.
                    var lerpSpot = Vector3.Lerp(m_Camera[i].View, m_Camera[i + 1].View, 1 - nextDiff);
                    RatioPercent = 1 - nextDiff;
                    m_CameraMenuPosition = new Vector3(-21, lerpSpot.y, -41);
                    m_Fov = lerpSpot.x;
                    m_CameraStartRotation = new Vector3(lerpSpot.z, 0, 0);
                }
                else
                {
                    var lerpSpot = Vector3.Lerp(m_Camera[i].View, m_Camera[i + 1].View, diff);
                    RatioPercent = diff;
                    m_CameraMenuPosition = new Vector3(-21, lerpSpot.y, -41);
                    m_Fov = lerpSpot.x;
                    m_CameraStartRotation = new Vector3(lerpSpot.z, 0, 0);
                }
                break;
            }
        }
        // The play pose shares the fitted height and depth with the menu pose but sits at x 0.5;
        // the MoveUp target keeps that x and y and pulls back to z -78.
        m_CameraStartPosition = new Vector3(0.5f, m_CameraMenuPosition.y, m_CameraMenuPosition.z);

        Camera.main.fieldOfView = m_Fov;
        m_Rotation.eulerAngles = m_CameraStartRotation;
        Camera.main.transform.rotation = m_Rotation;
        m_CameraTargetPosition = new Vector3(m_CameraStartPosition.x, m_CameraStartPosition.y, -78);

        // GameManager.ButtonPosition must already exist, so GameManager creates it before calling
        // Init.
        m_UpperPoint = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain).y + 0.5f;
        if (GameManager.CurrentGameState == GameManager.GameState.MainGame)
        {
            Camera.main.transform.position = m_CameraStartPosition;
            Debug.Log("camera start position");
        }
        else
        {
            Camera.main.transform.position = m_CameraMenuPosition;
        }

        // Menu and HUD layouts are refitted only after their Init has run, as the Done flags show.
        if (GameManager.MenuDone)
        {
            MenuManager.Instance.SetMenuPositions();
        }

        if (GameManager.HudDone)
        {
            HUDManager.Instance.SetHudPositions();
        }
    }

    public void Update()
    {
        // A rotated device or resized window is fitted again, in every state.
        if (Camera.main.pixelWidth != m_CurrentWidth || Camera.main.pixelHeight != m_CurrentHeight)
        {
            CheckRatio();
        }

        // A ball above the line starts or continues MoveUp unless play is paused, and falling back
        // while in MoveUp switches to MoveDown. MoveDown is reached only this way, and a running
        // transition is replaced if the ball is above the line while play is unpaused.
        if (GameManager.CurrentGameState == GameManager.GameState.MainGame && TigerManager.Instance.Ball != null)
        {
            if (TigerManager.Instance.Ball.transform.position.y > m_UpperPoint && !TigerManager.Instance.Paused)
                m_CurrentState = State.MoveUp;

            if (TigerManager.Instance.Ball.transform.position.y <= m_UpperPoint && m_CurrentState == State.MoveUp)
                m_CurrentState = State.MoveDown;
        }

        switch (m_CurrentState)
        {
            case State.GoToMenu:
                GoToMenu();
                break;
            case State.GoToGame:
                GoToGame();
                break;
            case State.MoveUp:
                MoveUp();
                break;
            case State.MoveDown:
                MoveDown();
                break;
            case State.GoToCheckpoints:
                GoToCheckpoints();
                break;
            case State.GoToShop:
                GoToShop();
                break;
            case State.ShowLoading:
                ShowLoadingBar();
                break;
        }
    }

    /// <summary>
    /// Both phases advance by Time.deltaTime × min(3.5, RubberScript.VelocityY × 0.12); at a
    /// VelocityY of 20 that is 2.4 per second, about 0.42 s per phase. Phase one blends pitch and
    /// position from start to target and saves them, and phase two only raises the camera to 10
    /// units above the start height at z -88.
    /// </summary>
    private void MoveUp()
    {
        // The first frame of a move raises the flag and resets MoveDown, so a later descent starts
        // over.
        if (m_LerpUpTimer == 0)
        {
            IsMoving = true;
            m_LerpDownTimer = 0;
        }
        if (m_LerpUpTimer < 1)
        {
            m_LerpUpTimer = Mathf.Min(1, m_LerpUpTimer + Time.deltaTime * Mathf.Min(3.5f, RubberScript.VelocityY * 0.12f));
            m_Rotation.eulerAngles = Vector3.Lerp(m_CameraStartRotation, m_CameraTargetRotation, m_LerpUpTimer);
            Camera.main.transform.position = Vector3.Lerp(m_CameraStartPosition, m_CameraTargetPosition, m_LerpUpTimer); //Camera moves towards target
            Camera.main.transform.rotation = m_Rotation;
            m_SavedPosition = Camera.main.transform.position;
            m_SavedRotation = m_Rotation.eulerAngles;
        }
        // Mathf.Min pins the timer to exactly 1, so this test catches the end of phase one, and
        // the bump to 1.01 carries it into phase two.
        if (m_LerpUpTimer == 1)
            m_LerpUpTimer = 1.01f;
        if (m_LerpUpTimer > 1)
        {
           
            m_LerpUpTimer = Mathf.Min(2, m_LerpUpTimer + Time.deltaTime * Mathf.Min(3.5f, RubberScript.VelocityY * 0.12f));
            Camera.main.transform.position = Vector3.Lerp(m_CameraTargetPosition, new Vector3(m_CameraTargetPosition.x, m_CameraStartPosition.y + 10, -88), m_LerpUpTimer - 1); //From target position to top
            m_SavedPosition = Camera.main.transform.position;
        }
    }

    /// <summary>
    /// Blends from the saved pose back to the start pose at Time.deltaTime × max(2, ball height)
    /// per second, so it takes at most 0.5 s and is faster the higher the ball; a ball at y 4 gives
    /// 4 per second, or 0.25 s.
    /// </summary>
    private void MoveDown ()
    {

        if (m_LerpDownTimer == 0)
        {
            // Clearing the MoveUp timer makes a new rise start again from the start pose and set
            // IsMoving.
            m_LerpUpTimer = 0;
        }
        if (m_LerpDownTimer < 1)
        {
            m_LerpDownTimer = Mathf.Min(1, m_LerpDownTimer + Time.deltaTime * Mathf.Max(2, TigerManager.Instance.Ball.transform.position.y));
            m_Rotation.eulerAngles = Vector3.Lerp(m_SavedRotation, m_CameraStartRotation, m_LerpDownTimer);
            Camera.main.transform.position = Vector3.Lerp(m_SavedPosition, m_CameraStartPosition, m_LerpDownTimer);
            Camera.main.transform.rotation = m_Rotation;
        }
        if (m_LerpDownTimer == 1)
        {
            IsMoving = false;
            m_LerpDownTimer = 0;
            m_LerpUpTimer = 0;
            m_CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Zeroing the fade timer makes the new transition begin from a clear overlay; the MoveUp and
    /// MoveDown timers are reset only when a transition finishes.
    /// </summary>
    public void SetState(State setState)
    {
        IsMoving = false;
        m_TransitionTimer = 0;
        m_CurrentState = setState;
    }

    /// <summary>
    /// Puts the camera on the menu pose at once, with no fade and no timer reset.
    /// </summary>
    public void QuickSwitch()
    {
        Camera.main.transform.position = m_CameraMenuPosition;
        m_Rotation.eulerAngles = m_CameraStartRotation;
        Camera.main.transform.rotation = m_Rotation;
        m_CurrentState = State.Idle;
    }

    /// <summary>
    /// The three steps darken at m_BlinkSpeed, swap content and pose at exactly 1 while the screen
    /// is black, jump to 1.1 so that brightening starts a tenth of the way in, brighten until 2,
    /// then go Idle. Here the game state becomes Menu only once the fade ends.
    /// </summary>
    private void GoToMenu()
    {
        if (m_TransitionTimer < 1)
        {
            m_TransitionTimer = Mathf.Min(1, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_TransitionTimer);
        }
        if (m_TransitionTimer == 1)
        {
            MenuManager.Instance.ActivateMenu(true);
            Camera.main.transform.position = m_CameraMenuPosition;
            m_Rotation.eulerAngles = m_CameraStartRotation;
            Camera.main.transform.rotation = m_Rotation;
            m_TransitionTimer = 1.1f;
        }
        if (m_TransitionTimer > 1)
        {
            m_TransitionTimer = Mathf.Min(2, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_TransitionTimer - 1);
        }
        if (m_TransitionTimer == 2)
        {
            GameManager.CurrentGameState = GameManager.GameState.Menu;
            m_TransitionTimer = 0;
            m_LerpUpTimer = 0;
            m_LerpDownTimer = 0;
            m_CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Same fade as GoToMenu, but the swap shows the checkpoints and the game state is left as it
    /// is.
    /// </summary>
    private void GoToCheckpoints()
    {
        if (m_TransitionTimer < 1)
        {
            m_TransitionTimer = Mathf.Min(1, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_TransitionTimer);
        }
        if (m_TransitionTimer == 1)
        {
            StageManager.Instance.ActivateCheckpoints(true);
            Camera.main.transform.position = m_CameraMenuPosition;
            m_Rotation.eulerAngles = m_CameraStartRotation;
            Camera.main.transform.rotation = m_Rotation;
            m_TransitionTimer = 1.1f;
        }
        if (m_TransitionTimer > 1)
        {
            m_TransitionTimer = Mathf.Min(2, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_TransitionTimer - 1);
        }
        if (m_TransitionTimer == 2)
        {
            m_TransitionTimer = 0;
            m_LerpUpTimer = 0;
            m_LerpDownTimer = 0;
            m_CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Same fade, but it opens the shop and sets the game state to Menu at the black midpoint
    /// rather than at the end.
    /// </summary>
    private void GoToShop()
    {
        if (m_TransitionTimer < 1)
        {
            m_TransitionTimer = Mathf.Min(1, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_TransitionTimer);
        }
        if (m_TransitionTimer == 1)
        {
            ShopManager.Instance.ActivateShop(true);
            Camera.main.transform.position = m_CameraMenuPosition;
            m_Rotation.eulerAngles = m_CameraStartRotation;
            Camera.main.transform.rotation = m_Rotation;
            m_TransitionTimer = 1.1f;
            Debug.Log("switched to menu");
            GameManager.CurrentGameState = GameManager.GameState.Menu;
        }
        if (m_TransitionTimer > 1)
        {
            m_TransitionTimer = Mathf.Min(2, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_TransitionTimer - 1);
        }
        if (m_TransitionTimer == 2)
        {
            m_TransitionTimer = 0;
            m_LerpUpTimer = 0;
            m_LerpDownTimer = 0;
            m_CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Shows the loading object for two seconds of frames at 0.5 per second, with no fade, then
    /// hides it and returns to Idle.
    /// </summary>
    private void ShowLoadingBar()
    {
        if (m_TransitionTimer == 0)
        {
            m_LoadingBar.SetActive(true);
        }
        if (m_TransitionTimer < 1)
        {
            m_TransitionTimer = Mathf.Min(1, m_TransitionTimer + Time.deltaTime * 0.5f);
        }
        if (m_TransitionTimer == 1)
        {
            m_LoadingBar.SetActive(false);
            m_CurrentState = State.Idle;
            m_TransitionTimer = 0;
        }
    }

    /// <summary>
    /// The loading object appears on the first frame only when the levels are not yet loaded, and
    /// it is hidden at the black midpoint.
    /// </summary>
    private void GoToGame()
    {
        if (m_TransitionTimer == 0 && !GameManager.LevelsLoaded)
        {
            m_LoadingBar.SetActive(true);
        }
        if (m_TransitionTimer < 1)
        {
            m_TransitionTimer = Mathf.Min(1, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_TransitionTimer);
        }
        if (m_TransitionTimer == 1)
        {
            MenuManager.Instance.ActivateMenu(false);
            StageManager.Instance.ActivateCheckpoints(false);
            ShopManager.Instance.ActivateShop(false);
            // Holds the overlay fully black while the setup calls below run in this frame.
            CameraTexture.color = Color.black;
            Camera.main.transform.position = m_CameraStartPosition;
            // Runs only the tiger, HUD and level setups that have not yet run, so later entries
            // into play skip them.
            if (!GameManager.TigerDone)
            {
                TigerManager.Instance.Init();
            }

            if (!GameManager.HudDone)
            {
                HUDManager.Instance.Init();
            }
            if (!GameManager.LevelsLoaded)
            {
                TransitionManager.Instance.LoadLevels();
            }
            // 1.01 rather than 1.1 makes the brightening start almost from full black.
            m_TransitionTimer = 1.01f;
            if (!TigerManager.Instance.Paused)
            {
                TigerManager.Instance.StartAgain();
            }
            m_LoadingBar.SetActive(false);
        }
        if (m_TransitionTimer > 1)
        {
            m_TransitionTimer = Mathf.Min(2, m_TransitionTimer + Time.deltaTime * m_BlinkSpeed);
            CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_TransitionTimer - 1);
        }
        if (m_TransitionTimer == 2)
        {
            m_LerpUpTimer = 0;
            m_LerpDownTimer = 0;
            m_TransitionTimer = 0;
            m_CurrentState = State.Idle;
            // A paused game resumes only after the fade ends; otherwise the first run clears
            // FirstRun and reloads once.
            if (TigerManager.Instance.Paused)
            {
                TigerManager.Instance.ResumeGame();
            }
            else if(TransitionManager.Instance.FirstRun)
            {
                TransitionManager.Instance.FirstRun = false;
                TransitionManager.Instance.Reload();
            }
        }
    }

    /// <summary>
    /// Makes the overlay opaque at once and raises IsBlack, without touching the fade timer or the
    /// camera state.
    /// </summary>
    public void SetBlackScreen()
    {
        CameraTexture.color = Color.black;
        IsBlack = true;
    }
}
