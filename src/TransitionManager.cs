using UnityEngine;

/// <summary>
/// Carries a run from level to level: loads the levels, opens the floor after a goal and lands
/// the next level, reloads a level for another try and ends a run. Plain singleton; GameManager
/// calls Init once and Update every frame, in every game state.
/// </summary>
public class TransitionManager
{
    private static TransitionManager s_Instance;

    /// <summary>
    /// The resting state (a level has landed, nothing is in transition) has one value under the
    /// names its readers use.
    /// </summary>
    public enum State
    {
        No = 0,
        Ingame = No,
        MainScreen = No,
        OpenFloor,
        GameOver
    }

    public struct WorldStruct
    {
        public Material Backprint;
        public Color Colour;
    }

    public State CurrentState = State.No;
    public WorldStruct[] Worlds;
    public bool LevelLanded;
    public bool FirstRun;
    // Set by Account.SetLivesAtStage when a stage is reached with more lives or bombs than its
    // best; nothing shows them yet.
    public bool NewBestLives;
    public bool NewBestBombs;

    /// <summary>
    /// Free-throw misses on one level before the tip icons show.
    /// </summary>
    const int TIP_RETRIES = 3;

    private GameObject[,] m_Levels;
    private GameObject m_CurrentLevel;
    private GameObject m_Floor;
    private Collider m_FloorCollider;
    private Vector3 m_FloorStartPos;
    private Vector3 m_FloorOpenPos;
    private Vector3 m_LevelDownPos;
    private Vector3 m_LevelUpPos;
    private Renderer m_BackPrint;
    private Material m_Background;
    private int m_ColourWorld;
    private float m_LerpTimer;
    private bool m_Paused;
    private bool m_ShowTips;

    public static TransitionManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new TransitionManager();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Must run before StageManager.Init, which reads the backprints from Worlds. LevelLanded is
    /// left alone: the level editor sets it before this runs.
    /// </summary>
    public void Init()
    {
        CurrentState = State.No;
        FirstRun = true;

        m_Floor = GameObject.Find("Floor");
        m_FloorCollider = m_Floor.GetComponent<Collider>();
        m_FloorStartPos = m_Floor.transform.position;
        // The floor slides 25 units aside to open; the levels leave and arrive 30 units below and
        // above the stage, out of the camera's view.
        m_FloorOpenPos = new Vector3(m_FloorStartPos.x + 25f, m_FloorStartPos.y, m_FloorStartPos.z);
        m_LevelDownPos = new Vector3(0f, -30f, 0f);
        m_LevelUpPos = new Vector3(0f, 30f, 0f);

        m_BackPrint = GameObject.Find("/CONSTANTS/BACKPRINT").GetComponent<Renderer>();
        m_Background = GameObject.Find("/CONSTANTS/BACKGROUND").GetComponent<Renderer>().material;

        SetupWorlds();
    }

    /// <summary>
    /// Twenty worlds, each with its backprint and colour. World 0 is the green of the high score
    /// headline, 1 the blue of rare balls and 8 the gold of epic balls.
    /// </summary>
    private void SetupWorlds()
    {
        Color[] colours = new Color[]
        {
            new Color(0.2734375f, 0.734375f, 0f), new Color(0f, 0.4f, 1f), new Color(1f, 0.4f, 0f), new Color(0.6f, 0f, 0.8f),
            new Color(0f, 0.7f, 0.7f), new Color(0.9f, 0.1f, 0.3f), new Color(0.5f, 0.8f, 0f), new Color(0.2f, 0.2f, 0.8f),
            new Color(1f, 0.75f, 0f), new Color(0.8f, 0.3f, 0.6f), new Color(0f, 0.6f, 0.3f), new Color(0.9f, 0.5f, 0.2f),
            new Color(0.4f, 0.6f, 1f), new Color(0.7f, 0.1f, 0.1f), new Color(0.3f, 0.8f, 0.5f), new Color(0.6f, 0.4f, 0.2f),
            new Color(1f, 0.3f, 0.7f), new Color(0.3f, 0.3f, 0.3f), new Color(0.1f, 0.5f, 0.6f), new Color(1f, 0.85f, 0.3f)
        };

        Worlds = new WorldStruct[20];
        for (int i = 0; i < Worlds.Length; i++)
        {
            Worlds[i].Backprint = Resources.Load("Materials/Backprints/World " + (i + 1)) as Material;
            Worlds[i].Colour = colours[i];
        }
    }

    /// <summary>
    /// Loads all 20 worlds of 5 levels, hidden; only the current level is shown. The folders
    /// count from 1, as the level editor's World and Level do (RubberScript.Reset, where 0 means
    /// unset).
    /// </summary>
    public void LoadLevels()
    {
        m_Levels = new GameObject[20, 5];
        for (int w = 0; w < 20; w++)
        {
            for (int l = 0; l < 5; l++)
            {
                m_Levels[w, l] = Object.Instantiate(Resources.Load("Levels/World " + (w + 1) + "/" + (l + 1) + "/Level") as GameObject);
                m_Levels[w, l].SetActive(false);
            }
        }
        GameManager.LevelsLoaded = true;
    }

    public void Update()
    {
        if (m_Paused)
        {
            return;
        }

        // Set by a free-throw reload; shown a frame later, after the HUD reset that follows the
        // reload has hidden the icons.
        if (m_ShowTips)
        {
            m_ShowTips = false;
            HUDManager.Instance.ShowTipIcons(true, !Account.Instance.ProUser && !Account.Instance.TipAdShown());
        }

        switch (CurrentState)
        {
            case State.OpenFloor:
                OpenFloor();
                break;
            case State.GameOver:
                GameOver();
                break;
        }
    }

