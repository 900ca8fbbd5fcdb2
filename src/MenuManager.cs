/*
 * Runs the game's front-end menu as a lazily created singleton. Init finds every scene object by
 * absolute path, restores saved preferences and tutorial flags, and lays out the screen. After
 * that, Update is expected to run once per frame and dispatches on CurrentAction. While Idle it
 * polls input through raycasts matched against collider names; a clicked button sets CurrentAction
 * to a transition that runs over several frames on the shared m_LerpTimer and returns to Idle once
 * the timer is reset to 0. ActivateMenu(true) is the central refresh: it commits the last run's
 * stats, then rebuilds the checkpoint sign, lock button, keys and shuffle state for the current
 * mode.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The class is not a MonoBehaviour, so Update and Init are ordinary methods. Some other object has
/// to call Init once and then Update on every frame.
/// </summary>
public class MenuManager	
{	
	/// <summary>
	/// These are the values of CurrentAction. Idle means input is polled; every other value names a
	/// multi-frame animation that Update steps each frame until the method sets Idle again.
	/// </summary>
	public enum MenuAction
	{	
		Idle,
		GoToShop,
		ReturnFromShop,
		GoToStats,
		ReturnFromStats,
		GoToCheckpoints,
		ReturnFromCheckpoints,
		GoToLevelSelect,
		ReturnFromLevelSelect,
		SwitchCheckpoint,
		BringMenu,
		ModeSwitch,
		GoToRank,
		ReturnFromRank,
		GoToBalls,
		ReturnFromBalls,
		GoToMiniGame,
		ReturnFromMiniGame,
		GoToProScreen,
		ReturnFromProScreen
		
	}
	
	/// <summary>
	/// Records which screen has input focus. While Idle, Update uses it to choose between main-menu
	/// input (CheckMouse), options-panel input, and back-button handling, which covers every other
	/// screen.
	/// </summary>
	public enum OpenMenu
	{
		Main,
		Shop,
		CoinShop,
		Stats,
		Credits,
		Sfx,
		Checkpoints,
		Options,
		Rank,
		Balls,
		BallFactory,
		MiniGame,
		ProScreen
	}
	
	/// <summary>
	/// CheckLocks sets this from Account.Instance.ProUser. ProVersion removes all key costs; Locked
	/// makes any checkpoint above 0, and Survival, cost a key.
	/// </summary>
	public enum LockType
	{
		ProVersion,
		Locked
	}
	
	/// <summary>
	/// Created on the first read of Instance; nothing here assigns it again.
	/// </summary>
	private static MenuManager s_Instance;
	public struct Level
	{
		public tk2dTextMesh Score;
		public Renderer[] Stars;
	}
	
	/// <summary>
	/// One progress value is shared by every transition, so only one animation can run at a time.
	/// Whole-number spans mark phases (0 to 1, 1 to 2, and so on). Methods nudge it to values such
	/// as 1.01 or 1.1 so that the block guarded by an exact == check runs only once.
	/// </summary>
	private float m_LerpTimer;
	/// <summary>
	/// Rate used by all fade transitions. At 7 per second each half of a fade takes about 0.14 s.
	/// </summary>
	private float m_BlinkSpeed;
	
	//SHUFFLE ELEMENTS
	private Quaternion m_ShuffleRotation;
	private GameObject m_Shuffle;
	private GameObject m_ExtraShuffle;
	
	private GameObject m_Credits;
	private GameObject m_Options;
	private GameObject m_MusicOn;
	private GameObject m_MusicOff;
	private GameObject m_SfxOn;
	private GameObject m_SfxOff;
	private GameObject m_MenuBalls;
	private GameObject m_ReviewButton;
	
	private GameObject m_SfxCredits;
	
	private GameObject m_ArrowNext;
	private GameObject m_ArrowPrevious;
	private GameObject m_Sign;
	/// <summary>
	/// A copy of m_Sign made in Init. SwitchCheckpoint uses it so the old and new checkpoint labels
	/// can slide at the same time.
	/// </summary>
	private GameObject m_SignClone;
	private GameObject m_SkipTrack;
	
	//LEADERBOARD GAMEOBJECT
	private GameObject m_LeaderboardMenu;
	
	private GameObject m_OptionsButton;
	private GameObject m_BackButton;

	//FREE THROW ELEMENTS
	private GameObject m_FreeStars;
	
	//SURVIVAL ELEMENTS
	private GameObject m_Stats;
	
	private GameObject m_ProScreen;
	private GameObject m_MainAlert;	
	private GameObject m_GearUpAlert;
	private GameObject m_LivesAlert;
	
	private GameObject m_Menu;
	private GameObject m_MainSign;	
	private GameObject m_ShuffleButtons;
	private GameObject m_OptionsMain;
	private GameObject m_MainHeadline;
	private GameObject m_ModesButton;
	private GameObject m_ShopButton;
	
	private GameObject m_Main;
	private GameObject m_SubMenu;
	private GameObject m_PlayButton;
	private GameObject m_RestartButton;
	public ParticleSystem HighscoreParticles;
	/// <summary>
	/// Set in SetMenuPositions. Position 2 sits 2 units to the right of position 1 and is used
	/// while the restart button is visible beside the play button.
	/// </summary>
	Vector3 m_PlayPosition1;
	Vector3 m_PlayPosition2;
	
	/// <summary>
	/// m_SignPos is the sign's rest position, captured in SetMenuPositions. The previous and next
	/// positions are 3 units left and right of it; SwitchCheckpoint slides between them.
	/// </summary>
	private Vector3 m_SignPos;
	private Vector3 m_PrevPos;
	private Vector3 m_NextPos;

	private tk2dTextMesh m_StatsText;
	private tk2dTextMesh m_TimeText;
	private tk2dTextMesh m_Headline;
	private tk2dTextMesh m_NewBest;
	private tk2dTextMesh m_NumStars; 
	private tk2dTextMesh m_NumThunders;
	
	/// <summary>
	/// Index into StageManager.Instance.Stage. The arrow handlers keep it between 0 and 10, and
	/// several paths force it back to 0.
	/// </summary>
	public int SelectedCheckpoint;
	public int CheckpointPosition;
	
	/// <summary>
	/// Filled in Init with the empty, half and full star materials, at indices 0, 1 and 2.
	/// </summary>
	public Material[] StarsMaterials;
	
	/// <summary>
	/// Shuffle state for the main menu. Wherever it is loaded from the saved preference,
	/// ExtraShuffled implies Shuffled; Survival forces both on.
	/// </summary>
	public bool Shuffled;
	public bool ExtraShuffled;
	
	ParticleSystem[] m_ExtraParticles;
	
	
	//MENUACTION
	public MenuAction CurrentAction = MenuAction.Idle;
	
	/// <summary>
	/// Speed of the checkpoint slide. CheckIfArrow adds 0.75 for each arrow step, and Update resets
	/// it to 3.5 on mouse release. An arrow held down therefore steps faster and faster until the
	/// button is released.
	/// </summary>
	float m_SwitchSpeed;
	
	/// <summary>
	/// When true, the play button resumes the paused run (Resume) instead of starting a new one
	/// (Restart).
	/// </summary>
	private bool m_ResumeVisible;
	/// <summary>
	/// Set by a shuffle toggle and cleared by the next Restart, which then keeps the stage order
	/// the toggle produced instead of shuffling again.
	/// </summary>
	private bool m_ClickedShuffle;
	
	/// <summary>
	/// Number of stages whose FinishScore the highscore has reached. It limits how far the next
	/// arrow is shown. ActivateMenu and SwitchCheckpoint reset it before recounting; Init counts up
	/// from the field's default of 0.
	/// </summary>
	public int CheckpointsAvailable;
	
	Renderer m_Shufflesymbol;
	tk2dTextMesh m_ShuffleText;
	
	tk2dTextMesh m_DudePosition;
	Renderer[] m_Extrajelly;
	tk2dTextMesh m_ExtraText;
	
	public tk2dTextMesh StageLives;
	public tk2dTextMesh StageBombs;
	
	public tk2dTextMesh BonusLivesText;
	public tk2dTextMesh BonusBombsText;
	
	GameObject m_MenuLb;
	
	/// <summary>
	/// Starts at -1 so that the first checkpoint switch counts as a forward move.
	/// </summary>
	int m_PreviousCheckpoint = -1;
	
	public OpenMenu CurrentMenu;
	
	public LockType Lock;
	/// <summary>
	/// Request flag for the unlock-button pulse. Restart sets it; ScaleLockButton clears it when
	/// the pulse ends.
	/// </summary>
	bool m_ScaleProButton;
	float m_ScaleLockTimer;
	
	public bool StageMapSeen;
	bool m_StageArrowSeen;
	bool m_ModeSwitched;
	bool m_StatsSeen;
	bool m_ShuffleSeen;
	bool m_ExtraSeen;
	bool m_BallsSeen;
	
	GameObject m_ModeAlert;
	GameObject m_UnlockButton;
	GameObject m_NewModeAlert;
	public GameObject RestoreButton;
	public GameObject LeaderboardIcon;
	
	public GameObject MainBall;
	
	public GameObject BuyPro;
	public GameObject InfiniteKeys;
	
	
	/// <summary>
	/// Text that SwitchMode types into the headline. The initializer reads Account.Instance when
	/// this singleton is first constructed, and each SetXMode method replaces it before SwitchMode
	/// reads its length.
	/// </summary>
	string m_ModeText = "Best : " + Account.Instance.Highscore;
	GameObject m_BonusLives;
	GameObject m_BonusBombs;
	tk2dTextMesh m_NextLives;
	tk2dTextMesh m_NextBombs;
	tk2dTextMesh m_DisableProText;
	tk2dTextMesh m_RestartKeys;
	bool m_ReviewVisible;
	
	/// <summary>
	/// Becomes true once the highscore reaches 100, either in Init or in BringMenu. SwitchMode uses
	/// it to decide whether Free Throws cycles next to Survival or back to HighScore.
	/// </summary>
	bool m_SurvivalUnlocked;
	bool m_SurvivalSeen;
	
	/// <summary>
	/// The constructor runs only the field initializers, so Init still has to be called once before
	/// any other member is used.
	/// </summary>
	public static MenuManager Instance {
		get {
			if (s_Instance == null) {
				s_Instance = new MenuManager ();

			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// GameObject.Find returns only active objects. Every path looked up here must therefore be
	/// active in the scene when Init runs, which is why many objects are found first and
	/// deactivated afterwards. A chained GetComponent call on a missing path throws a
	/// NullReferenceException.
	/// </summary>
	public void Init()
	{
        m_Menu = GameObject.Find("/CONSTANTS/MENU");
        m_Main = GameObject.Find ("/CONSTANTS/MENU/MAIN");
        m_PlayButton = GameObject.Find("/CONSTANTS/MENU/MAIN/PLAY");
        m_RestartButton = GameObject.Find("/CONSTANTS/MENU/MAIN/RESTART");
        m_ShuffleButtons =  GameObject.Find("/CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/");
        m_Shuffle = GameObject.Find("/CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/SHUFFLE");
        m_ExtraShuffle = GameObject.Find("/CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/EXTRA_SHUFFLE");
        m_UnlockButton = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK");
        m_RestartKeys = GameObject.Find("/CONSTANTS/MENU/MAIN/RESTART/Keys").GetComponent<tk2dTextMesh>();
        
        m_MainHeadline = GameObject.Find("/CONSTANTS/MENU/MAIN_HEADLINE");
        m_Headline = GameObject.Find("/CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE").GetComponent<tk2dTextMesh>();
        m_NewBest = GameObject.Find("/CONSTANTS/MENU/MAIN_HEADLINE/NEW_BEST").GetComponent<tk2dTextMesh>();
        
        m_FreeStars = GameObject.Find("/CONSTANTS/MENU/MAIN/FREE_STARS");
        
        m_MainSign = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN");
        m_ArrowNext = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ARROW_NEXT");
        m_ArrowPrevious = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ARROW_PREVIOUS");
        m_Sign = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/SIGN");
        m_MenuLb = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/InGameLB");
        StageLives = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/InGameLB/InGameLives").GetComponent<tk2dTextMesh>();
        StageBombs = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/InGameLB/InGameBombs").GetComponent<tk2dTextMesh>();
        
        m_BonusLives = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ExtraLives");
        m_BonusBombs = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ExtraBombs");
        m_NextLives = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ExtraLives/Next").GetComponent<tk2dTextMesh>();
        m_NextBombs = GameObject.Find("/CONSTANTS/MENU/MAIN_SIGN/ExtraBombs/Next").GetComponent<tk2dTextMesh>();
        
        // The bonus badges carry their own text meshes, so the same objects serve both for scaling
        // (show or hide) and for setting text.
        BonusLivesText = m_BonusLives.GetComponent<tk2dTextMesh>();
        BonusBombsText = m_BonusBombs.GetComponent<tk2dTextMesh>();
        
        // The in-game lives and bombs panel starts hidden and at zero scale. ActivateMenu and
        // SwitchCheckpoint turn it on and scale it up only for checkpoints above 0.
        m_MenuLb.SetActive(false);
        m_MenuLb.transform.localScale = Vector3.zero;
        
        m_OptionsMain = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS");
        m_Options = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS");
        m_OptionsButton = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OptionsButton");
        m_MusicOn = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/MusicButton/MusicOn");
        m_MusicOff = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/MusicButton/MusicOff");
        m_SfxOn = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/SoundButton/SfxOn");
        m_SfxOff = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/SoundButton/SfxOff");
        
        m_SkipTrack = GameObject.Find("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/MusicButton/SkipTrack");
        
        LeaderboardIcon = GameObject.Find("/CONSTANTS/MENU/MAIN_HEADLINE/LeaderboardIcon");
        m_DudePosition = GameObject.Find("/CONSTANTS/MENU/MAIN_HEADLINE/LeaderboardIcon/Position").GetComponent<tk2dTextMesh>();
        
        m_ModesButton = GameObject.Find("/CONSTANTS/MENU/MAIN_MODES");
        m_ModeAlert = GameObject.Find("/CONSTANTS/MENU/MAIN_MODES/ALERT");
        m_ModeAlert.SetActive(false);
        m_NewModeAlert = GameObject.Find("/CONSTANTS/MENU/MAIN_MODES/ModeAlert");
        m_NewModeAlert.SetActive(false);
        m_NumStars = GameObject.Find("/CONSTANTS/MENU/MAIN/FREE_STARS/NumStars").GetComponent<tk2dTextMesh>();
        m_NumThunders = GameObject.Find("/CONSTANTS/MENU/MAIN/FREE_STARS/NumThunders").GetComponent<tk2dTextMesh>();

        m_ShopButton = GameObject.Find("/CONSTANTS/MENU/MAIN_SHOP");
        
        m_SubMenu = GameObject.Find("/CONSTANTS/SUBMENU");
        m_Stats = GameObject.Find("/CONSTANTS/SUBMENU/STATS");
        m_StatsText = GameObject.Find("/CONSTANTS/SUBMENU/STATS/StatsText").GetComponent<tk2dTextMesh>();
        m_TimeText = GameObject.Find("/CONSTANTS/SUBMENU/STATS/Clock/Time").GetComponent<tk2dTextMesh>();
        m_DisableProText = GameObject.Find("/CONSTANTS/SUBMENU/STATS/ProStamp").GetComponent<tk2dTextMesh>();
        
        // The pro stamp on the stats screen is written once here, from the account state at the
        // time Init runs.
        if (Account.Instance.ProUser)
        {
            m_DisableProText.text = "PRO ENABLED";
        }
        else
        {
            m_DisableProText.text = "PRO DISABLED";
        }
        
        m_Credits = GameObject.Find("/CONSTANTS/SUBMENU/CREDITS");
        m_SfxCredits = GameObject.Find("/CONSTANTS/SUBMENU/SFX_CREDITS");
        
        m_LeaderboardMenu = GameObject.Find("/CONSTANTS/SUBMENU/TOP100");
        
        m_ProScreen = GameObject.Find("/CONSTANTS/SUBMENU/PROMENU");
        m_ProScreen.SetActive(false);
        BuyPro = GameObject.Find("/CONSTANTS/SUBMENU/PROMENU/ProBanner");
        InfiniteKeys = GameObject.Find("/CONSTANTS/SUBMENU/PROMENU/INFINITE_KEYS");
        RestoreButton = GameObject.Find("/CONSTANTS/SUBMENU/PROMENU/RESTORE");
        
        m_MenuBalls = GameObject.Find("/CONSTANTS/MENU/MenuBalls");
        // Loads the menu ball prefab by the currently chosen ball name. The as-cast leaves
        // MainBall null if the result is not a GameObject, which the check below guards before
        // parenting.
        MainBall = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MenuBalls/"+TigerManager.Instance.BallName)) as GameObject;
        //CHECK IF TUTORIAL SEEN
        if (Account.Instance.HasSeenStageArrow() == 0)
        {
            InfiniteKeys.SetActive(false);
        }
        
        if (MainBall != null)
        {
            MainBall.transform.parent = m_MenuBalls.transform;
        }
        
        m_BackButton =  GameObject.Find("/CONSTANTS/OTHER/BACKBUTTON");
        
        HighscoreParticles = GameObject.Find("/CONSTANTS/PARTICLES/HighscoreParticles").GetComponent<ParticleSystem>();
        
        m_SwitchSpeed = 3.5f;
        m_BlinkSpeed = 7.0f;
        
        m_ReviewButton = GameObject.Find("/CONSTANTS/MENU/REVIEW_BUTTON");
        
        m_MainAlert = GameObject.Find("/CONSTANTS/MENU/MAIN_SHOP/ALERT");
        m_GearUpAlert = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/GearUp/ALERT");
        m_LivesAlert = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyLife/ALERT");
        
        m_MainAlert.SetActive(false);
        m_GearUpAlert.SetActive(false);
        m_LivesAlert.SetActive(false);
        
    	// The review button is hidden once the player has reviewed, while the highscore is below
    	// 15, or when permanent lives are already at the shop maximum. m_ReviewVisible mirrors
    	// that choice for BringMenu and the rate cursor below.
    	if (Account.Instance.HasReviewed () == 1 || Account.Instance.Highscore < 15 || Account.Instance.PermanentLives() == ShopManager.MAXLIVES) {
            m_ReviewButton.SetActive (false);
            m_ReviewVisible = false;
        } else {
            m_ReviewVisible = true;
        }

        RestoreButton.SetActive(false);

        m_LeaderboardMenu.SetActive(false);
        m_Stats.SetActive(false);
        m_Credits.SetActive(false);
        m_SfxCredits.SetActive(false);
        m_SkipTrack.SetActive(false);
        m_BackButton.SetActive(false);
        
        // Hides the options panel and sets CurrentMenu to Main, so input starts on the main
        // screen.
        CloseOptions(true);
        
        m_NewBest.text = string.Empty;
        // The unlock and restart buttons are shown and hidden by scale, not by SetActive, so their
        // colliders stay alive. BringMenu, SetResumeButton and SwitchCheckpoint grow them back.
        m_UnlockButton.transform.localScale = Vector3.zero;
        m_RestartButton.transform.localScale = Vector3.zero;
        //SET FREE THROW STUFF
        m_FreeStars.SetActive(false);

        StarsMaterials = new Material[3];
        StarsMaterials[0] = Resources.Load("Materials/StarEmpty") as Material;
        StarsMaterials[1] = Resources.Load("Materials/StarHalf") as Material;
        StarsMaterials[2] = Resources.Load("Materials/StarFull") as Material;
        
        //SET SHUFFLE SHIT
        m_ExtraParticles = m_ExtraShuffle.GetComponentsInChildren<ParticleSystem>();
        m_Shufflesymbol = m_Shuffle.GetComponentInChildren<Renderer>();
        m_ShuffleText = m_Shuffle.GetComponentInChildren<tk2dTextMesh>();
        m_Extrajelly = m_ExtraShuffle.GetComponentsInChildren<Renderer>();
        m_ExtraText = m_ExtraShuffle.GetComponent<tk2dTextMesh>();
        
        // The saved preference is 0 for off, 1 for shuffle and 2 for extra. For example, with 2
        // the first line gives false, the second gives true, and the if then also sets Shuffled.
        Shuffled = Account.Instance.GetShufflePref() == 1;
        ExtraShuffled = Account.Instance.GetShufflePref() == 2;
        if (ExtraShuffled)
        {
            Shuffled = true;
        }
        SetShuffleButtons();
        
        m_Headline.text = "Best : " + Account.Instance.Highscore;
        m_Headline.Commit();
        
        
        // SelectedCheckpoint starts at 0, so there is no previous checkpoint to step back to.
        m_ArrowPrevious.transform.localScale = Vector3.zero;
        //INITIALISE CHECKPOINTS
        for (int i = 0; i < StageManager.Instance.Stage.Length;i++)
        {
            if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].FinishScore)
            {
                CheckpointsAvailable ++;
            }
        }
        if (CheckpointsAvailable == 0)
        {
            m_ArrowNext.transform.localScale = Vector3.zero;
        }
        
        // Must run before the sign is cloned and before any checkpoint switch, because it captures
        // m_SignPos and the slide positions from the sign's current place.
        SetMenuPositions();
        SetSoundOptions ();
        
        // The clone shares the sign's parent so that local scales match. It stays inactive until
        // the first SwitchCheckpoint.
        m_SignClone = UnityEngine.Object.Instantiate(m_Sign);
        m_SignClone.transform.parent = m_Sign.transform.parent;
        m_SignClone.SetActive(false);
        //CHECK LOCKS
        CheckLocks();
        
        // The account stores tutorial flags as ints, and 1 means seen. Survival-seen is read
        // through its own getter.
        StageMapSeen = Account.Instance.HasSeenStageMap() == 1;
        m_StageArrowSeen = Account.Instance.HasSeenStageArrow() == 1;
        m_ModeSwitched = Account.Instance.HasSwitchedMode() == 1;
        m_StatsSeen = Account.Instance.HasSeenStats() == 1;
        m_ShuffleSeen = Account.Instance.HasSeenShuffle() == 1;
        m_ExtraSeen = Account.Instance.HasSeenExtra() == 1;
        m_BallsSeen = Account.Instance.HasSeenBalls() == 1;
        m_SurvivalSeen = Account.Instance.GetSurvivalSeen();
        
        // A shuffle or extra preference restored from the save means the player has used the
        // feature. The matching tutorials are marked seen so their pointer cursors are not spawned
        // below.
        if (Shuffled && !m_ShuffleSeen)
        {
            Account.Instance.SetShuffleViewed();
            m_ShuffleSeen = true;    
        }
        
        if (ExtraShuffled)
        {
            if (!m_ShuffleSeen || !m_ExtraSeen)
            {
                Account.Instance.SetShuffleViewed();
                Account.Instance.SetExtraViewed();
                m_ShuffleSeen = true;
                m_ExtraSeen = true;
            }
        }
        
        // Each tutorial cursor prefab is spawned once per Init, when its highscore threshold is
        // met and the feature is still unseen: mode at 5, map and shuffle at 10, arrow and extra
        // at 25, options at 50. Nothing here keeps a reference to the spawned objects.
        if (!StageMapSeen && Account.Instance.Highscore >= 10)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapCursor"));   
        }
        if (!m_ShuffleSeen && Account.Instance.Highscore >= 10)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ShuffleCursor"));   
        }
        if (!m_ExtraSeen && Account.Instance.Highscore >= 25)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ExtraShuffleCursor"));   
        }
        
        if (!m_StatsSeen && Account.Instance.Highscore >= 50)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/OptionsCursor"));
        }
        
        if (!m_StageArrowSeen && Account.Instance.Highscore >= 25)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ArrowCursor"));
        }
        
        
        if (!m_ModeSwitched && Account.Instance.Highscore >= 5)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ModeCursor"));
        }
        // The ball cursor appears either when the player has 500 or more total money and fewer
        // than 29 balls uncovered, or when the highscore is above 15 and the ball menu has not
        // been opened.
        if ((Account.Instance.TotalMoney() >= 500 && Account.Instance.BallsUncovered() < 29) || (Account.Instance.Highscore > 15 && !m_BallsSeen))
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/BallCursor"));   
        }
        
        if (m_ReviewVisible)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RateCursor"));
        }
        
        // While the mini game is available, both the saved bonus and the live bonus lives and
        // bombs are cleared to 0.
        if (AdsManager.Instance.MiniGameAvailable())
        {
            Account.Instance.SetBonus(0,0);

            TigerManager.Instance.BonusLives = 0;
            TigerManager.Instance.BonusBombs= 0;
        }

		// With both counts at 0, the badges are hidden when no bonus is pending; otherwise the
		// bonus is shown against an empty stock.
		SetBonusStuff(0,0);
        //CHECK ALERTS!
        CheckAlerts();
        
        // Survival unlocks at a highscore of 100. Its two alerts stay on until SetSurvivalMode
        // marks survival as seen.
        if (Account.Instance.Highscore >= 100)
        {
            m_SurvivalUnlocked = true;   
            if (!m_SurvivalSeen)
            {
                m_NewModeAlert.SetActive(true);
                m_ModeAlert.SetActive(true);
            }
        }
        
        // Signals to the rest of the game that the menu has finished initialising.
        GameManager.MenuDone = true;
    }
    
    /// <summary>
    /// Lock is recalculated only here, so this has to be called again whenever ProUser changes, for
    /// example after a purchase or restore.
    /// </summary>
    public void CheckLocks()
    {
        Lock = Account.Instance.ProUser ? LockType.ProVersion : LockType.Locked;
        if (Lock == LockType.ProVersion)
        {
            m_UnlockButton.SetActive(false);
        }
        else
        {
            m_UnlockButton.SetActive(true);
        }
    }
    
    /// <summary>
    /// Says whether starting from the current choice costs a key. Free Throws and pro never do.
    /// Survival always does for non-pro. HighScore and challenge runs cost a key at every
    /// checkpoint except 0.
    /// </summary>
    bool Locked()
    {
        //IN FREE THROWS NO LOCKS!
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows || Lock == LockType.ProVersion)
        {
            return false;
        }
        
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival && Lock == LockType.Locked)
        {
            return true;
        }
               
        if (Lock == LockType.Locked)
        {
            if (SelectedCheckpoint == 0)
            {
                return false;   
            }
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Below a highscore of 4 this returns before touching the alerts, so they keep whatever state
    /// they already had (hidden after Init).
    /// </summary>
    public void CheckAlerts()
    {   
        if (Account.Instance.Highscore < 4)
        {
            return;
        }
        
        m_LivesAlert.SetActive(false);
        m_MainAlert.SetActive(false);
        m_GearUpAlert.SetActive(false);
        
        // All three alerts light up when a life is affordable and permanent lives are below
        // MAXLIVES. Otherwise only the main shop alert lights up, and only when the mini game is
        // available.
        if (Account.Instance.Money >= Account.Instance.GetPrice(ShopManager.ShopType.Life) && Account.Instance.PermanentLives() < ShopManager.MAXLIVES)
        {
            m_LivesAlert.SetActive(true); 
            m_MainAlert.SetActive(true);
            m_GearUpAlert.SetActive(true);
        }
        else if (AdsManager.Instance.MiniGameAvailable())
        {
            m_MainAlert.SetActive(true);   
        }
    }
    
    /// <summary>
    /// Places each menu group at the position GameManager.ButtonPosition gives for its type, then
    /// sets the play button position according to the paused state. It also derives the sign slide
    /// positions and puts the back button 0.2 units right of and 0.5 units above the options
    /// button.
    /// </summary>
    public void SetMenuPositions()
    {
        m_Main.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuMain);
        m_MainHeadline.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuHeadline);
        m_MainSign.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign);
        m_OptionsMain.transform.position =  GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuOptions);
        m_ModesButton.transform.position =  GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuModes);
        m_ShopButton.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuShop);
        
        m_SubMenu.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.SubMenu);
		
        m_PlayPosition1 = new Vector3(-21f, 0.5f,0f);
        m_PlayPosition2 = new Vector3(-19f, 0.5f,0f);
        
        if (TigerManager.Instance.Paused)
        {
            m_PlayButton.transform.localPosition = m_PlayPosition2;
        }
        else
        {
            m_PlayButton.transform.localPosition = m_PlayPosition1;
        }
        
        m_SignPos = m_Sign.transform.position;
        m_PrevPos = new Vector3(m_SignPos.x -3f, m_SignPos.y, m_SignPos.z);
        m_NextPos = new Vector3(m_SignPos.x + 3f, m_SignPos.y, m_SignPos.z);
        
        m_BackButton.transform.position = new Vector3(m_OptionsButton.transform.position.x + 0.2f,m_OptionsButton.transform.position.y + 0.5f, 0f);
    }
    
    /// <summary>
    /// Only the values 0 (on) and 1 (off) are handled; any other stored value leaves the buttons as
    /// they were. Sound also sets AudioManager's effects volume, while music only changes the icons
    /// here; CheckOptions sets music volume.
    /// </summary>
    private void SetSoundOptions ()
	{
		switch (Account.Instance.SoundOff ()) {
		case (0):
			AudioManager.Instance.SfxVolume = 1;
			m_SfxOff.SetActive (false);
			m_SfxOn.SetActive (true);
			break;
		case (1):
			AudioManager.Instance.SfxVolume = 0;
			m_SfxOff.SetActive (true);
			m_SfxOn.SetActive (false);
			break; 
		}
		
		switch (Account.Instance.MusicOff ()) {
		case (0):
			m_MusicOff.SetActive (false);
			m_MusicOn.SetActive (true);
			break;
		case (1):
			m_MusicOff.SetActive (true);
			m_MusicOn.SetActive (false);
			break; 
		}
	}
    
    /// <summary>
    /// First moves the shuffle group back under m_Main at its origin and at full scale, which
    /// undoes the zero scale and offsets set by BringMenu and SwitchCheckpoint. It then colours
    /// both buttons by state, positions them, and decides which ones the highscore allows.
    /// </summary>
    public void SetShuffleButtons()
    {
        //RETURN CLONE TO MENU
        m_ShuffleButtons.transform.parent = m_Main.transform;
        m_ShuffleButtons.transform.localPosition = Vector3.zero;
        m_ShuffleButtons.transform.localScale = Vector3.one;
        
        if (Shuffled)
        {
            m_Shufflesymbol.material.color = Color.green;
            m_ShuffleText.color = Color.yellow;
            m_ShuffleText.color2 = new Color(1f, 0.75f, 0f);
        }
        else
        {
            m_Shufflesymbol.material.color = Color.white;
            m_ShuffleText.color = new Color(1f,1f,1f,0.6f);
            m_ShuffleText.color2 = new Color(1f, 0.75f, 0f);
        }
        //EXTRA STUPHH
        if (ExtraShuffled)
        {
            // The second renderer under the extra button is hidden while extra is on and shown
            // while it is off.
            m_Extrajelly[1].enabled = false;
            m_ExtraText.color = Color.red;
            m_ExtraText.color2 = Color.yellow;
        }
        else
        {
            m_Extrajelly[1].enabled = true;
            m_ExtraText.color = new Color(0.6f, 0.6f, 0.6f);
            m_ExtraText.color2 = m_ExtraText.color;
        }
        
        // While a paused run can be resumed, the shuffle buttons move to a compact spot beside the
        // options button; otherwise they go to their centre layout.
        if (TigerManager.Instance.Paused && m_ResumeVisible)
        {
            MoveShuffleLeft();
        }
        else
        {
            MoveShuffleToCenter();
        }
        
        // Checkpoints above 3 always offer both buttons. For lower checkpoints, shuffle needs a
        // highscore of at least the stage's StartScore plus 10, and extra needs its FinishScore.
        // For example, with a StartScore of 0, a FinishScore of 25 and a highscore of 12, shuffle
        // is shown and extra is hidden.
        if (SelectedCheckpoint > 3)
        {
            m_Shuffle.SetActive(true);
            m_ExtraShuffle.SetActive(true);
        }
        else
        {
            m_Shuffle.SetActive(Account.Instance.Highscore >= StageManager.Instance.Stage[SelectedCheckpoint].StartScore + 10);
            m_ExtraShuffle.SetActive(Account.Instance.Highscore >= StageManager.Instance.Stage[SelectedCheckpoint].FinishScore);
        }
    }
    
    /// <summary>
    /// Uses the options button's world position as the shuffle button's local position, then lowers
    /// it by m_Main's local y plus 2. In this layout the extra button is never clickable: it shows
    /// as a small X when extra is on and is scaled to zero otherwise.
    /// </summary>
    void MoveShuffleLeft()
    {
        //SHUFFLE
        m_Shuffle.transform.localPosition = new Vector3(m_OptionsButton.transform.position.x, m_OptionsButton.transform.position.y - m_Main.transform.localPosition.y - 2f, m_OptionsButton.transform.position.z);
        m_ShuffleRotation.eulerAngles = new Vector3(0,0,0);
        m_Shuffle.transform.rotation = m_ShuffleRotation;
        
        if (ExtraShuffled)
        {
            m_ExtraShuffle.transform.localPosition = new Vector3(m_Shuffle.transform.localPosition.x + 1, m_Shuffle.transform.localPosition.y - 0.7f, 0f);
            m_ExtraShuffle.transform.localScale = new Vector3(2.2f, 2.2f, 1f);
            m_ExtraShuffle.GetComponent<tk2dTextMesh>().text = "X";
            m_ExtraShuffle.GetComponent<Collider>().enabled = false;
        }
        else
        {
            m_ExtraShuffle.transform.localScale = Vector3.zero;
            m_ExtraShuffle.GetComponent<Collider>().enabled = false;
        }
    }
    
    /// <summary>
    /// The centre layout tilts shuffle by 30 degrees and restores the extra label. Extra's collider
    /// is enabled only while extra is off, so clicking it again while it is active does nothing.
    /// </summary>
    void MoveShuffleToCenter()
    {
        
        //SHUFFLE
        m_Shuffle.transform.localPosition = new Vector3(-18.3f, 1.9f, 0f);
        m_ShuffleRotation.eulerAngles = new Vector3(0,0,30);
        m_Shuffle.transform.rotation = m_ShuffleRotation;
        m_ExtraShuffle.GetComponent<tk2dTextMesh>().text = "eXtra";
        
        if (ExtraShuffled)
        {
            m_ExtraShuffle.transform.localPosition = new Vector3(-19.8f, 2.5f, 0f);
            m_ExtraShuffle.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
            m_ExtraShuffle.GetComponent<Collider>().enabled = false;
        }
        else
        {
            m_ExtraShuffle.GetComponent<Collider>().enabled = true;
            m_ExtraShuffle.transform.localPosition = new Vector3(-21f, 3f, 0f);
            m_ExtraShuffle.transform.localScale = new Vector3(2.3f, 2.3f, 1f);
        }
    }
    
    /// <summary>
    /// Shows or hides the restart button and moves the play button to match. For non-pro players it
    /// also swaps the unlock button, but only where it would apply (a checkpoint above 0 or
    /// Survival): hidden while resuming, shown otherwise.
    /// </summary>
    public void SetResumeButton(bool show)
    {
        if (show)
        {
            Debug.Log("set resume button");
            if (!Account.Instance.ProUser)
            {
                if (SelectedCheckpoint > 0 || TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
                {
                    m_UnlockButton.transform.localScale = Vector3.zero;   
                }   
            }
            m_RestartButton.transform.localScale = new Vector3(3.4f, 3.4f, 1f);
            m_PlayButton.transform.localPosition = m_PlayPosition2;
            m_ResumeVisible = true;
        }
        else
        {
            if (!Account.Instance.ProUser)
            {
                if (SelectedCheckpoint > 0 || TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
                {
                    m_UnlockButton.transform.localScale = Vector3.one;
                }   
            }
            m_RestartButton.transform.localScale = Vector3.zero;
            m_PlayButton.transform.localPosition = m_PlayPosition1;
            m_ResumeVisible = false;
        }
    }
    
    /// <summary>
    /// The rank number is blank for non-positive positions and until the highscore reaches 10.
    /// </summary>
    public void SetRank(int position)
    {
        if (position <= 0 || Account.Instance.Highscore < 10)
        {
            m_DudePosition.text = string.Empty;
        }
        else
        {
            m_DudePosition.text = string.Empty + position;
        }
    }
    
    /// <summary>
    /// The switch speed is reset on mouse release before dispatch, so a new arrow press after
    /// releasing starts at the base speed again.
    /// </summary>
    public void Update() 
    {

        if (Input.GetMouseButtonUp(0))
        {
            m_SwitchSpeed = 3.5f;
        }
        switch (CurrentAction) 
        {
		case MenuAction.Idle:
			switch (CurrentMenu) {
			case OpenMenu.Main:	
				CheckMouse ();
				break;
			// Options runs CheckMouse as well, so main-menu buttons stay clickable with the panel
			// open. Clicking empty space in CheckOptions closes the panel.
			case OpenMenu.Options:
				CheckMouse ();
				CheckOptions ();
				break;
			case OpenMenu.Shop:
			case OpenMenu.CoinShop:
			case OpenMenu.Stats:
			case OpenMenu.ProScreen:
			case OpenMenu.Credits:
			case OpenMenu.Sfx:
			case OpenMenu.Checkpoints:
			case OpenMenu.Rank:
			case OpenMenu.Balls:
			case OpenMenu.BallFactory:
			case OpenMenu.MiniGame:
				CheckBackButton();
				break;
			} 

			break;
		case MenuAction.GoToShop :
			GoToShop();
			break;
		case MenuAction.ReturnFromShop:
			ReturnFromShop();
			break;	
		case MenuAction.GoToStats :
			GoToStats();
			break;
		case MenuAction.ReturnFromStats :
			ReturnFromStats();
			break;
		case MenuAction.GoToCheckpoints:
			GoToCheckpoints();
			break;
		case MenuAction.ReturnFromCheckpoints:
			ReturnFromCheckpoints();
			break;
		case MenuAction.SwitchCheckpoint:
			SwitchCheckpoint();
			break;
		case MenuAction.BringMenu:
			BringMenu();
			break;
		case MenuAction.ModeSwitch:
			SwitchMode();
			break;
		case MenuAction.GoToRank:
			GoToRank();
			break;
		case MenuAction.ReturnFromRank:
			ReturnFromRank();
			break;
		case MenuAction.GoToBalls:
			GoToBallMenu();
			break;
		case MenuAction.ReturnFromBalls:
			ReturnFromBallMenu();
			break;
		case MenuAction.GoToMiniGame:
			GoToMiniGame();
			break;
		case MenuAction.ReturnFromMiniGame:
			CloseMiniGame();
			break;
		case MenuAction.GoToProScreen:
			GoToProScreen();
			break;
		case MenuAction.ReturnFromProScreen:
			ReturnFromProScreen();
			break;
		}
        
        // The unlock pulse runs on its own timer after the action dispatch, so it can overlap any
        // transition.
        if (m_ScaleProButton)
        {
            ScaleLockButton();
        }
    }
	
	
	/// <summary>
	/// Pulses the unlock button from 1 to 1.05 and back, on its own timer so that a menu transition
	/// started during the pulse keeps its own. Each half runs at 4 per second, so the whole pulse
	/// takes 0.5 s. The values 1.1 and 2 are phase markers, and the exact float compares work
	/// because Mathf.Min clamps to exactly 1 and 2.
	/// </summary>
	void ScaleLockButton()
	{
        if (m_ScaleLockTimer < 1f)
		{
			m_ScaleLockTimer = Mathf.Min(1f, m_ScaleLockTimer + Time.deltaTime * 4.0f);
            m_UnlockButton.transform.localScale = Vector3.Lerp(Vector3.one,new Vector3(1.05f,1.05f,1f), m_ScaleLockTimer);
		}
		
		if (m_ScaleLockTimer == 1f)
		{
			m_ScaleLockTimer = 1.1f;
		}
		
		if (m_ScaleLockTimer > 1f)
		{
			m_ScaleLockTimer = Mathf.Min(2f, m_ScaleLockTimer + Time.deltaTime * 4.0f);
			m_UnlockButton.transform.localScale = Vector3.Lerp(new Vector3(1.05f,1.05f,1f), Vector3.one, m_ScaleLockTimer -1);
		}
		
		if (m_ScaleLockTimer == 2f)
		{
			// Clearing both the timer and the flag lets the next Restart request start a fresh
			// pulse from scale 1.
			m_ScaleLockTimer = 0f;
            m_ScaleProButton = false;
		}
	}
    
    /// <summary>
    /// The mode cycle is: Free Throws goes to Survival if survival is unlocked, otherwise to
    /// HighScore; HighScore and challenge go to Free Throws; Survival goes to HighScore. Each
    /// SetXMode call rebuilds the menu through ActivateMenu(true) and sets m_ModeText, which is why
    /// the text length is read only after the switch.
    /// </summary>
    void SwitchMode()
    {
        //SET UP MODE
        if (m_LerpTimer == 0)
        {
            AudioManager.Instance.Play(AudioManager.GameAudio.Switch, 0f);
            switch (TigerManager.Instance.CurrentMode)
            {
            case TigerManager.GameMode.FreeThrows:
				
                if (m_SurvivalUnlocked)
                {
                    SetSurvivalMode();
                    break;
                }
                else
                {
                    SetHighscoreMode();
                    break;
                }	
            case TigerManager.GameMode.HighScore:
            case TigerManager.GameMode.InGameChallenge:
                SetFreeThrowsMode();
                break;
   
            case TigerManager.GameMode.Survival:
                SetHighscoreMode();
                break;

            }
            
            //SET HEADLINE
            m_TextLength = m_ModeText.Length;
            m_Headline.text = string.Empty;
            m_Count = 0;
            m_PrevCount = -1;
        }
        
        // This produces a typewriter effect over about 1/3 s. At progress t the character at index
        // (int)(t * (length - 1)) is appended when that index changes. For example, "Free Throws"
        // has length 11, and t = 0.5 gives index 5, the T. A long frame can skip indices; the
        // final step below writes the full text.
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * 3f);
            m_Count = (int) (m_LerpTimer*(m_TextLength-1));
            
            if (m_Count != m_PrevCount)
            {
                m_Headline.text = string.Empty + m_Headline.text + m_ModeText[m_Count];
            }
            m_PrevCount = m_Count;
            
        }
        // Restores the exact text, stops any coin-count sound and returns to Idle with the timer
        // at rest.
        if (m_LerpTimer == 1)
        {
            m_Headline.text = m_ModeText;
            AudioManager.Instance.StopCoinCount();
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
        }
    }
    
    int m_TextLength;
    int m_Count;
    int m_PrevCount;
    
    /// <summary>
    /// Animates the menu back in after a run. At 0 it does the setup. From 0 to 1 the headline
    /// grows. From 1 to 2 the shuffle group (HighScore only), sign, options and unlock button grow.
    /// From 2 to 3 the modes, shop and balls slide in. At 3 the camera switches. HighScore then
    /// counts coins up from 3 to 4, while other modes jump straight to 4 and finish.
    /// </summary>
    void BringMenu()
    {
        if (m_LerpTimer == 0)
        {
            // A non-pro player with no keys cannot stay on a paid checkpoint, so the selection
            // drops to 0 before ActivateMenu reads it.
            if (!Account.Instance.ProUser && KeyManager.KeysNum <= 0)
            {
                SelectedCheckpoint = 0;   
            }
            ActivateMenu(true);
            
            // The shop label starts at the balance before this run's coins, so the count-up phase
            // can add them visibly.
            m_ShopButton.GetComponentInChildren<tk2dTextMesh>().text = string.Empty + (Account.Instance.Money - HUDManager.Instance.CoinsNum);
            
            // The whole menu is shifted 21.5 units right during the animation; each piece then
            // animates from about x -21 in local space. At 3 the menu snaps back to the origin.
            m_Menu.transform.localPosition = new Vector3(21.5f, 0f, 0f);
            
            m_PlayButton.transform.localScale = new Vector3(3.3f, 3.3f, 1f);
            m_ShuffleButtons.transform.localScale = Vector3.zero;
            m_OptionsMain.transform.localScale = Vector3.zero;
            m_MainHeadline.transform.localScale = Vector3.zero;
            m_MainSign.transform.localScale = Vector3.zero;
            m_UnlockButton.transform.localScale = Vector3.zero;
            
            m_ModesButton.transform.localPosition = new Vector3(-21.5f, 0f, 0f);  
            m_ShopButton.transform.localPosition = new Vector3(-21.5f, 0f, 0f);
            m_MenuBalls.transform.localPosition = new Vector3(-21.5f, 0f, 0f);  
            //START PARTICLE SYSTEM
            
            
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore)
            {
                // On a new HighScore best, a gain of at least 5 below 100 lights the mode alert.
                // For example, a previous best of 95 and a score of 103 gains 8 and also crosses
                // 100, which unlocks Survival and lights both alerts.
                if (HUDManager.Instance.CurrentScore > TigerManager.Instance.PreviousHighscore)
                {
                    if (HUDManager.Instance.CurrentScore - TigerManager.Instance.PreviousHighscore >= 5 && TigerManager.Instance.PreviousHighscore < 100)
                    {
                        m_ModeAlert.SetActive(true);   
                    }
                    
                    m_NewBest.text = "NEW!";
                    
                    HighscoreParticles.transform.position = new Vector3(0.5f, 1.5f + m_Main.transform.localPosition.y, -10f);
                    AudioManager.Instance.Play(AudioManager.GameAudio.Fireworks, 1f);
                    HighscoreParticles.Play(); 
                    
                    if (TigerManager.Instance.PreviousHighscore < 100 && HUDManager.Instance.CurrentScore >= 100)
                    {
                        m_SurvivalUnlocked = true;   
                        m_NewModeAlert.SetActive(true);
                        m_ModeAlert.SetActive(true);
                    }
                                                
                    GooglePlayManager.Instance.PostScore();

                    // An achievement is unlocked once the stored highscore reaches 500.
                    if (Account.Instance.Highscore >= 500)
                    {
                        GooglePlayManager.Instance.UnlockAchievement("CgkIluXk7t0bEAIQBg");
                    }
                }
            }
            else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
            {
                if (HUDManager.Instance.CurrentScore > TigerManager.Instance.PrevSurvivalScore)
                {
                    m_NewBest.text = "NEW!";
                    
                    HighscoreParticles.transform.position = new Vector3(0.5f, 1.5f + m_Main.transform.localPosition.y, -10f);
                    AudioManager.Instance.Play(AudioManager.GameAudio.Fireworks, 1f);
                    HighscoreParticles.Play();
                    
                    GooglePlayManager.Instance.PostSurvivalScore();
                    
                }
            }
            
            // The review button is hidden here and grown back during the coin phase. In modes that
            // jump the timer from 3 straight to 4 it stays at zero scale.
            if (m_ReviewVisible)
            {
                m_ReviewButton.transform.localScale = Vector3.zero;        
            }
        }
        
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f,m_LerpTimer + 3.5f * Time.deltaTime);
            m_MainHeadline.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer);
            m_MainHeadline.transform.localPosition =  Vector3.Lerp(new Vector3(-21f,4f,0f),GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuHeadline), m_LerpTimer);
        }
        
        // Nudging the timer to 1.01 moves it off the exact value, so the pop sound plays once and
        // the next phase's range check takes over.
        if (m_LerpTimer == 1)
        {
            AudioManager.Instance.PlayBasketPop(1.2f);
            m_LerpTimer = 1.01f;
        }
        
        if (m_LerpTimer > 1 && m_LerpTimer < 2)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * 3.5f); 
            
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore)
            {
                m_ShuffleButtons.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer-1);
                m_ShuffleButtons.transform.localPosition = Vector3.Lerp(new Vector3(-21f,2f,0f),Vector3.zero, m_LerpTimer -1);
                
            }
            
            m_MainSign.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer-1);
            m_MainSign.transform.localPosition = Vector3.Lerp(new Vector3(-21f,8f,0f),GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuSign), m_LerpTimer-1);
            
            m_OptionsMain.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer-1);
            m_OptionsMain.transform.localPosition = Vector3.Lerp(new Vector3(-21f,8f,0f),GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuOptions), m_LerpTimer-1);
            
            if (!Account.Instance.ProUser)
            {
                if (SelectedCheckpoint > 0 || TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
                {
                    m_UnlockButton.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer-1);
                }
            }
            
        }
        
        if (m_LerpTimer == 2f)
        {
            m_LerpTimer = 2.01f;
            AudioManager.Instance.PlayBasketPop(1.3f);
        }
        
        // The third phase runs at 1.5 per second, slower than the 3.5 of the first two, so the
        // side buttons take about two thirds of a second to slide in.
        if (m_LerpTimer > 2 && m_LerpTimer < 3)
        {
            m_LerpTimer = Mathf.Min(3f, m_LerpTimer + Time.deltaTime * 1.5f);     
            
            m_ModesButton.transform.localPosition =  Vector3.Lerp(new Vector3(-21.5f,0f,0f),GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuModes), m_LerpTimer -2);
            m_ShopButton.transform.localPosition =  Vector3.Lerp(new Vector3(-21.5f,0f,0f),GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuShop), m_LerpTimer -2);
            m_MenuBalls.transform.localPosition = Vector3.Lerp(new Vector3(-21.5f,0f,0f),Vector3.zero, m_LerpTimer-2);
            
        }
        
        // The menu is put back at its origin and the ball is parked far off-screen. HighScore then
        // starts the coin sound, pitched by up to 4 above 1.2, scaled at 0.01 per coin.
        if (m_LerpTimer == 3)
        {
            HighscoreParticles.transform.position =  new Vector3(-21f, HighscoreParticles.transform.position.y, HighscoreParticles.transform.position.z);
            m_Menu.transform.localPosition = Vector3.zero;
            CameraManager.Instance.QuickSwitch();
            TigerManager.Instance.Ball.transform.position = new Vector3(100f, -100f, 0f);
            
            
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore)
            {
                m_LerpTimer = 3.01f;
                AudioManager.Instance.Play(AudioManager.GameAudio.CoinsGoUp, 1.2f + Mathf.Min(4f, HUDManager.Instance.CoinsNum*0.01f));
            }
            else
            {
                m_LerpTimer = 4f;
            }    
        }
        
        if (m_LerpTimer > 3 && m_LerpTimer < 4)
        {
            // The rate is the larger of 1 and 1/CoinsNum, which is 1 for any positive coin count,
            // so the count-up lasts one second. With 0 coins the float division gives infinity,
            // Min caps the timer at 4, and the phase ends at once.
            m_LerpTimer = Mathf.Min(4f, m_LerpTimer + Time.deltaTime * Mathf.Max(1f,(1.0f / (HUDManager.Instance.CoinsNum))));   
            
            // Shows the old balance plus the share of coins counted so far. For example, with
            // money 1200, coins 200 and the timer at 3.5, the label reads 1000 + 100 = 1100.
            m_ShopButton.GetComponentInChildren<tk2dTextMesh>().text = string.Empty + (Account.Instance.Money - HUDManager.Instance.CoinsNum + (int)((m_LerpTimer-3) * HUDManager.Instance.CoinsNum));
            
            if (m_ReviewVisible)
            {
                // Grows three times faster than the count, reaching full size at 3.33; Lerp clamps
                // after that.
                m_ReviewButton.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(2.2f,2.2f,1f), (m_LerpTimer - 3) * 3);    
            }    
        }
        
        // HighScore ends by resetting consumables, formatting the final balance and re-spawning
        // any tutorial cursors the new highscore now qualifies for.
        if (m_LerpTimer == 4)
        {
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore)
            {
                ShopManager.Instance.ResetConsumables();
                SetupCoinsText();
                AudioManager.Instance.StopCoinCount();
                AudioManager.Instance.Play(AudioManager.GameAudio.CoinsStop, 0f);
                
                if (Account.Instance.Highscore >= 10 && !StageMapSeen)
                {
                    UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapCursor"));   
                }
                
                if (Account.Instance.Highscore >= 25 && !m_StageArrowSeen)
                {
                    UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ArrowCursor"));
                }
                
                if (Account.Instance.Highscore >= 10 && !m_ShuffleSeen)
                {
                    UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ShuffleCursor"));   
                }
                
                if (Account.Instance.Highscore >= 25 && !m_ExtraSeen)
                {
                    UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ExtraShuffleCursor"));   
                }
            }
            m_LerpTimer = 0f;
            CurrentAction = MenuAction.Idle; 
        }
    }
    
    public void ShowReviewButton(bool show)
    {
		m_ReviewButton.SetActive (show);
        m_ReviewVisible = show;
    }
    
    /// <summary>
    /// Adds thousands separators by inserting commas from the right every three digits. For
    /// example, "1234567" gets a comma at index 4 ("1234,567"), then at 1 ("1,234,567"); the loop
    /// stops before index 0, so no comma ever leads.
    /// </summary>
    void SetupCoinsText()
    {
        string coinsText = Account.Instance.Money.ToString();
        for (int i = coinsText.Length - 3; i > 0; i-=3  )
        {
            coinsText = coinsText.Insert(i,",");
        }
        
        m_ShopButton.GetComponentInChildren<tk2dTextMesh>().text = string.Empty + coinsText;
    }
    
    /// <summary>
    /// False hides the menu and keys. True first commits the run's shot, heart, bomb and coin-flip
    /// stats to the account and achievements, then zeros those counters, so calling it again adds
    /// nothing. After that it rebuilds the main screen for the current mode.
    /// </summary>
    public void ActivateMenu(bool activate)
    {
        if (!activate)
        {
            m_Menu.SetActive(false);
            KeyManager.Instance.Hide();
        }
        else
        {
            Account.Instance.SetShots(TigerManager.Instance.ShotsThrown);
            Account.Instance.SetShotsMissed(TigerManager.Instance.ShotsMissed);
            
            int shotsMade = TigerManager.Instance.ShotsThrown - TigerManager.Instance.ShotsMissed;
            
            GooglePlayManager.Instance.IncrementAchievement("CgkIluXk7t0bEAIQCg", shotsMade);
            GooglePlayManager.Instance.IncrementAchievement("CgkIluXk7t0bEAIQBw", HUDManager.Instance.HeartsCollected);
            GooglePlayManager.Instance.IncrementAchievement("CgkIluXk7t0bEAIQCQ", HUDManager.Instance.BombsThrown);
            GooglePlayManager.Instance.IncrementAchievement("CgkIluXk7t0bEAIQCA", HUDManager.Instance.BombsCollected);
            GooglePlayManager.Instance.IncrementAchievement("CgkIluXk7t0bEAIQCw", HUDManager.Instance.CoinflipsWon);
            
            if (HUDManager.Instance.HeartsCollected > 0)
            {
                GooglePlayManager.Instance.UnlockAchievement("CgkIluXk7t0bEAIQAg");
            }
            
            if (HUDManager.Instance.BombsCollected > 0)
            {
                GooglePlayManager.Instance.UnlockAchievement("CgkIluXk7t0bEAIQAw");
            }
            
            TigerManager.Instance.ShotsThrown = 0;
            TigerManager.Instance.ShotsMissed = 0;
            HUDManager.Instance.HeartsCollected = 0;
            HUDManager.Instance.BombsThrown = 0;
            HUDManager.Instance.BombsCollected = 0;
            HUDManager.Instance.CoinflipsWon = 0;
            
            Account.Instance.SetTimePlayed();
            
            // Saves after the time played is recorded, so every stat set above is written in the
            // same save.
            Account.Instance.Save();
            
            ActivateBackButton(false);
            
            CurrentMenu = OpenMenu.Main;
            
            
            m_Menu.SetActive(true);
            
            AdsManager.Instance.ActivateBox(false);
            
            // The best-coins stat counts coins both kept and spent during the run.
            Account.Instance.SetBestCoins(HUDManager.Instance.CoinsNum + HUDManager.Instance.CoinsSpent);
            
            if (!m_BallsSeen && Account.Instance.TotalMoney() >= 500)
            {
                UnityEngine.Object.Instantiate(Resources.Load("Prefabs/BallCursor"));
            }
            
            switch (TigerManager.Instance.CurrentMode)
            {
            // Free Throws shows the star totals and no shuffle group, and never offers resume.
            case TigerManager.GameMode.FreeThrows:
                SetFreeThrowStars(true);
                m_ShuffleButtons.transform.localScale = Vector3.zero;   
                        
                SetResumeButton(false);
                    break;

            default:
                CheckAlerts();
                
                
                // This placeholder label is overwritten with the balance by BringMenu when that
                // animation runs.
                m_ShopButton.GetComponentInChildren<tk2dTextMesh>().text = "Gear Up";
                
                m_NewBest.text = string.Empty;
                
                CheckpointsAvailable = 0;
                for (int i = 0; i < StageManager.Instance.Stage.Length; i++)
                {
                    if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].FinishScore)
                    {
                        CheckpointsAvailable++;
                    }
                }
                
                SetFreeThrowStars(false);
                m_ShuffleButtons.transform.localScale = Vector3.one;   
                
                // With no paused run, the sign shows the selected checkpoint's start score and
                // play starts fresh.
                if (!TigerManager.Instance.Paused)
                {
			
                    m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                    SetResumeButton(false);
                }
                else
                {
                    // Returning from a paused run without picking on the map: resume is offered
                    // and the sign shows the live score. The selection jumps to the run's stage
                    // for pro players or when keys remain, and otherwise falls back to 0.
                    if (!StageManager.Instance.ClickedOnCover)
                    {
						Debug.Log("0");
                        SetResumeButton(true);
                        m_Sign.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore+string.Empty;
                        
                        if (Lock == LockType.ProVersion)
                        {
                            SelectedCheckpoint = TigerManager.Instance.CurrentStage;
                        }
                        else
                        {
                            if (KeyManager.KeysNum > 0)
                            {
                                SelectedCheckpoint = TigerManager.Instance.CurrentStage;
                            }
                            else
                            {
                                SelectedCheckpoint = 0;
                            }
                        }
                    }
                    else if (StageManager.Instance.ClickedOnCover)
                    {
                        if (SelectedCheckpoint == TigerManager.Instance.CurrentStage) 
                        {
                            if (Lock == LockType.ProVersion || KeyManager.KeysNum > 0)
                            {   
                                m_Sign.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore +string.Empty;
                                SetResumeButton(true);
                            }
                            else
                            {
                                m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                                SetResumeButton(false);
                            }
                        }
                        else if (SelectedCheckpoint == 0)
                        {
                            if (Lock == LockType.ProVersion)
                            {
                                m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                                SetResumeButton(false);
                            }
                            else
                            {
                                if (KeyManager.KeysNum <= 0)
                                {
                                    m_Sign.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore+string.Empty;
                                    SetResumeButton(true);   
                                }
                            }
                        }
                        else
                        {
                            m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                            SetResumeButton(false);
                        }
                    }
                }
                
                // Keys are shown only when a non-pro player is about to spend one, which is on a
                // checkpoint above 0 and not resuming.
                if (SelectedCheckpoint > 0 && !Account.Instance.ProUser && !m_ResumeVisible)
                {
                    KeyManager.Instance.Show();   
                }
                else
                {
                    KeyManager.Instance.Hide();
                }
                
                // The map-pick flag is used once and cleared here.
                StageManager.Instance.ClickedOnCover = false;
                
                // For example, with 2 completed stages the next arrow shows at checkpoints 0 and 1
                // and hides at 2. The previous arrow shows on any checkpoint above 0.
                m_ArrowNext.transform.localScale = CheckpointsAvailable > SelectedCheckpoint ? new Vector3(2f, 2f, 1f) : Vector3.zero;
                m_ArrowPrevious.transform.localScale = SelectedCheckpoint > 0 ? new Vector3(2f, 2f, 1f) : Vector3.zero ;
                
                
                int lives = Account.Instance.GetLivesAtStage(SelectedCheckpoint);
                int bombs = Account.Instance.GetBombsAtStage(SelectedCheckpoint);
				
				SetBonusStuff(lives,bombs);
                
                if (SelectedCheckpoint == 0)
                {
                    m_MenuLb.transform.localScale = Vector3.zero;
                }
                else
                {
                    m_MenuLb.SetActive(true);
                    m_MenuLb.transform.localScale = Vector3.one;
                    // An X replaces a zero or negative count.
                    StageLives.text = lives > 0 ? lives +string.Empty : "X";
                    StageBombs.text = bombs > 0 ? bombs + string.Empty : "X";
                }            
                
                //Checks if locked or not
                
            
                if (!Account.Instance.ProUser)
                {
                    if (TigerManager.Instance.Paused)
                    {
                        if (SelectedCheckpoint == 0)
                        {
                            m_RestartKeys.text = string.Empty;
                            m_UnlockButton.transform.localScale = Vector3.zero;
                        }
                        else if (m_ResumeVisible)
                        {
                            m_RestartKeys.text = "X" + KeyManager.KeysNum;
                            m_UnlockButton.transform.localScale = Vector3.zero;
                        }
                        else
                        {
                            m_UnlockButton.transform.localScale = Vector3.one;
                        }
                    }
                }
                // When not paused it shows for non-pro on any checkpoint above 0.
                if (!Account.Instance.ProUser)
                {
                    if (!TigerManager.Instance.Paused)
                    {                        
                        if (SelectedCheckpoint == 0)
                        {
                            m_UnlockButton.transform.localScale = Vector3.zero;
                        }
                        else
                        {
                            m_UnlockButton.transform.localScale = Vector3.one;
                        }
                    }
                }
                
                //IN CASE OF SURVIVAL
                if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
                {
                    m_Headline.text = "Survival\n" + Account.Instance.SurvivalScore;
                    m_ShuffleButtons.transform.localScale = Vector3.zero;
                    Shuffled = true;
                    ExtraShuffled = true;
                    StageManager.Instance.Stage[10].ExtraShuffled = true;
                    
                    if (!Account.Instance.ProUser)
                    {
                        m_UnlockButton.transform.localScale = Vector3.one;     
                        KeyManager.Instance.Show();
                        
                        if (TigerManager.Instance.Paused)
                        {
                            m_RestartKeys.text = "X" + KeyManager.KeysNum;
                            m_UnlockButton.transform.localScale = Vector3.zero;
                        }
                    }
                    else
                    {
                        m_RestartKeys.text = string.Empty;
                        m_UnlockButton.transform.localScale = Vector3.zero;
                    }
                }
                else
                {
                    // Other modes restore the saved preference, copy it onto every stage and
                    // refresh the buttons.
                    Shuffled = Account.Instance.GetShufflePref() == 1;
                    ExtraShuffled = Account.Instance.GetShufflePref() == 2;
                    if (ExtraShuffled)
                    {
                        Shuffled = true;
                    }
                    
                    for (int i = 0; i < StageManager.Instance.Stage.Length;i++)
                    {
                        StageManager.Instance.Stage[i].Shuffled = Shuffled;
                        StageManager.Instance.Stage[i].ExtraShuffled = ExtraShuffled;
                    }
                    
                    m_Headline.text = "Best : " + Account.Instance.Highscore;
                    
                    SetShuffleButtons();
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// Shows any pending bonus against the current stock, capped at 100 lives and 20 bombs. For
    /// example, 95 lives with a bonus of 10 would exceed 100, so the badge shows +5. At exactly 100
    /// it shows MAX with no next-round note. Stock text colours follow the current transition
    /// colour.
    /// </summary>
    void SetBonusStuff(int lives, int bombs)
    {
		Color color = TransitionManager.Instance.GetColor();
		StageLives.color = color;
		StageBombs.color = color;
		
		if (TigerManager.Instance.BonusLives > 0)
		{
			BonusLivesText.color = color;
			m_BonusLives.transform.localScale = new Vector3(1.2f,1.2f,1f);
			if (lives == 100)
			{
				BonusLivesText.text = "MAX";	
				m_NextLives.text = string.Empty;
			}
			else if (lives + TigerManager.Instance.BonusLives > 100)
			{
				int dif = 100 - lives;
				BonusLivesText.text = "+"+dif;
				m_NextLives.text = "next\nround";
			}
			else
			{
				BonusLivesText.text = "+"+TigerManager.Instance.BonusLives;
				m_NextLives.text = "next\nround";
			}
		}
		else
		{
			m_BonusLives.transform.localScale = Vector3.zero;   
		}
		
		if (TigerManager.Instance.BonusBombs > 0)
		{
			BonusBombsText.color = color;
			m_BonusBombs.transform.localScale = new Vector3(1.2f,1.2f,1f);
			if (bombs == 20)
			{
				BonusBombsText.text = "MAX";	
				m_NextBombs.text = string.Empty;
			}
			else if (bombs + TigerManager.Instance.BonusBombs > 20)
			{
				int dif = 20 - bombs;
				BonusBombsText.text = "+"+dif;
				m_NextBombs.text = "next\nround";
			}
			else
			{
				BonusBombsText.text = "+"+TigerManager.Instance.BonusBombs;
				m_NextBombs.text = "next\nround";
			}
		}
		else
		{
			m_BonusBombs.transform.localScale = Vector3.zero;   
		}
    }
    
    /// <summary>
    /// At 0 the setup closes options, recounts completed stages, recolours to the new stage's first
    /// world and prepares the sign clone. It then decides whether the choice resumes the paused
    /// run. The remaining time slides the old sign out and the clone in at m_SwitchSpeed; at 3.5
    /// that takes about 0.29 s.
    /// </summary>
    void SwitchCheckpoint()
    {
        if (m_LerpTimer == 0)
        {
       		CloseOptions(true);
            //HACK ALERT
            CheckpointsAvailable = 0;
            for (int i = 0; i < StageManager.Instance.Stage.Length; i++)
            {
                if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].FinishScore)
                {
                    CheckpointsAvailable++;
                }
            }
            
            TransitionManager.Instance.ChangeColours(StageManager.Instance.Stage[SelectedCheckpoint].Worlds[0]);

            m_SignClone.SetActive(true);
            
            // m_PreviousCheckpoint is set by CheckIfArrow. Moving forward, the clone starts at
            // full size on the right; moving back, it starts at zero and grows in from the left.
            if (SelectedCheckpoint > m_PreviousCheckpoint)
            {
                m_SignClone.transform.localScale = new Vector3(3.3f,3.3f,1f);
            }
            else
            {
                m_SignClone.transform.localScale = Vector3.zero;   
            }
            
            // A paused run is resumable from the new choice when the player is pro on the run's
            // stage, non-pro with keys on the run's stage, or non-pro with no keys on checkpoint
            // 0. In those cases the clone shows the live score; otherwise it shows the stage's
            // start score.
            if (TigerManager.Instance.Paused)
            {
                if (Lock == LockType.ProVersion && SelectedCheckpoint == TigerManager.Instance.CurrentStage)
                {
                    Debug.Log("pro");
                    m_SignClone.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore + string.Empty;
                    m_ResumeVisible = true;
                }
                else if (Lock != LockType.ProVersion && SelectedCheckpoint == TigerManager.Instance.CurrentStage && KeyManager.KeysNum > 0)
                {
                    if (SelectedCheckpoint != 0)
                    {
                        Debug.Log("hide timers, show restarts");    
                        m_RestartKeys.text = "X" + KeyManager.KeysNum;
                    }
                    m_SignClone.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore + string.Empty;
                    m_ResumeVisible = true;
                }
                else if (Lock != LockType.ProVersion && SelectedCheckpoint == 0 && KeyManager.KeysNum <= 0)
                {
                    Debug.Log("hide timers");
                    m_SignClone.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore +string.Empty;
                    m_ResumeVisible = true;
                }
                else
                {
                    Debug.Log("start score : " + StageManager.Instance.Stage[SelectedCheckpoint].StartScore);
                    Debug.Log("SelectedCheckpoint " + SelectedCheckpoint);
                    m_SignClone.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                    m_ResumeVisible = false;
                }
            }
            else
            {
                m_SignClone.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                m_ResumeVisible = false;
            }
            
            int lives = Account.Instance.GetLivesAtStage(SelectedCheckpoint);
            int bombs = Account.Instance.GetBombsAtStage(SelectedCheckpoint);
			SetBonusStuff(lives,bombs);
            
			if (SelectedCheckpoint > 0)
            {
                m_MenuLb.SetActive(true);
                StageLives.text = lives > 0 ? lives +string.Empty : "X";
                StageBombs.text = bombs > 0 ? bombs + string.Empty : "X";
                if (!Account.Instance.ProUser)
                {
                    KeyManager.Instance.Show();
                }
            }
            else
            {
                KeyManager.Instance.Hide();
            }
            
            SetShuffleButtons();
        }
        
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f,m_LerpTimer + Time.deltaTime * m_SwitchSpeed);   
            
            // For non-pro the unlock button shrinks when the new choice is free or resumes, and
            // grows when it is locked and fresh. Unity's Vector3 != compares approximately, so a
            // button already at its target is left alone.
            if (Lock != LockType.ProVersion)
            {
                if (m_UnlockButton.transform.localScale != Vector3.zero)
                {
                    if (!Locked() || m_ResumeVisible)
                    {
                        m_UnlockButton.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_LerpTimer);
                    }
                    
                }
                
                if (Locked() && m_UnlockButton.transform.localScale != Vector3.one && !m_ResumeVisible)
                {
                    m_UnlockButton.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer);
                }
            }
            
            // Forward: the sign slides left while shrinking and the clone slides in from the
            // right. Leaving checkpoint 0 also brings in the previous arrow and the stock panel.
            // Arriving at the last completed stage removes the next arrow.
            if (SelectedCheckpoint > m_PreviousCheckpoint)
            {
                //MOVE SIGN TO THE PREV POSITION
                m_Sign.transform.position = Vector3.Lerp(m_SignPos, m_PrevPos, m_LerpTimer);
                m_Sign.transform.localScale = Vector3.Lerp(new Vector3(3.3f, 3.3f,1f), Vector3.zero, m_LerpTimer);
                
                //BRING CLONE TO ACTUAL POSITION
                m_SignClone.transform.position = Vector3.Lerp(m_NextPos, m_SignPos, m_LerpTimer);
        
                if (SelectedCheckpoint == 1)
                {
                    m_ArrowPrevious.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(2f, 2f, 1f), m_LerpTimer);
                    m_MenuLb.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one, m_LerpTimer);
                }
                if (SelectedCheckpoint == CheckpointsAvailable)
                {
                    m_ArrowNext.transform.localScale = Vector3.Lerp(new Vector3(2f, 2f, 1f), Vector3.zero, m_LerpTimer);
                }
            }
            else
            {
                //MOVE SIGN TO THE NEXT POSITION
                m_Sign.transform.position = Vector3.Lerp(m_SignPos, m_NextPos, m_LerpTimer);
                
                //BRING CLONE TO ACTUAL POSITION
                m_SignClone.transform.position = Vector3.Lerp(m_PrevPos, m_SignPos, m_LerpTimer);
                m_SignClone.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(3.3f, 3.3f,1f), m_LerpTimer);;
                
                if (SelectedCheckpoint == CheckpointsAvailable - 1)
                {
                    m_ArrowNext.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(2f, 2f, 1f), m_LerpTimer);
                }
                if (SelectedCheckpoint == 0)
                {
                    m_ArrowPrevious.transform.localScale = Vector3.Lerp(new Vector3(2f, 2f, 1f), Vector3.zero, m_LerpTimer);
                    m_MenuLb.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_LerpTimer);
                }   
            }
            
            // While paused, the play and restart buttons slide to match the resume decision.
            // Leaving the resumable choice also grows the shuffle group back in from the left.
            if (TigerManager.Instance.Paused)
            {
                if ((Lock == LockType.ProVersion) || KeyManager.KeysNum > 0)
                {
                    if (SelectedCheckpoint == TigerManager.Instance.CurrentStage && m_PlayButton.transform.localPosition != m_PlayPosition2)
                    {
                        m_PlayButton.transform.localPosition = Vector3.Lerp(m_PlayPosition1, m_PlayPosition2, m_LerpTimer);
                        m_RestartButton.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(3.4f, 3.4f, 1f), m_LerpTimer);
                    }
                    else if (m_PlayButton.transform.localPosition != m_PlayPosition1)
                    {
                        m_PlayButton.transform.localPosition =  Vector3.Lerp(m_PlayPosition2, m_PlayPosition1, m_LerpTimer);   
                        m_RestartButton.transform.localScale = Vector3.Lerp(new Vector3(3.4f, 3.4f, 1f), Vector3.zero, m_LerpTimer);
                        m_ShuffleButtons.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer);
                        m_ShuffleButtons.transform.localPosition = Vector3.Lerp(new Vector3(-15f,0f,0f),Vector3.zero, m_LerpTimer);
                    }
                }
                else if (Lock != LockType.ProVersion && KeyManager.KeysNum <= 0)
                {   
                    if (SelectedCheckpoint == 0 && m_PlayButton.transform.localPosition != m_PlayPosition2)
                    {
                        m_PlayButton.transform.localPosition = Vector3.Lerp(m_PlayPosition1, m_PlayPosition2, m_LerpTimer);
                        m_RestartButton.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(3.4f, 3.4f, 1f), m_LerpTimer);
                    }
                    else if (m_PlayButton.transform.localPosition != m_PlayPosition1)
                    {  
                        m_PlayButton.transform.localPosition =  Vector3.Lerp(m_PlayPosition2, m_PlayPosition1, m_LerpTimer);   
                        m_RestartButton.transform.localScale = Vector3.Lerp(new Vector3(3.4f, 3.4f, 1f), Vector3.zero, m_LerpTimer);
                        m_ShuffleButtons.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_LerpTimer);
                        m_ShuffleButtons.transform.localPosition = Vector3.Lerp(new Vector3(-15f,0f,0f),Vector3.zero, m_LerpTimer);
                    }
                }
            }
        }
        
        // At the end the real sign takes the clone's place. It gets its final text by the same
        // resume rule, then snaps back to the rest position and full size, and the clone is hidden
        // by scale.
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 0 ;   
            CurrentAction = MenuAction.Idle;
            
            if (TigerManager.Instance.Paused)
            {
                if  ( ((Lock == LockType.ProVersion) && SelectedCheckpoint == TigerManager.Instance.CurrentStage) 
                  || (Lock != LockType.ProVersion && SelectedCheckpoint == 0 && KeyManager.KeysNum <= 0) || (SelectedCheckpoint == TigerManager.Instance.CurrentStage && KeyManager.KeysNum > 0))
                {
                    m_Sign.GetComponentInChildren<tk2dTextMesh>().text = HUDManager.Instance.CurrentScore+string.Empty;
                }
                else
                {
                    m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                }
            }
            else
            {
                m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
            }
            
            m_Sign.transform.position = m_SignPos;
            m_Sign.transform.localScale = new Vector3(3.3f,3.3f,1);
            
            
            m_SignClone.transform.localScale = Vector3.zero;
        }
    }
    
    /// <summary>
    /// This shows the fade pattern every screen change uses. The overlay goes from clear to black;
    /// at exactly 1 the screens are swapped while nothing is visible; then the timer jumps to 1.1
    /// so the swap runs once, and the overlay fades back. The jump skips the first tenth, so
    /// fade-out starts at 90% opacity.
    /// </summary>
    public void GoToShop()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
		
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
            ActivateMenu(false);
            ShopManager.Instance.ActivateShop(true);
        }
		
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
		
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
        }
    }
    
    void ReturnFromShop()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            ShopManager.Instance.ActivateShop(false);
            m_LerpTimer = 1.1f; 
            ActivateMenu(true);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
            
        }
        
        if (m_LerpTimer == 2)
        {
            CurrentMenu = OpenMenu.Main;
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
        }
    }
    
    
    /// <summary>
    /// The entry point for other managers: resets the shared timer so the transition starts
    /// cleanly, then hands control to Update.
    /// </summary>
    public void OpenMiniGame()
    {
        m_LerpTimer = 0f;
        CurrentAction = MenuAction.GoToMiniGame;
    }
    
    void GoToMiniGame()
    {
        // If the camera overlay is already black, the fade-in is skipped by jumping straight to
        // the swap step.
        if (m_LerpTimer == 0 && CameraManager.IsBlack)
        {
            m_LerpTimer = 1;
        }
        
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        // Closes whichever screen the mini game was opened from (shop or ball factory), hides the
        // menu and activates the mini game while the screen is black.
        if (m_LerpTimer == 1)
        {
            CameraManager.IsBlack = false;
            if (CurrentMenu == OpenMenu.Shop)
            {
                ShopManager.Instance.ActivateShop(false);
            }
            else if (CurrentMenu == OpenMenu.BallFactory)
            {
                BallManager.Instance.OpenFactory(false);
                BallManager.Instance.BallMenu.SetActive(false);
                MainBall.SetActive(false);
            }
            CurrentMenu = OpenMenu.MiniGame;
            ActivateMenu(false);
            MinigameManager.Instance.Activate(true);
            
            m_LerpTimer = 1.01f; 
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            GameManager.CurrentGameState = GameManager.GameState.MiniGame;
        }
    }
    
    void CloseMiniGame()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        // The ball is put back at its menu spot and reattached under the menu balls before the
        // menu is reactivated.
        if (m_LerpTimer == 1)
        {
            MainBall.transform.position = new Vector3(-21f, -4.6f, -4.5f);
            ParentBall(true);
            MinigameManager.Instance.Activate(false);
            GameManager.CurrentGameState = GameManager.GameState.Menu;
            
            ActivateMenu(true);
            m_LerpTimer = 1.1f; 
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            CurrentMenu = OpenMenu.Main;
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
        }
    }
    void GoToStats()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
		
        // Builds the stats text while the screen is black. Counts use the same comma grouping as
        // SetupCoinsText, and one is added to BallsUncovered before display. The time text is
        // cleared so the Clock button starts in its hidden state.
        if (m_LerpTimer == 1)
        {
            string bestCoinsString = Account.Instance.GetBestCoins().ToString();
            for (int i = bestCoinsString.Length - 3; i > 0; i-=3  )
            {
                bestCoinsString = bestCoinsString.Insert(i,",");
            }
            
            string shotsString = Account.Instance.GetShots().ToString();
            for (int i = shotsString.Length - 3; i > 0; i-=3  )
            {
                shotsString = shotsString.Insert(i,",");
            }
            
            m_StatsText.text = "BEST SCORE : " + Account.Instance.Highscore + 
                "\nSPOTS DISCOVERED : " + Account.Instance.GetSpots() + "/100" +  
                "\nBALLS UNCOVERED : " + (Account.Instance.BallsUncovered()+1) + "/30" + 
                "\nMOST COINS IN A RUN : " + bestCoinsString +
                "\nBEST COMBO : x" + Account.Instance.GetBestCombo() + 
                "\nSHOTS MISSED : " + Account.Instance.GetShotsMissedPercent() + "%";
                
            m_TimeText.text = string.Empty;
            
            m_Stats.SetActive(true);
            
            m_LerpTimer = 1.1f;
            
            
            ActivateMenu(false);
            m_BackButton.SetActive(true);
        }
		
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.Stats;
        }
    }

    void ReturnFromStats()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        // All three panels are hidden, because the back button may have moved the player between
        // stats, credits and sound credits.
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
            ActivateMenu(true);
          
            m_Stats.SetActive(false);
            m_Credits.SetActive(false);
            m_SfxCredits.SetActive(false);
            
            CloseOptions(true);
            m_BackButton.SetActive(false);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
            
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.Main;
        }
    }
    
    void GoToRank()
    {
         if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
		
        if (m_LerpTimer == 1)
        {
            m_LeaderboardMenu.SetActive(true);
            ActivateMenu(false);
            m_LerpTimer = 1.1f; 
            m_BackButton.SetActive(true);
        }
		
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
		
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.Rank;
        }
    }
    
    void ReturnFromRank()
    {		
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
            ActivateMenu(true);
			m_LeaderboardMenu.SetActive(false);
            m_BackButton.SetActive(false);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
            
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.Main;
        }
    }

    void GoToCheckpoints()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        // In Free Throws the ball is detached from the menu, so it stays active when
        // ActivateMenu(false) deactivates the menu hierarchy.
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
        
            StageManager.Instance.ActivateCheckpoints(true);
                  
            Debug.Log("MODE : " + TigerManager.Instance.CurrentMode );
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows)
            {
                ParentBall(false);
                
            }                  
            ActivateMenu(false);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            // Both the game state and CurrentMenu switch only after the fade ends, so input keeps
            // going to the old screen until then.
            GameManager.CurrentGameState = GameManager.GameState.Checkpoints;
            CurrentMenu = OpenMenu.Checkpoints;
        }
    }
    
    void ReturnFromCheckpoints()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
            
            StageManager.Instance.ActivateCheckpoints(false);
            
            // The ball is reattached unconditionally, which also covers modes where it was never
            // detached.
            ParentBall(true);
            
            ActivateMenu(true);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            GameManager.CurrentGameState = GameManager.GameState.Menu;
            Debug.Log("switched to menu");
            CurrentMenu = OpenMenu.Main;
        }
    }
    
    void GoToBallMenu()
    {
	    if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            // The ball manager is initialised the first time this screen opens.
            if (!GameManager.BallsDone)
            {
                BallManager.Instance.Init();
            }
            
            
            ParentBall(false);
            
            ActivateBackButton(true);
            
            m_LerpTimer = 1.1f; 
            BallManager.Instance.BallMenu.SetActive(true);
            ActivateMenu(false);
        }
        
        if (m_LerpTimer > 1)
        {
            //HACK
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            GameManager.CurrentGameState = GameManager.GameState.Balls;
            CurrentMenu = OpenMenu.Balls;
        }
    }
    
    void ReturnFromBallMenu()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            ParentBall(true);
            BallManager.Instance.OpenFactory(false);
            m_LerpTimer = 1.1f; 
            BallManager.Instance.BallMenu.SetActive(false);
            
            // Just to be safe
            ShopManager.Instance.TotalCoins.transform.parent = ShopManager.Instance.Store.transform;
            
            // When the ball menu was opened from the checkpoint map, leaving it goes back to the
            // map instead of the main menu. The flag is cleared only at the end of the fade.
            if (StageManager.Instance.ClickedOnBall)
            {
                ParentBall(false);
                StageManager.Instance.ActivateCheckpoints(true);
            }
            else
            {
                ActivateMenu(true);
            }
        }
        
        if (m_LerpTimer > 1)
        {
            //HACK
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            if (StageManager.Instance.ClickedOnBall)
            {
                StageManager.Instance.ClickedOnBall = false;
                CurrentMenu = OpenMenu.Checkpoints;
                GameManager.CurrentGameState = GameManager.GameState.Checkpoints;
            }
            else
            {
                CurrentMenu = OpenMenu.Main;
                GameManager.CurrentGameState = GameManager.GameState.Menu;
                Debug.Log("switched to menu");
            }
        }
    }
    
     
    private void GoToProScreen()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            // The store library is initialised on the first visit, so purchase and restore buttons
            // on this screen have a store to talk to.
            if (!Soomla.Store.SoomlaStore.Initialized)
            {
                Soomla.Store.SoomlaStore.Initialize(new Soomla.Store.Example.StoreItems());
            }
            m_ProScreen.SetActive(true);
            ActivateMenu(false);
            m_LerpTimer = 1.1f; 
            m_BackButton.SetActive(true);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.ProScreen;
        }
    }
    
    void ReturnFromProScreen()
    {
        
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed); 
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0,0,0,0),Color.black,m_LerpTimer);
        }
        
        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f; 
            ActivateMenu(true);
            m_ProScreen.SetActive(false);
            m_BackButton.SetActive(false);
        }
        
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_BlinkSpeed);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0,0,0,0), m_LerpTimer - 1);
            
        }
        
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            CurrentAction = MenuAction.Idle;
            CurrentMenu = OpenMenu.Main;
        }
    }
     
    #region SETMODE    
    
    /// <summary>
    /// Sets up HighScore mode: checkpoint 0, unpaused, coin-related buttons visible (unlock only
    /// for non-pro), green headline, world-0 colours, then a full menu rebuild.
    /// </summary>
    void SetHighscoreMode()
    {
        SelectedCheckpoint = 0;
        //UNPAUSE
        TigerManager.Instance.Paused = false;
        TigerManager.Instance.CurrentMode = TigerManager.GameMode.HighScore;
        m_ModeText = "Best : " + Account.Instance.Highscore;
        
        //COIN DISPLAY
        m_MainSign.SetActive(true);
        LeaderboardIcon.SetActive(true);
        m_ShopButton.SetActive(true);
		if(!Account.Instance.ProUser){
        m_UnlockButton.SetActive(true);}
    
        m_Headline.color = new Color(0.2734375f,0.734375f,0f);
        m_Headline.color2 = m_Headline.color;
        
        TransitionManager.Instance.ChangeColours(0);
        ActivateMenu(true);
    }
    
    /// <summary>
    /// Resets world, level and stage order before switching, so Free Throws always starts from the
    /// first world. The mode alert stays lit only while Survival is unlocked but unseen.
    /// </summary>
    void SetFreeThrowsMode()
    {
        m_NewBest.text = string.Empty;
        m_ModeAlert.SetActive(false);
        
        if (m_SurvivalUnlocked && !m_SurvivalSeen)
        {
            m_ModeAlert.SetActive(true);   
        }
        
        if (!m_ModeSwitched)
        {
            Account.Instance.SetSwitchedMode();
            m_ModeSwitched = true;
        }
        
        SelectedCheckpoint = 0;
        TigerManager.Instance.CurrentWorld= 0;
        TigerManager.Instance.CurrentLevel = 0;
        TigerManager.Instance.Paused = false;
        StageManager.Instance.SetupStages();
        StageManager.Instance.RestoreWorldOrder();
        TigerManager.Instance.CurrentMode = TigerManager.GameMode.FreeThrows;
        m_ModeText = "Free Throws";
        
        //COIN DISPLAY
        m_MainSign.SetActive(false);
        LeaderboardIcon.SetActive(false);
        m_ShopButton.SetActive(false);
        m_UnlockButton.SetActive(false);
        ActivateMenu(true);
    }
    
    
    void SetSurvivalMode()
    {
        // The first entry to Survival grants the starting key count and records that Survival has
        // been seen, which clears the new-mode alerts for good.
        if (!m_SurvivalSeen)
        {
            KeyManager.KeysNum = KeyManager.Instance.START_KEYS;
            m_SurvivalSeen = true;
            Account.Instance.SetSurvivalSeen();
        }
        
        m_NewBest.text = string.Empty;
        m_ModeAlert.SetActive(false);
        m_NewModeAlert.SetActive(false);
        if (!m_ModeSwitched)
        {
            Account.Instance.SetSwitchedMode();
            m_ModeSwitched = true;
        }
        
        SelectedCheckpoint = 0;
        TigerManager.Instance.CurrentWorld= 0;
        TigerManager.Instance.CurrentLevel = 0;
        
        TigerManager.Instance.Paused = false;
        StageManager.Instance.SetupStages();
        StageManager.Instance.RestoreWorldOrder();
        TigerManager.Instance.CurrentMode = TigerManager.GameMode.Survival;
        m_ModeText = "Survival\n" + Account.Instance.SurvivalScore;
        //COIN DISPLAY
        m_MainSign.SetActive(false);
        LeaderboardIcon.SetActive(true);
        m_ShopButton.SetActive(false);
        
        if (!Account.Instance.ProUser)
        {
            m_UnlockButton.transform.localScale = Vector3.one;
            m_UnlockButton.SetActive(true);
        }
        
        m_Headline.color = new Color(0f,1f,0f);
        m_Headline.color2 = new Color(1f,0.5078125f,0f);
        
        // Random.Range with int arguments excludes the maximum, so the menu takes the colours of a
        // world from 0 to 19.
        int world = UnityEngine.Random.Range(0,20);
        TransitionManager.Instance.ChangeColours(world);
        ActivateMenu(true);
    }
    #endregion
    
    /// <summary>
    /// Starts a new run from the selected checkpoint. If it is locked and no keys remain, it
    /// requests the unlock pulse; in paused Survival it does nothing at all. Otherwise it unpauses,
    /// spends a key when locked, applies shuffling for HighScore and challenge runs, and starts
    /// play. Free Throws goes to the checkpoint map instead of straight into play.
    /// </summary>
    public void Restart()
    {
        CloseOptions(true);
        AudioManager.Instance.PlayClick();
        
        if (Locked() && KeyManager.KeysNum == 0)
        {
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
            {
                if (TigerManager.Instance.Paused)
                {
                    Debug.Log("return");
                    return;
                }
            }
            
            m_ScaleProButton = true;
            return;
        }
        
        TigerManager.Instance.Paused = false;
        if (Locked() && KeyManager.KeysNum > 0)
        {   
            Debug.Log("remove key");
            KeyManager.Instance.RemoveKey();
            if (SelectedCheckpoint != 0)
            {
                m_RestartKeys.text = "X" + KeyManager.KeysNum;
            }
        }
        
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore || TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge)
        {
            // Plain shuffle re-randomises on each restart. The first restart after a toggle keeps
            // the toggle's order instead. Stages 0 to 3 are shuffled only once the highscore
            // reaches their StartScore plus 10; later stages always are.
            if (!ExtraShuffled)
            {
                if (m_ClickedShuffle || TigerManager.Instance.Paused)
                {
                    m_ClickedShuffle = false;
                }
                else if (Shuffled)
                {
                    for (int i = 0; i < StageManager.Instance.Stage.Length; i++)
                    {
                        if (i < 4)
                        {
                            if (Account.Instance.Highscore >= (StageManager.Instance.Stage[i].StartScore + 10))
                            {
                                StageManager.Instance.ShuffleStage(i);
                            }
                        }
                        else if (!ExtraShuffled)
                        {
                            StageManager.Instance.ShuffleStage(i);
                        }
                    }
                }
            }
        }
        
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore || TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge)
        {
            // With extra, each of stages 0 to 3 is marked extra once its FinishScore is reached,
            // or shuffled once its StartScore plus 10 is reached. For example, with StartScore 0,
            // FinishScore 25 and a highscore of 20, the stage is shuffled but not extra. Stages
            // from 4 on are always extra.
            if (ExtraShuffled)
            {
                for (int i = 0; i < StageManager.Instance.Stage.Length;i++)
                {
                    if (i < 4)
                    {
                        if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].FinishScore)
                        {
                            StageManager.Instance.Stage[i].ExtraShuffled = true;
                        }
                        else if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].StartScore + 10)
                        {
                            StageManager.Instance.ShuffleStage(i);
                            StageManager.Instance.Stage[i].Shuffled = true;
                        }
                    }
                    else
                    {
                        StageManager.Instance.Stage[i].ExtraShuffled = true;
                    }
                }
            }
        }
        
        
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows)
        {
            // The timer is not reset here. GoToCheckpoints relies on it being 0, which holds
            // because Restart is reached from Idle input.
            CurrentAction = MenuAction.GoToCheckpoints;
            TigerManager.Instance.CurrentWorld= StageManager.Instance.Stage[SelectedCheckpoint].Worlds[0];
            TigerManager.Instance.CurrentLevel = 0;
        }
        else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
        {
            CameraManager.Instance.SetState(CameraManager.State.GoToGame);
            m_Headline.text = "Survival\n" + Account.Instance.SurvivalScore;
            AudioManager.Instance.Play(AudioManager.GameAudio.Reload, 0f);
        }
        else
        {
            CameraManager.Instance.SetState(CameraManager.State.GoToGame);
            m_Headline.text = "Best : " + Account.Instance.Highscore;
            AudioManager.Instance.Play(AudioManager.GameAudio.Reload, 0f);
        }
    }
    
    
    
    void Resume()
    {
        AudioManager.Instance.PlayClick();
        CameraManager.Instance.SetState(CameraManager.State.GoToGame);
        TransitionManager.Instance.ChangeColours(TigerManager.Instance.CurrentWorld);
    }
    
    /// <summary>
    /// CheckMouse calls this on every frame the button is held, but it acts only while Idle. A held
    /// arrow therefore steps again as soon as each slide finishes, and each step raises
    /// m_SwitchSpeed. The raycast reaches 100 units.
    /// </summary>
    void CheckIfArrow()
    {
        Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f))
        {
            switch (hit.collider.name)
            {
            case("ARROW_NEXT"):
                
                if (CurrentAction == MenuAction.Idle)
                {
                    if (!m_StageArrowSeen)
                    {
                        Account.Instance.SetStageArrowViewed();
                        m_StageArrowSeen = true;
                    }
                    m_PreviousCheckpoint = SelectedCheckpoint;
                    SelectedCheckpoint++;
                    // The click itself is clamped to 10; the next arrow's visibility is what keeps
                    // it within completed stages.
                    SelectedCheckpoint = Mathf.Min(10,SelectedCheckpoint);
                    CheckpointPosition = SelectedCheckpoint;
                    AudioManager.Instance.Play(AudioManager.GameAudio.Switch, 0f);
                    CurrentAction = MenuAction.SwitchCheckpoint;
                    m_SwitchSpeed += 0.75f;
                    
                    
                }
                break;
            case("ARROW_PREVIOUS"):
                
                if (CurrentAction == MenuAction.Idle)
                {
                    if (!m_StageArrowSeen)
                    {
                        Account.Instance.SetStageArrowViewed();
                        m_StageArrowSeen = true;
                    }
                    m_PreviousCheckpoint = SelectedCheckpoint;
                    SelectedCheckpoint--;
                    SelectedCheckpoint = Mathf.Max(0,SelectedCheckpoint);
                    CheckpointPosition = SelectedCheckpoint;
                    AudioManager.Instance.Play(AudioManager.GameAudio.Switch, 0f);
                    CurrentAction = MenuAction.SwitchCheckpoint;
                    m_SwitchSpeed += 0.75f;
                }
                break;
            }
        }
    }
    
    void CheckMouse()
    {   
        // Escape on the main menu quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();   
        }
        
        if (Input.GetMouseButton(0))
        {
            CheckIfArrow();
        }
        
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f))
            {                
                // The ball is matched by tag before the name switch, so any object tagged
                // MenuBalls opens the ball menu whatever its name.
                if (hit.collider.tag == "MenuBalls")
                {   
                    CloseOptions(true);
                    AudioManager.Instance.PlayClick();
                    m_LerpTimer = 0f;
                    if (!m_BallsSeen)
                    {
                        Account.Instance.SetBallsViewed();
                        m_BallsSeen = true;
                    }
                    CurrentAction = MenuAction.GoToBalls;
                    return;
                }
                
                switch (hit.collider.name)
                {
                case("PLAY"):
                    CloseOptions(true);
                    if (m_ResumeVisible)
                    {
                        Resume();
                    }
                    else
                    {
                        Restart ();
                    }
                    break;
                    
                case("SIGN"):
                    CloseOptions(true);
                    AudioManager.Instance.PlayClick();
                    m_LerpTimer = 0f;
                    CurrentAction = MenuAction.GoToCheckpoints;
                    break;
                case("RESTART"):
                    Restart();
                    break;
                case("SHUFFLE"):
                    if (!m_ShuffleSeen)
                    {
                        Account.Instance.SetShuffleViewed();
                        m_ShuffleSeen = true;
                    }
                    m_ClickedShuffle = true;
                    // Toggling shuffle during a pause abandons the paused run: resume is withdrawn
                    // and the sign goes back to the start score.
                    if (TigerManager.Instance.Paused)
                    {   
                        SetResumeButton(false);
                        AudioManager.Instance.Play(AudioManager.GameAudio.Reload, 0f);
                        AudioManager.Instance.PlayClick();
                        Debug.Log("Unpause");
                        TigerManager.Instance.Paused = false;
                        m_Sign.GetComponentInChildren<tk2dTextMesh>().text = StageManager.Instance.Stage[SelectedCheckpoint].StartScore+string.Empty;
                    }
                    // A toggle always clears extra. Turning shuffle off restores the original
                    // stage order and clears every stage's flags. Turning it on shuffles the same
                    // stages that Restart would.
                    Shuffled = !Shuffled;
                    ExtraShuffled = false;
                    SetShuffleButtons();
                    
                    
                    if (!Shuffled)
                    {
                        Account.Instance.SetShufflePref(0);
                        AudioManager.Instance.Play(AudioManager.GameAudio.ShuffleOff, 0f);
                        StageManager.Instance.SetupStages();
                        StageManager.Instance.RestoreWorldOrder();
                        
                        for (int i = 0; i < StageManager.Instance.Stage.Length;i++)
                        {
                            StageManager.Instance.Stage[i].Shuffled = false;   
                            StageManager.Instance.Stage[i].ExtraShuffled = false;
                        }
                    }
                    else
                    {
                        Account.Instance.SetShufflePref(1);
                        AudioManager.Instance.PlayClick();
                        AudioManager.Instance.Play(AudioManager.GameAudio.ShuffleOn, 0f);
                        for (int i = 0; i < StageManager.Instance.Stage.Length; i++)
                        {
                            if (i < 4)
                            {
                                if (Account.Instance.Highscore >= (StageManager.Instance.Stage[i].StartScore + 10))
                                {
                                    StageManager.Instance.ShuffleStage(i);
                                    StageManager.Instance.Stage[i].Shuffled = true;
                                }
                            }
                            else
                            {
                                StageManager.Instance.ShuffleStage(i);
                                StageManager.Instance.Stage[i].Shuffled = true;
                            }
                        }
                    }
                    TransitionManager.Instance.ChangeColours(StageManager.Instance.Stage[SelectedCheckpoint].Worlds[0]);
                    break;
                case("EXTRA_SHUFFLE"):
                    if (!m_ExtraSeen)
                    {
                        Account.Instance.SetShuffleViewed();
                        Account.Instance.SetExtraViewed();
                        m_ExtraSeen = true;
                        m_ShuffleSeen = true;
                    }
                    
                    // Extra resets the order here and colours the menu from one of the stage's
                    // first five worlds, so each stage needs at least five. Restart applies the
                    // extra flags to the stages.
                    StageManager.Instance.SetupStages();
                    StageManager.Instance.RestoreWorldOrder();
                    TransitionManager.Instance.ChangeColours(StageManager.Instance.Stage[SelectedCheckpoint].Worlds[UnityEngine.Random.Range(0,5)]);
                    Shuffled = true;
                    ExtraShuffled = true;
                    Account.Instance.SetShufflePref(2);
                    SetShuffleButtons();
                    foreach (ParticleSystem P in m_ExtraParticles)
                    {
                        P.Play();   
                    }
                    AudioManager.Instance.PlayClick();
                    AudioManager.Instance.Play(AudioManager.GameAudio.ExtraOn, 0f);
                    
                    break;
                case("ChangeMode"):
                    CloseOptions(true);
                    RotateScript.ModesPressed = true;
                    AudioManager.Instance.PlayClick();
                    CurrentAction = MenuAction.ModeSwitch;
                    break;
                    	
                case("UNLOCK"):
                    CloseOptions(true);
                    CurrentAction = MenuAction.GoToProScreen;
                    AudioManager.Instance.PlayClick();
                    break; 
                    
                case("REVIEW_BUTTON"):
                    AudioManager.Instance.PlayClick();
                    // Routes through Instance, which is this same object once created.
                    Instance.SendToRatePage();
                    break;
                case ("SHOP"):
                {
                    CloseOptions(true);
                    AudioManager.Instance.PlayClick();
                    CurrentAction = MenuAction.GoToShop;
                    break;
                }
                case ("LeaderboardIcon"):
                {
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.Leaderboard);
                    
                    AudioManager.Instance.PlayClick();
                    // In Survival the icon opens the platform leaderboard, logging in first if
                    // needed; in other modes it opens the rank screen.
                    if ( TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival)
                    {
                        if (!GooglePlayManager.Instance.LoggedIn)
                        {
                            GooglePlayManager.Instance.Login();
                        }
                        else
                        {
                            GooglePlayManager.Instance.ShowSurvivalLeaderboard();   
                        }
                    }
                    else
                    {
                        CurrentAction = MenuAction.GoToRank;
                        AudioManager.Instance.PlayClick();
                    }
                    break;
                }
                case ("OptionsButton"):
                {
                    m_SkipTrack.SetActive(false);
                    if (CurrentMenu == OpenMenu.Options)
                    {
                        AudioManager.Instance.PlayClick();
                        CloseOptions(true);
                    }
                    else
                    {
                        AudioManager.Instance.PlayClick();
                        CloseOptions(false);
                    }
                    break;
                }
                }
            }
        }
    }
    
    /// <summary>
    /// Marks a review and adds one bought life, then opens a store review page. It neither records
    /// the review on the account nor grants permanent lives.
    /// </summary>
    void TestRate ()
	{
        HUDManager.Instance.JustReviewed = true;
        ShopManager.Instance.BoughtLives++;
        Application.OpenURL ("https://itunes.apple.com/app/viewContentsUserReviews?id=APP_STORE_ID");
    }

    /// <summary>
    /// Rewards a review: one bought life, the review flag, one extra permanent life written
    /// straight to PlayerPrefs, and one life at every stage up to the highest started one. For
    /// example, StartScores 0, 20 and 45 with a highscore of 30 give a maxStage of 1, so stages 0
    /// and 1 each gain a life.
    /// </summary>
    public void SendToRatePage ()
	{
        ShopManager.Instance.BoughtLives++;
        Account.Instance.SetReviewTrue ();
        HUDManager.Instance.JustReviewed = true;
        int maxStage = 0;
		for (int i = 0; i < StageManager.Instance.Stage.Length; i++) {
			if (Account.Instance.Highscore >= StageManager.Instance.Stage[i].StartScore) {
				maxStage = i;
			}
		}
        PlayerPrefs.SetInt ("PERMANENT_LIVES", Account.Instance.PermanentLives () + 1);
        
        for (int ii = 0; ii <= maxStage; ii++) 
        {
            Account.Instance.AddPermanentsAtStage (ii, 1, 0);
        }
		ShowReviewButton (false);
        Application.OpenURL ("market://details?id=com.Soltatec.TigerBall");
    }

    
    /// <summary>
    /// Handles input on every screen other than main and options, where Escape means back. Purchase
    /// and restore clicks show the loading state before calling the store. Each platform-service
    /// button logs in first when not logged in. PlayIcon starts a second if-chain, so it is checked
    /// even after a match in the first chain.
    /// </summary>
    void CheckBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackButton();
        }
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                if (hit.collider.name == "BACKBUTTON")
                {
                    HandleBackButton();
                }
                else if (hit.collider.name == "InfoButton")
                {
                    AudioManager.Instance.PlayClick();
                    m_Stats.SetActive(false);
                    m_Credits.SetActive(true);
                    m_SfxCredits.SetActive(false);
                    CurrentMenu = OpenMenu.Credits;
                }
                else if (hit.collider.name == "SFX")
                {
                    AudioManager.Instance.PlayClick();
                    m_Credits.SetActive(false);
                    m_SfxCredits.SetActive(true);
                    CurrentMenu = OpenMenu.Sfx;
                }
                else if (hit.collider.name == "Contact")
                {
                    AudioManager.Instance.PlayClick();
                    Application.OpenURL ("mailto:contact@studio.example?subject=Hello!&body=Hi!");
                }
                else if (hit.collider.name == "Rate")
                {
                    AudioManager.Instance.PlayClick();
                    Application.OpenURL ("market://details?id=com.Soltatec.TigerBall");
                }
                else if (hit.collider.name == "Clock")
                {
                    AudioManager.Instance.PlayClick();
                    if (m_TimeText.text == string.Empty)
                    {
                        m_TimeText.text = "TIME PLAYED\n" + Account.Instance.GetTimePlayed();
                    }
                    else
                    {
                        m_TimeText.text = string.Empty;   
                    }
                }
                else if (hit.collider.name == "GET_PRO")
                {
                    CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.ProButton);
                
                    AudioManager.Instance.PlayClick();
                    ShopManager.Instance.BuyPro(); 
                }
                else if (hit.collider.name == "RESTORE_PURCHASE")
                {
                    CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.RestoreButton);
                
                    AudioManager.Instance.PlayClick();
                    Soomla.Store.SoomlaStore.RestoreTransactions();
                }    

                if (hit.collider.name == "PlayIcon")
                {
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.PlayIcon);
                    
                    AudioManager.Instance.PlayClick();
                    if (!GooglePlayManager.Instance.LoggedIn) 
                    {
                        GooglePlayManager.Instance.Login();
                    }
                    else
                    {
                        GooglePlayManager.Instance.SignOut();
                    }
                }
                else if (hit.collider.name == "GoogleLb")
                {
                    AudioManager.Instance.PlayClick();
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.GoogleLb);
                    
                    if (!GooglePlayManager.Instance.LoggedIn) 
                    {
                        GooglePlayManager.Instance.Login();
                    }
                    else
                    {
                        GooglePlayManager.Instance.ShowLeaderboard();
                    }
                }
                else if (hit.collider.name == "GoogleAchiev")
                {
                    AudioManager.Instance.PlayClick();
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.GoogleAchiev);
                
                    if (!GooglePlayManager.Instance.LoggedIn) 
                    {
                        GooglePlayManager.Instance.Login();
                    }
                    else
                    {
                        Social.ShowAchievementsUI();
                    }
                }
                else if (hit.collider.name == "Save")
                {
                    AudioManager.Instance.PlayClick();
                    GooglePlayManager.Instance.Save();
                }
                else if (hit.collider.name == "Load")
                {
                    AudioManager.Instance.PlayClick();
                    GooglePlayManager.Instance.ShowSaves();
                }
            }
        }
    }
    
    /// <summary>
    /// Back navigation by screen. A shop or checkpoint map opened from a paused game returns
    /// straight to play. The coin shop only raises a flag for ShopManager. The mini game returns
    /// only when it allows it. Sound credits go to credits, then to stats, then to the menu. Back
    /// is ignored while the ball factory is bringing a box.
    /// </summary>
    void HandleBackButton()
    {
        switch (CurrentMenu)
            {
            case(OpenMenu.Shop):
                AudioManager.Instance.PlayClick();
                if (HUDManager.Instance.WentToShop)
                {
                    CameraManager.Instance.SetState(CameraManager.State.GoToGame);
                    HUDManager.Instance.WentToShop = false;
                    AdsManager.Instance.ActivateBox(false);
                }
                else
                {
                    CurrentAction = MenuAction.ReturnFromShop;
                }
                break;
            case(OpenMenu.CoinShop):
                AudioManager.Instance.PlayClick();
                ShopManager.Instance.ReturnFromCoinShop = true;
                break;
			case(OpenMenu.MiniGame):
                    
                    if (MinigameManager.Instance.CanReturn())
                    {
                        AudioManager.Instance.PlayClick();
                        CurrentAction = MenuAction.ReturnFromMiniGame;
                    }
                break;
            case(OpenMenu.Stats):
                AudioManager.Instance.PlayClick();
                CurrentAction = MenuAction.ReturnFromStats;
                break;
            case(OpenMenu.ProScreen):
                AudioManager.Instance.PlayClick();
                CurrentAction = MenuAction.ReturnFromProScreen;
                break; 
            case(OpenMenu.Sfx):
                AudioManager.Instance.PlayClick();
                m_Credits.SetActive(true);
                m_SfxCredits.SetActive(false);
                m_Stats.SetActive(false);
                CurrentMenu = OpenMenu.Credits;
                break; 
            case(OpenMenu.Credits):
                AudioManager.Instance.PlayClick();
                m_Credits.SetActive(false);
                m_SfxCredits.SetActive(false);
                m_Stats.SetActive(true);
                CurrentMenu = OpenMenu.Stats;
                break; 
            case(OpenMenu.Checkpoints):
                AudioManager.Instance.PlayClick();
                if (HUDManager.Instance.WentToCheckpoints && TigerManager.Instance.Paused)
                {
                    CameraManager.Instance.SetState(CameraManager.State.GoToGame);
                    HUDManager.Instance.WentToCheckpoints = false;
                    TransitionManager.Instance.ChangeColours(TigerManager.Instance.CurrentWorld);
                }
                else
                {
                    CurrentAction = MenuAction.ReturnFromCheckpoints;
                }
                break;
            case (OpenMenu.Rank):
                AudioManager.Instance.PlayClick();
                CloseOptions(true);
                CurrentAction = MenuAction.ReturnFromRank;
                break;
            case(OpenMenu.Balls):
                AudioManager.Instance.PlayClick();
                CurrentAction = MenuAction.ReturnFromBalls;
                break;
            case(OpenMenu.BallFactory):
                if (BallManager.Instance.BringingBox)
                {
                    return;
                }
                AudioManager.Instance.PlayClick();
                BallManager.Instance.ReturnFromFactory();
                break;
            }
    }
    
    /// <summary>
    /// Buttons on the options panel. A release that hits no collider closes the panel. Turning
    /// music off takes two clicks: the first reveals the skip-track button, the second mutes.
    /// Stored flags use 0 for on and 1 for off, as SetSoundOptions expects.
    /// </summary>
    void CheckOptions()
    {
        
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                switch (hit.collider.name)
                {
                case ("StatsButton"):
                    if (!m_StatsSeen)
                    {
                        Account.Instance.SetStatsViewed();
                        m_StatsSeen = true;
                    }
                    AudioManager.Instance.PlayClick();
                    CurrentAction = MenuAction.GoToStats;
                    break;
                case ("MusicOff"):
                    AudioManager.Instance.PlayClick();
                    Account.Instance.SetMusicOff (0);
                    Analysis.SetVolume (1f);
                    m_MusicOff.SetActive (false);
                    m_MusicOn.SetActive (true);
                    break;
                    
                case ("MusicOn"):
                    AudioManager.Instance.PlayClick();
                    if (!m_SkipTrack.activeSelf)
                    {
                        m_SkipTrack.SetActive(true);
                    }
                    else
                    {
                        m_SkipTrack.SetActive(false);
                        Account.Instance.SetMusicOff (1);
                        Analysis.SetVolume (0f);
                        m_MusicOff.SetActive (true);
                        m_MusicOn.SetActive (false);
                    }
                    break;
                case ("SkipTrack"):
                    AudioManager.Instance.PlayClick();
                    Analysis.PlayNext ();
                    break;
                case ("SfxOff"):
                    AudioManager.Instance.PlayClick();
                    AudioManager.Instance.SfxVolume = 1;
                    m_SfxOff.SetActive(false);
                    m_SfxOn.SetActive(true);
                    Account.Instance.SetSoundOff(0);
                    break;
                case ("SfxOn"):
                    AudioManager.Instance.PlayClick();
                    AudioManager.Instance.SfxVolume = 0;
                    m_SfxOff.SetActive(true);
                    m_SfxOn.SetActive(false);
                    Account.Instance.SetSoundOff(1);
                    break;
                } 
            }
            else
            {
                CloseOptions(true);
            }
        }
    }
    
    /// <summary>
    /// The panel is active exactly when close is false. While a run can be resumed, MoveShuffleLeft
    /// puts the shuffle group under the options button, so opening the panel hides it. Closing
    /// during a paused HighScore or challenge run shows it again.
    /// </summary>
    void CloseOptions(bool close)
    {
        m_Options.SetActive(!close);
        if (close)
        {
            if (TigerManager.Instance.Paused &&  TigerManager.Instance.CurrentMode != TigerManager.GameMode.FreeThrows && TigerManager.Instance.CurrentMode != TigerManager.GameMode.Survival)
            {
                m_ShuffleButtons.transform.localScale = Vector3.one;
            }
            CurrentMenu = OpenMenu.Main;
        }
        else
        {
            
            CurrentMenu = OpenMenu.Options;
            if (TigerManager.Instance.Paused && m_ResumeVisible)
            {
                m_ShuffleButtons.transform.localScale = Vector3.zero ;
            }
        }
    }

    /// <summary>
    /// Shows total stars out of 300 and thunders out of 100, and unlocks the matching achievement
    /// when a total is full. Hiding skips the account reads.
    /// </summary>
    void SetFreeThrowStars(bool show)
    {
        m_FreeStars.SetActive(show);
        float stars = 0f, thunders = 0f;
        if (show) 
        {
            stars = Account.Instance.GetTotalStars();
            thunders = Account.Instance.GetTotalThunders();
                      
            m_NumStars.text = stars + "/300";
            m_NumThunders.text = thunders + "/100";
            
            if (stars == 300f ) 
            {
                GooglePlayManager.Instance.UnlockAchievement("CgkIluXk7t0bEAIQBA");
            }
            if (thunders == 100f)
            {
                GooglePlayManager.Instance.UnlockAchievement ("CgkIluXk7t0bEAIQBQ");
            }
        }
    }
    
    /// <summary>
    /// A detached ball stays active when the menu hierarchy is deactivated. Attaching also
    /// reactivates it, since GoToMiniGame may have turned it off.
    /// </summary>
    public void ParentBall(bool attach)
    {
        if (attach)
        {
            MainBall.SetActive(true);
            MainBall.transform.parent = m_MenuBalls.transform;
        }
        else 
        {
            MainBall.transform.parent = null;
        }
    }
    
    /// <summary>
    /// Destroys the current menu ball, saves the new choice and instantiates the new ball without a
    /// parent; ParentBall(true) attaches it under the menu balls.
    /// </summary>
    public void SwitchMenuBall(string name)
    {
        UnityEngine.Object.Destroy(MainBall);
        Account.Instance.SetChosenBall(name);
        MainBall = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MenuBalls/"+name)) as GameObject;    
    }
    
    public void ActivateBackButton(bool activate)
    {
        m_BackButton.SetActive(activate);
    }
}