    public bool Running()
    {
        return CurrentState != State.No;
    }

    public void Pause()
    {
        m_Paused = true;
    }

    public void Resume()
    {
        m_Paused = false;
    }

    /// <summary>
    /// The first level of a run, set up by StartAgain: shown at rest with the ball on its spot.
    /// It also ends a game over, and clears a pause that was left for a new run.
    /// </summary>
    public void Restart()
    {
        m_Paused = false;
        m_LerpTimer = 0f;
        ShowLevel(Vector3.zero);
        TigerManager.Instance.ReloadBall();
        LevelLanded = true;
        CurrentState = State.No;
    }

    /// <summary>
    /// The same level again, ball back on its spot, at once: callers use the new ball in the same
    /// frame. A free throw missed (the ball was thrown and the score is back to 0) counts as a
    /// retry, and from the third one on the tip icons show.
    /// </summary>
    public void Reload()
    {
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows && RubberScript.Launched && HUDManager.Instance.CurrentScore == 0)
        {
            TigerManager.Instance.FreeRetries++;
            m_ShowTips = TigerManager.Instance.FreeRetries >= TIP_RETRIES;
        }
        TigerManager.Instance.ReloadBall();
    }

    /// <summary>
    /// One timer, two phases at 2 per second. From 0 to 1 the floor slides open and the level
    /// sinks away with the ball. At 1, out of view, the next level is chosen and placed above.
    /// From 1 to 2 the floor closes and the new level comes down; at 2 it has landed.
    /// </summary>
    private void OpenFloor()
    {
        if (m_LerpTimer == 0)
        {
            LevelLanded = false;
            m_FloorCollider.enabled = false;
            TigerManager.Instance.ActivateShadow(false);
            TigerManager.Instance.WakeUpBall();
        }
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1, m_LerpTimer + Time.deltaTime * 2f);
            m_Floor.transform.position = Vector3.Lerp(m_FloorStartPos, m_FloorOpenPos, m_LerpTimer);
            m_CurrentLevel.transform.position = Vector3.Lerp(Vector3.zero, m_LevelDownPos, m_LerpTimer);
        }
        if (m_LerpTimer == 1)
        {
            // A challenge ends here, won or missed; a new one is drawn and the mode goes back to
            // HighScore.
            bool challengeOver = TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge;
            TigerManager.Instance.SetNextLevel();
            if (challengeOver)
            {
                TigerManager.Instance.GenerateRandomChallenge();
            }
            if (TigerManager.Instance.NewWorld)
            {
                ChangeColours(TigerManager.Instance.CurrentWorld);
                TigerManager.Instance.NewWorld = false;
            }
            // SetNextLevel leaves a random ball alone: each level gets a new random one.
            if (TigerManager.Instance.SelectedRandom)
            {
                TigerManager.Instance.DestroyBall();
                GoalScript.Goal = false;
            }
            TigerManager.Instance.FreeRetries = 0;
            ShowLevel(m_LevelUpPos);
            m_FloorCollider.enabled = true;
            m_LerpTimer = 1.01f;
        }
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2, m_LerpTimer + Time.deltaTime * 2f);
            m_Floor.transform.position = Vector3.Lerp(m_FloorOpenPos, m_FloorStartPos, m_LerpTimer - 1);
            m_CurrentLevel.transform.position = Vector3.Lerp(m_LevelUpPos, Vector3.zero, m_LerpTimer - 1);
        }
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0f;
            // In the worlds where SetNextLevel does not reload the ball, it still lies where it
            // fell; it goes on its spot once the level stands.
            if (RubberScript.Launched)
            {
                TigerManager.Instance.ReloadBall();
            }
            // A new stage's shortfall against its best lives and bombs, left in the HUD by
            // Account.SetLivesAtStage, is handed out now. AddLives chains into the bombs.
            if (TigerManager.Instance.NewStage)
            {
                TigerManager.Instance.NewStage = false;
                if (HUDManager.Instance.ExtraLives > 0)
                {
                    HUDManager.Instance.AddLives();
                }
                else if (HUDManager.Instance.ExtraBombs > 0)
                {
                    HUDManager.Instance.AddBombs();
                }
            }
            LevelLanded = true;
            CurrentState = State.No;
        }
    }

    /// <summary>
    /// Ends the run once: the HUD slides away and hands over to the menu. The state stays GameOver
    /// until the next run's Restart.
    /// </summary>
    private void GameOver()
    {
        if (!TigerManager.Instance.GameOver)
        {
            TigerManager.Instance.GameOver = true;
            HUDManager.Instance.SetState(HUDManager.State.RemoveHud);
        }
    }

    private void ShowLevel(Vector3 position)
    {
        if (m_CurrentLevel != null)
        {
            m_CurrentLevel.SetActive(false);
        }
        m_CurrentLevel = m_Levels[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel];
        m_CurrentLevel.transform.position = position;
        m_CurrentLevel.SetActive(true);
    }

    public void ShowBackPrint(bool show)
    {
        m_BackPrint.enabled = show;
    }

    /// <summary>
    /// Puts the world's colour on the background and its backprint behind the stage. GetColor()
    /// then answers this world's colour.
    /// </summary>
    public void ChangeColours(int world)
    {
        m_ColourWorld = world;
        m_Background.color = Worlds[world].Colour;
        m_BackPrint.material = Worlds[world].Backprint;
    }

    public Color GetColor()
    {
        return Worlds[m_ColourWorld].Colour;
    }

    public Color GetColor(int world)
    {
        return Worlds[world].Colour;
    }
}
