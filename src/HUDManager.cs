/*
 * Runs the in-game HUD as a lazily created singleton. Init finds the scene objects by path,
 * instantiates the prefabs and records start and target positions. Update is driven from outside,
 * since the class is not a MonoBehaviour; it runs the one exclusive animation chosen by
 * CurrentState (score display, life or bomb removal, coin show and flip, HUD removal) and then
 * every flag-driven overlay animation that is switched on (coin spawning, added lives and bombs,
 * gear-up sign, gift kit, bonus icons, spot stamp, pulses). Each animation steps a float timer by
 * Time.deltaTime times a rate, clamps it with Mathf.Min so exact checks against 1, 2 or 3 find the
 * end of a phase, and jumps it to values such as 1.01 or 1.1 to enter the next phase. Several
 * routines share one timer, so Init must run before Update, and Reset puts the HUD back into the
 * layout of the current game mode.
 */
using UnityEngine;

public class HUDManager {
    //************************** Singleton ***********************//

    private static HUDManager s_Instance;
    /// <summary>
    /// Created with new on first access and never replaced, so all callers share one set of scene
    /// references and counters for the whole session.
    /// </summary>
    public static HUDManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new HUDManager();
            }
            return s_Instance;
        }
    }

    //************************** SCENE COMPONENTS ***********************//
    public GameObject Lives;
    public GameObject Bombs;
    public GameObject TipBulb;
    /// <summary>
    /// Set in Init, either found by scene path or instantiated from Resources. Several are hidden
    /// by setting their scale to zero rather than by deactivating them, and later code checks
    /// localScale.x &gt; 0 to tell whether such an object is on screen.
    /// </summary>
    private GameObject m_ExtraLife,
                       m_ScoreSign,
                       m_CoinFlip,
                       m_ExtraBomb,
                       m_FreeThrowStars,
                       m_GearUpSign,
                       m_ComboHud,
                       m_Gear,
                       m_BonusIconsParent,
                       m_LevelSwitch,
                       m_Thunder,
                       m_MainHud,
                       m_MainSign,
                       m_BombCursor,
                       m_FreeHighscore,
                       m_SpotStamp,
                       m_BonusAid,
                       m_TipVid;
    /// <summary>
    /// Five icons loaded from Bonus_0 to Bonus_4. They are indexed by the challenge's BonusShots,
    /// so BonusShots must stay between 0 and 4 wherever it is used as an index.
    /// </summary>
    private GameObject[] m_BonusIcons;

    private tk2dTextMesh m_Score,
                    m_HighScoreText,
                    m_ScoreClone,
                    m_ComboText,
                    m_LevelNumText,
                    m_MaxLives,
                    m_MaxBombs,
                    m_SpotText;
    public tk2dTextMesh LivesText,
                        BombsText,
                        ComboHud;
    
    //************************** REFERENCE VARIABLES ***********************//
    private Vector3 m_ScoreStartPos,
                    m_ScoreTargetPos,
                    m_BonusIconsStartPos,
                    m_BonusIconsTargetPos,
                    m_ExtraLifeStartPos,
                    m_ExtraLifeTargetPos,
                    m_ExtraBombStartPos,
                    m_ExtraBombTargetPos,
                    m_ExtraBombTargetPos2,
                    m_ExtraLifeWaitPos,
                    m_LivesStartPos,
                    m_ScoreSignStartPos,
                    m_CoinFlipStartPos,
                    m_CoinFlipTargetPos,
                    m_CoinFlipStartRot,
                    m_CoinFlipTargetRot,
                    m_BombsStartPos,
                    m_BombRemovePos,
                    m_LivesRemovePos,
                    m_GearStartPos;
    /// <summary>
    /// Reused for the coin flip: its eulerAngles are set from a Vector3 and then copied to the
    /// coin's rotation, in FlipCoin and when Reset or FlipCoin put the coin back to its start
    /// rotation.
    /// </summary>
    private Quaternion m_Rotation;
    /// <summary>
    /// m_LerpTimer is shared by DisplayScore, RemoveLife, RemoveBomb, RemoveHud, ShowCoin and
    /// FlipCoin. Only one of them runs at a time because they are chosen by CurrentState, and each
    /// sets it back to 0 before returning to Idle, which lets a new state begin on its first-frame
    /// setup step.
    /// </summary>
    private float m_LerpTimer,
                  m_CoinsTimer,
                  m_ShowComboTimer,
                  m_CountdownTimer,
                  m_HideBonusTimer;
    private ParticleSystem m_CoinParticles,
                           m_CountdownParticles,
                           m_HeartParticles,
                           m_BombParticles,
                           m_BasketParticles;

    //************************** REFERENCE VARIABLES ***********************//
    public enum State {
        Idle,
        DisplayScore,
        RemoveLife,
        RemoveBomb,
        LevelUnlocked,
        WorldUnlocked,
        Achievement,
        RemoveHud,
        ShowCoin,
        FlipCoin
    }
    /// <summary>
    /// Chooses the exclusive animation in Update. Code that assigns it directly depends on
    /// m_LerpTimer already being 0; SetState also resets the timer.
    /// </summary>
    public State CurrentState;
    /// <summary>
    /// m_Pitch is added to the add-life sound pitch and raised by 0.05 steps. m_LifeAddTimer is
    /// shared by AddLife and AddBomb, so those two sequences must not run at the same time.
    /// m_PulseTimer drives LerpBomb.
    /// </summary>
    float m_Pitch,
          m_SpawnSpeed,
          m_LifeAddTimer,
          m_PulseTimer;
    /// <summary>
    /// Run counters read by other classes. CoinsNum is the coin total shown on ComboHud,
    /// CoinsToGive is what remains to be delivered by the current spawn, and CoinsMultiplier is the
    /// value of each spawned coin.
    /// </summary>
    public int ExtraLives,
               ExtraBombs,
               CoinsNum,
               CoinCounter,
               CoinsMultiplier,
               CurrentScore,
               CoinsToGive,
               HeartsCollected,
               BombsCollected,
               BombsThrown,
               CoinflipsWon,
               CoinsSpent;
    int m_Rand;
    private GameObject[] m_Coins;
    /// <summary>
    /// Size of the coin pool. SpawnCoins wraps CoinCounter back to 0 at this value, so more than
    /// ten coins reuse pooled objects.
    /// </summary>
    const int COINS_CONST = 10;
    /// <summary>
    /// Each of these flags makes Update call a matching routine every frame, and that routine
    /// clears the flag when its animation is done.
    /// </summary>
    bool m_ShowCoinsHud,
         m_HideCoins,
         m_WonCoinFlip,
         m_IsSpawning,
         m_AddLife,
         m_AddBomb,
         m_HasUsedBomb;
    /// <summary>
    /// m_SpotTimer, m_AidTimer and m_GearUpTimer each run in phases. m_AidTimer is shared by
    /// ShowGift and HideAid, and m_GearUpTimer by ShowGearUp and HideGearUp.
    /// </summary>
    float m_CoinFlipSpeed,
          m_SpotTimer,
          m_AidTimer,
          m_GearUpTimer;
    /// <summary>
    /// Counts of half-turns for the coin. FlipCoin treats an even count as a win and an odd count
    /// as a loss, so every entry in m_WinningFlips must be even and every entry in m_LosingFlips
    /// odd.
    /// </summary>
    int[] m_WinningFlips,
          m_LosingFlips;

    public bool BestBombs,
                BestLives,
                WentToCheckpoints,
                WentToShop,
                UsedBomb;
    /// <summary>
    /// Pulse requests for the bomb counter, the gift kit and the gear-up sign. LerpBomb animates
    /// only one of them, choosing bombs first, then shop, then gift.
    /// </summary>
    bool m_LerpBombs,
         m_LerpGift;

    Material m_BombMat,
             m_LifeMat,
             m_TickMat;

    /// <summary>
    /// m_ThreeStarred and m_Thundered are set by SetFreeThrowStars and read and cleared by
    /// DisplayScore, where they decide whether a free throw ends with a reload or by opening the
    /// floor.
    /// </summary>
    bool m_ShowBonus,
         m_HideBonus,
         m_ThreeStarred,
         m_Thundered;

    public GameObject DanceDude;
    public bool NewSpot,
                BonusShowing,
                JustReviewed,
                TipBulbShowing;

    /// <summary>
    /// m_TookAid blocks further gift offers after the aid has been claimed. m_AddingAid makes an
    /// added life start from the aid kit, and m_HideGift shrinks the kit without giving anything.
    /// </summary>
    bool m_ShowGearUp,
         m_HideGearUp,
         m_NothingToShop,
         m_AddingAid,
         m_TookAid,
         m_ShowGift,
         m_HideGift,
         m_LerpShop;

    //************************** INIT ***********************//
    public void Init() {
        // Every scene path below must exist: GameObject.Find returns null for a missing path, and
        // the chained GetComponent or later member access then throws.
        CurrentState = State.Idle;

        m_MainHud = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/");

        m_FreeHighscore = GameObject.Find("/CONSTANTS/HUD/GEAR/HIGHSCORE");
        Lives = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/LIVES");
        m_MaxLives = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/LIVES/MAXLIVES").GetComponent<tk2dTextMesh>();
        Bombs = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/BOMBS");
        m_MaxBombs = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/BOMBS/MAXBOMBS").GetComponent<tk2dTextMesh>();
        m_FreeThrowStars = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/STARS");
        m_GearUpSign = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/GearUp");
        m_ExtraLife = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/ExtraLife");
        m_LevelSwitch = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/Level_Switch");
        m_Thunder = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/STARS/THUNDER_HUD");
        m_TipVid = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/Tip/TipVid");
        TipBulb = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/Tip/TipBulb");
        m_ExtraBomb = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/ExtraBomb");
        m_ComboHud = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/COMBOHUD");
        m_ComboText = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/COMBOHUD/ComboText").GetComponent<tk2dTextMesh>();
        m_MainSign = GameObject.Find("/CONSTANTS/HUD/SCORESIGN/");
        m_Score = GameObject.Find("/CONSTANTS/HUD/SCORESIGN/SIGN/SCORE").GetComponent<tk2dTextMesh>();
        m_ScoreClone = GameObject.Find("/CONSTANTS/HUD/SCORESIGN/SIGN/SCORECLONE").GetComponent<tk2dTextMesh>();
        m_ScoreSign = GameObject.Find("/CONSTANTS/HUD/SCORESIGN/SIGN");
        // Found at the same path as m_FreeHighscore, so m_HighScoreText is the text component of
        // that object.
        m_HighScoreText = GameObject.Find("/CONSTANTS/HUD/GEAR/HIGHSCORE").GetComponent<tk2dTextMesh>();
        m_LevelNumText = GameObject.Find("/CONSTANTS/HUD/SCORESIGN/SIGN/LevelNum").GetComponent<tk2dTextMesh>();
        m_CoinFlip = GameObject.Find("/CONSTANTS/HUD/COINFLIP");
        m_Gear = GameObject.Find("/CONSTANTS/HUD/GEAR");

        m_BasketParticles = GameObject.Find("/CONSTANTS/PARTICLES/GoalParticles").GetComponentInChildren<ParticleSystem>();
        m_CountdownParticles = GameObject.Find("/CONSTANTS/PARTICLES/BONUSROUND").GetComponentInChildren<ParticleSystem>();

        // Created hidden at zero scale, so ShowSpot can grow it from nothing on its first frame.
        m_SpotStamp = Object.Instantiate(Resources.Load("Prefabs/Spot")) as GameObject;
        if (m_SpotStamp != null) {
            m_SpotStamp.transform.localScale = Vector3.zero;
            m_SpotStamp.SetActive(false);
            m_SpotText = m_SpotStamp.GetComponentInChildren<tk2dTextMesh>();
        }

        // Pro users get the BonusAidPro prefab and everyone else gets BonusAidVid. Unity names the
        // instances with a "(Clone)" suffix, and CheckMouse matches on those names. The null
        // checks keep a second Init call from creating a second kit.
        if (Account.Instance.ProUser && m_BonusAid == null) {
            m_BonusAid = Object.Instantiate(Resources.Load("Prefabs/BonusAidPro")) as GameObject;
        }
        else if (m_BonusAid == null) {
            m_BonusAid = Object.Instantiate(Resources.Load("Prefabs/BonusAidVid")) as GameObject;
        }
        if (m_BonusAid != null) {
            m_BonusAid.transform.parent = m_MainHud.transform;
        }
        

        // Setting the gear-up sign to zero scale marks it as hidden for the localScale.x > 0
        // checks in AddLife, AddBomb, ShowGearUp and RemoveHud.
        m_GearUpSign.transform.localScale = Vector3.zero;
        m_FreeThrowStars.SetActive(false);
        m_Thunder.SetActive(false);
        m_LevelNumText.text = string.Empty;
        m_Score.text = string.Empty + CurrentScore;

        // Order matters: SetHudPositions reads the score text's position after moving the sign,
        // and it needs m_Score and m_ExtraBomb from the lookups above. HudDone is set only after
        // every setup step has finished.
        SetHudPositions();
        SetupCoinFlip();
        SetupComboHud();
        SetupLivesAndBombs();
        SetupBonus();
        GameManager.HudDone = true;
    }
    /// <summary>
    /// Turning the tips off hides both icons. Turning them on always shows the bulb and shows the
    /// video icon only when showvid is true. If either object is missing it returns without
    /// changing TipBulbShowing.
    /// </summary>
    public void ShowTipIcons(bool show, bool showvid) {
        if (m_TipVid == null || TipBulb == null) {
            return;
        }
        if (!show) {
            TipBulbShowing = false;
            m_TipVid.SetActive(false);
            TipBulb.SetActive(false);
        }
        else {
            TipBulbShowing = true;
            if (showvid) {
                m_TipVid.SetActive(true);
                TipBulb.SetActive(true);
            }
            else {
                m_TipVid.SetActive(false);
                TipBulb.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Places the main HUD, gear and score sign from GameManager.ButtonPosition and takes height
    /// from the main HUD's y so the lives, bombs and combo rows line up with it.
    /// </summary>
    public void SetHudPositions() {
        float height = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain).y;
        m_MainHud.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudMain);
        m_Gear.transform.position = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudGear);
        m_GearStartPos = m_Gear.transform.position;

        m_ComboHud.transform.position = new Vector3(0f, height, -7f);

        m_ScoreSignStartPos = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.HudSign);
        m_MainSign.transform.position = m_ScoreSignStartPos;
        // Read after the sign has been moved, so the score flies in DisplayScore to where the
        // score text sits on the placed sign.
        m_ScoreTargetPos = m_Score.transform.position;

        //CURRENT EXTRA LIFE
        m_LivesStartPos = new Vector3(-5f, height, -7f);
        // The extra life sits at z -6, in front of the lives row at z -7. RemoveLife drops it 20
        // units, and RemoveHud lifts the rows 10 units. For example, with height 4 the life starts
        // at (-5.1, 4, -6) and drops to (-5.1, -16, -6).
        m_ExtraLifeStartPos = new Vector3(-5.1f, height, -6f);
        m_ExtraLifeTargetPos = new Vector3(m_ExtraLifeStartPos.x, m_ExtraLifeStartPos.y - 20f, m_ExtraLifeStartPos.z);
        m_LivesRemovePos = new Vector3(m_LivesStartPos.x, m_LivesStartPos.y + 10f, m_LivesStartPos.z);
        // Only a placeholder: HandleGoal, AddLife and AddBomb overwrite it before any animation
        // reads it.
        m_ExtraLifeWaitPos = new Vector3(0f, 100f, 0f);

        //CURRENT LOSE BOMB
        m_BombsStartPos = new Vector3(-3.3f, height, -7f);
        // Taken from the scene object's current position rather than computed, so the bomb's
        // resting place follows the prefab layout.
        m_ExtraBombStartPos = m_ExtraBomb.transform.position;
        m_ExtraBombTargetPos = new Vector3(0f, 5f, -20f);
        m_BombRemovePos = new Vector3(m_BombsStartPos.x, m_BombsStartPos.y + 10f, m_BombsStartPos.z);
    }
    /// <summary>
    /// Parks the coin far back at z 81 and hidden. ShowCoin enables it and flies it to (-1.5, 3,
    /// -7).
    /// </summary>
    void SetupCoinFlip() {
        m_CoinFlipTargetPos = new Vector3(-1.5f, 3f, -7f);
        m_CoinFlipStartPos = new Vector3(0f, 1f, 81f);
        m_CoinFlip.transform.position = m_CoinFlipStartPos;
        // The flip turns the X angle from 100 to 100 + 180 * n, so each flip adds a half-turn: an
        // even n ends on the starting face and an odd n on the other face.
        m_CoinFlipStartRot = new Vector3(100f, 0f, 0f);
        m_CoinFlip.GetComponent<Renderer>().enabled = false;

        //SET WINNING/LOSING FLIPS
        m_WinningFlips = new int[3];
        // FlipCoin's lerp rate is 11 - n, so more half-turns take longer. Two flips spin 360
        // degrees at rate 9, while six spin 1080 degrees at rate 5.
        m_WinningFlips[0] = 2;
        m_WinningFlips[1] = 4;
        m_WinningFlips[2] = 6;

        m_LosingFlips = new int[3];
        m_LosingFlips[0] = 3;
        m_LosingFlips[1] = 5;
        m_LosingFlips[2] = 7;
    }
    /// <summary>
    /// The public ComboHud is the text component on the m_ComboHud object itself, and it shows
    /// CoinsNum. m_ComboText is a separate child that shows the "xN" combo.
    /// </summary>
    void SetupComboHud() {
        ComboHud = m_ComboHud.GetComponent<tk2dTextMesh>();
        ComboHud.text = string.Empty + CoinsNum;

        //SET PARTICLES
        m_CoinParticles = m_ComboHud.GetComponentInChildren<ParticleSystem>();

        //SET COMBO TEXT
        m_ComboText.text = string.Empty;

        //INSTANTIATE COINS
        m_Coins = new GameObject[COINS_CONST];
        // All pooled coins start inactive under one "CoinsParent" object, and SpawnCoins activates
        // them in order. A Resources.Load that yields no GameObject leaves a null slot, which
        // SpawnCoins would then dereference.
        GameObject coinsParent = new GameObject("CoinsParent");
        for (int i = 0; i < COINS_CONST; i++) {
            m_Coins[i] = Object.Instantiate(Resources.Load("Prefabs/Coin")) as GameObject;
            if (m_Coins[i] != null) {
                m_Coins[i].SetActive(false);
                m_Coins[i].transform.parent = coinsParent.transform;
            }
        }
    }
    /// <summary>
    /// Both counters come from TigerManager, which owns the real life and bomb totals. This class
    /// only displays them and changes them.
    /// </summary>
    void SetupLivesAndBombs() {
        LivesText = Lives.GetComponent<tk2dTextMesh>();
        BombsText = Bombs.GetComponent<tk2dTextMesh>();

        //SET LIVES
        LivesText.text = string.Empty + TigerManager.Instance.Lives;
        m_ExtraLife.GetComponent<Renderer>().enabled = false;
        m_HeartParticles = Lives.GetComponentInChildren<ParticleSystem>();

        //SET BOMBS
        BombsText.text = string.Empty + TigerManager.Instance.Bombs;
        m_ExtraBomb.GetComponent<Renderer>().enabled = false;
        m_BombParticles = Bombs.GetComponentInChildren<ParticleSystem>();

        // Account stores the first-bomb flag as an int, and 1 means a bomb has been used. While it
        // is false, AddBomb creates the bomb cursor hint once.
        m_HasUsedBomb = (Account.Instance.HasUsedBomb() == 1);
    }
    /// <summary>
    /// Builds the five bonus icons under an inactive parent, which SetCountdown later activates and
    /// ShowBonus grows.
    /// </summary>
    void SetupBonus() {
        //INSTANTIATE BONUS ICONS
        m_BonusIconsParent = new GameObject("BonusIcons");
        m_BonusIcons = new GameObject[5];
        for (int i=0; i<m_BonusIcons.Length; i++) {
            m_BonusIcons[i] = Object.Instantiate(Resources.Load("Prefabs/Bonus_" + i)) as GameObject;

            if (m_BonusIcons[i] != null) {
                m_BonusIcons[i].transform.parent = m_BonusIconsParent.transform;
            }
        }
        if (m_BonusIconsParent != null) {
            m_BonusIconsParent.SetActive(false);
        }

        // Instantiating the materials gives this class its own copies. SetCountdown swaps these
        // copies onto the icon renderers to mark a life, a bomb or a tick.
        m_BombMat = Object.Instantiate(Resources.Load("Materials/Bomb")) as Material;
        m_LifeMat = Object.Instantiate(Resources.Load("Materials/Life")) as Material;
        m_TickMat = Object.Instantiate(Resources.Load("Materials/Tick")) as Material;

        // The dancing figure is created hidden. ShowBonus reveals it after the last bonus shot,
        // and SetCountdown or ShowBonus then parents it to the "Basket" object.
        DanceDude = Object.Instantiate(Resources.Load("Prefabs/" + 0 + "+")) as GameObject;
        if (DanceDude != null) {
            DanceDude.SetActive(false);
        }
    }

    //************************** UPDATE ***********************//
    public void Update() {
        // Exactly one state routine runs per frame. The overlay routines below then all run in the
        // same frame whatever the state, so a state animation and several overlays can play
        // together.
        switch (CurrentState) {
            case State.Idle:
                // The condition is true unless both an extra life and an extra bomb are being
                // added, and clicks are read only while the transition manager is in its Ingame
                // state.
                if (!m_AddLife || !m_AddBomb) {
                    if (TransitionManager.Instance.CurrentState == TransitionManager.State.Ingame) {
                        CheckMouse();
                    }
                }
                break;
            case State.DisplayScore:
                DisplayScore();
                break;
            case State.RemoveLife:
                RemoveLife();
                break;
            case State.RemoveBomb:
                RemoveBomb();
                break;
            case State.ShowCoin:
                ShowCoin();
                break;
            case State.FlipCoin:
                FlipCoin();
                break;
            case State.RemoveHud:
                RemoveHud();
                break;
        }
        // SpawnCoins runs before the coin HUD routines, so when it finishes and sets m_HideCoins,
        // HideCoinsHud starts in the same frame.
        if (m_IsSpawning) {
            SpawnCoins();
        }
        if (m_ShowCoinsHud) {
            ShowCoinsHud();
        }
        if (m_HideCoins) {
            HideCoinsHud();
        }
        // AddLife runs before AddBomb. When the last life lands, AddLife zeroes m_LifeAddTimer and
        // sets m_AddBomb, so the bomb sequence starts in the same frame on that shared timer.
        if (m_AddLife) {
            AddLife();
        }
        if (m_AddBomb) {
            AddBomb();
        }
        if (m_ShowGearUp) {
            ShowGearUp();
        }
        if (m_HideGearUp) {
            HideGearUp();
        }
        if (m_ShowGift) {
            ShowGift();
        }
        // One call handles any pending pulse. The priority order inside LerpBomb decides which
        // object actually moves.
        if (m_LerpBombs || m_LerpGift || m_LerpShop) {
            LerpBomb();
        }
        if (m_ShowBonus) {
            ShowBonus();
        }
        if (m_HideBonus) {
            HideBonus();
        }
        if (NewSpot) {
            ShowSpot();
        }
        if (m_AddingAid || m_HideGift) {
            HideAid();
        }
    }
    /// <summary>
    /// On the first frame, unless the aid has already been taken, it stops the kit's spin, shrinks
    /// it to zero and activates it. Pro users' kits get a 21.5 degree Z tilt.
    /// </summary>
    void ShowGift() {
        if (m_AidTimer == 0 && !m_TookAid) {
            m_BonusAid.GetComponent<RotateScript>().Speed = 0f;
            m_BonusAid.transform.localScale = Vector3.zero;
            m_BonusAid.SetActive(true);

            Quaternion startRot = Quaternion.identity;
            if (Account.Instance.ProUser) {
                startRot = new Quaternion() {
                    eulerAngles = new Vector3(0f, 0f, 21.5f)
                };
            }
            m_BonusAid.transform.rotation = startRot;
        }

        // Rate 2 grows the kit to (1.2, 1.2, 0.1) in about 0.5 s. When it finishes, BonusShowing
        // is set and the shared m_AidTimer goes back to 0 for HideAid.
        if (m_AidTimer < 1f) {
            m_AidTimer = Mathf.Min(1f, m_AidTimer + Time.deltaTime * 2f);
            m_BonusAid.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1.2f, 1.2f, .1f), m_AidTimer);
        }
        if (m_AidTimer == 1f) {
            BonusShowing = true;
            m_AidTimer = 0f;
            m_ShowGift = false;
        }
    }
    /// <summary>
    /// Used both when the aid is claimed (m_AddingAid) and when it is dismissed (m_HideGift). Only
    /// a claim spins the kit at speed 600 and grants a reward. Phase one lasts about 0.25 s at rate
    /// 4, and phase two shrinks the kit over about 1.4 s.
    /// </summary>
    void HideAid() {
        if (m_AidTimer == 0) {
            if (!m_HideGift) {
                m_BonusAid.GetComponent<RotateScript>().Speed = 600f;
            }
            m_BonusAid.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        }

        if (m_AidTimer < 1f) {
            m_AidTimer = Mathf.Min(1f, m_AidTimer + Time.deltaTime * 4f);
        }
        // The jump to 1.01 makes the reward roll happen exactly once, and the shrink phase starts
        // from the next frame.
        if (m_AidTimer == 1f) {
            m_AidTimer = 1.01f;

            if (!m_HideGift) {
                // Random.Range with ints excludes the maximum. A roll of 0 gives 2 or 3 lives and
                // no bombs, and a roll of 1 gives 1 or 2 lives and one bomb. For example, rand 1
                // with lives 2 sets ExtraLives 2 and ExtraBombs 1, and AddLives then caps these
                // and starts AddLife.
                int rand = Random.Range(0, 2);
                int lives = 0;
                switch (rand) {
                    case 0:
                        lives = Random.Range(2, 4);
                        break;
                    case 1:
                        lives = Random.Range(1, 3);
                        break;
                }
                ExtraLives = lives;
                ExtraBombs = rand;
                AddLives();
            }
        }
        // Lerps with timer - 1, which runs from about 0.01 to 1, so the kit shrinks from its shown
        // size to nothing.
        if (m_AidTimer > 1f) {
            m_AidTimer = Mathf.Min(2f, m_AidTimer + Time.deltaTime * .7f);
            m_BonusAid.transform.localScale = Vector3.Lerp(new Vector3(1.2f, 1.2f, .1f), Vector3.zero, m_AidTimer - 1f);
        }
        // m_AddingAid is cleared here too. AddLife reads it only on each life's first frame, so
        // lives that start after this point fly from the usual place instead of from the kit.
        if (m_AidTimer == 2f) {
            m_HideGift = false;
            BonusShowing = false;
            m_BonusAid.SetActive(false);
            m_BonusAid.GetComponent<RotateScript>().Speed = 0f;
            m_AidTimer = 0f;
            m_AddingAid = false;
        }
    }
    /// <summary>
    /// Plays the "New Spot!" stamp above the ball. It grows over about 0.5 s, holds about 1 s,
    /// shows the progress text, holds about 1 s more, and shrinks over about 0.5 s. Jumps to 1.01,
    /// 2.01 and 3.01 make each boundary step run only once.
    /// </summary>
    void ShowSpot() {
        if (m_SpotTimer == 0) {
            Vector3 ballPos = TigerManager.Instance.Ball.transform.position;
            m_SpotStamp.transform.position = new Vector3(ballPos.x, ballPos.y + 1f, 0f);
            m_SpotStamp.transform.localScale = Vector3.zero;
            m_SpotStamp.SetActive(true);
            m_SpotText.text = "New\nSpot!";
            AudioManager.Instance.Play(AudioManager.GameAudio.ExtraOn, 0.75f);
        }

        if (m_SpotTimer < 1f) {
            m_SpotTimer = Mathf.Min(1f, m_SpotTimer + Time.deltaTime * 2f);
            m_SpotStamp.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_SpotTimer);
        }

        if (m_SpotTimer == 1f) {
            m_SpotTimer = 1.01f;
        }

        if (m_SpotTimer > 1f && m_SpotTimer < 2f) {
            m_SpotTimer = Mathf.Min(2f, m_SpotTimer + Time.deltaTime * 1f);
        }

        // The spot count is read once, at the midpoint. Reaching exactly 100 shows the popup,
        // plays particles and drums, and awards 3 lives and 2 bombs through AddLives.
        if (m_SpotTimer == 2f) {
            m_SpotTimer = 2.01f;
            int spots = Account.Instance.GetSpots();
            if (spots == 100) {
                TutorialManager.Instance.SetupPopUp(TutorialManager.Type.AllSpots, string.Empty);
                m_SpotStamp.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.Play(AudioManager.GameAudio.BallDrums, 1f);
                m_SpotText.text = "100%";

                ExtraLives = 3;
                ExtraBombs = 2;
                AddLives();
            }
            else {
                // Shows how many spots remain, for example 37 found gives "63\nleft".
                m_SpotText.text = (100 - spots) + "\nleft";
            }
        }

        if (m_SpotTimer > 2f && m_SpotTimer < 3f) {
            m_SpotTimer = Mathf.Min(3f, m_SpotTimer + Time.deltaTime * 1f);
        }
        if (m_SpotTimer == 3f) {
            m_SpotTimer = 3.01f;
        }

        // Uses timer - 3, so the shrink starts near full size at 3.01 and reaches zero at 4.
        if (m_SpotTimer > 3f) {
            m_SpotTimer = Mathf.Min(4f, m_SpotTimer + Time.deltaTime * 2f);
            m_SpotStamp.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_SpotTimer - 3f);
        }

        if (m_SpotTimer == 4f) {
            m_SpotTimer = 0f;
            NewSpot = false;
            m_SpotStamp.SetActive(false);
        }
    }
    /// <summary>
    /// The first frame decides whether there is anything to offer. There is nothing when the shop
    /// can't sell, when bombs are held and extra lives are maxed, when no bombs are held and both
    /// lives and bombs are maxed, or when the sign is already visible. If there is nothing, the
    /// flag is cleared with no animation.
    /// </summary>
    void ShowGearUp() {
        if (m_GearUpTimer == 0) {
            m_NothingToShop = false;
            if (!ShopManager.Instance.CanBuy()) {
                m_NothingToShop = true;
            }
            else if (TigerManager.Instance.Bombs > 0) {
                if (ShopManager.Instance.ExtraLives.Maxed) {
                    m_NothingToShop = true;
                }
            }
            else if (ShopManager.Instance.ExtraLives.Maxed && ShopManager.Instance.ExtraBombs.Maxed) {
                m_NothingToShop = true;
            }
            else if (m_GearUpSign.transform.localScale.x > 0f) {
                m_NothingToShop = true;
            }

            if (m_NothingToShop) {
                m_GearUpTimer = 0f;
                m_ShowGearUp = false;
                return;
            }
        }

        if (m_GearUpTimer < 1f) {
            m_GearUpTimer = Mathf.Min(1f, m_GearUpTimer + Time.deltaTime*2f);
            if (!m_NothingToShop) {
                m_GearUpSign.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_GearUpTimer);
            }
        }
        // After about 0.5 s the sign is full size, the shared timer is freed and the menu is asked
        // to refresh its alerts.
        if (m_GearUpTimer == 1f) {
            m_GearUpTimer = 0f;
            m_ShowGearUp = false;
            MenuManager.Instance.CheckAlerts();
        }
    }
    /// <summary>
    /// Shrinks the sign from full scale over about 0.5 s on the m_GearUpTimer it shares with
    /// ShowGearUp.
    /// </summary>
    void HideGearUp() {
        if (m_GearUpTimer < 1f) {
            m_GearUpTimer = Mathf.Min(1f, m_GearUpTimer + Time.deltaTime * 2f);
            m_GearUpSign.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_GearUpTimer);
        }
        if (m_GearUpTimer == 1f) {
            m_GearUpTimer = 0f;
            m_HideGearUp = false;
        }
    }
    /// <summary>
    /// These three only set a request flag. Update then runs LerpBomb until one pulse ends.
    /// </summary>
    public void ScaleBomb() {
        m_LerpBombs = true;
    }
    public void ScaleShop() {
        m_LerpShop = true;
    }
    public void ScaleGift() {
        m_LerpGift = true;
    }
    /// <summary>
    /// Grows the chosen object for about 0.4 s at rate 2.5, jumps to 1.1, then shrinks it back for
    /// about 0.45 s at rate 2. For example, the bomb counter goes 1 to 1.5 to 1.
    /// </summary>
    void LerpBomb() {
        if (m_PulseTimer < 1f) {
            m_PulseTimer = Mathf.Min(1f, m_PulseTimer + Time.deltaTime * 2.5f);
            // Only the highest-priority flag's object is animated. All three flags are cleared at
            // the end, so a request made for another object during a pulse is dropped.
            if (m_LerpBombs) {
                Bombs.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.5f, 1.5f, 1f), m_PulseTimer);
            }
            else if (m_LerpShop) {
                m_GearUpSign.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.3f, 1.3f, 1f), m_PulseTimer);
            }
            else if (m_LerpGift) {
                m_BonusAid.transform.localScale = Vector3.Lerp(new Vector3(1.2f, 1.2f, 1f), new Vector3(1.7f, 1.7f, 1f), m_PulseTimer);
            }
        }
        if (m_PulseTimer == 1f) {
            m_PulseTimer = 1.1f;
        }
        if (m_PulseTimer > 1f) {
            m_PulseTimer = Mathf.Min(2f, m_PulseTimer + Time.deltaTime * 2f);
            if (m_LerpBombs) {
                Bombs.transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1f), Vector3.one, m_PulseTimer - 1f);
            }
            else if (m_LerpShop) {
                m_GearUpSign.transform.localScale = Vector3.Lerp(new Vector3(1.3f, 1.3f,1f), Vector3.one, m_PulseTimer - 1f);
            }
            else if (m_LerpGift) {
                m_BonusAid.transform.localScale = Vector3.Lerp(new Vector3(1.7f, 1.7f, 1f), new Vector3(1.2f, 1.2f, 1f), m_PulseTimer - 1f);
            }
        }
        if (m_PulseTimer == 2f) {
            m_PulseTimer = 0f;
            m_LerpBombs = false;
            m_LerpShop = false;
            m_LerpGift = false;
        }
    }
    /// <summary>
    /// The first frame sets the combo text: blank at combo 1, "x" plus the combo otherwise, and
    /// left as it was after a bomb has been used. A HUD that is already at full scale ends the
    /// routine without animating.
    /// </summary>
    void ShowCoinsHud() {
        if (m_ShowComboTimer == 0f) {
            if (TigerManager.Instance.Combo == 1) {
                m_ComboText.text = string.Empty;
            }
            else if (!UsedBomb) {
                m_ComboText.text = "x"+TigerManager.Instance.Combo;
            }

            // Compares with Vector3 ==, which Unity tests with a small tolerance, so a HUD left at
            // full scale is detected.
            if (m_ComboHud.transform.localScale == Vector3.one) {
                m_ShowCoinsHud = false;
                return;
            }
            else {
                m_ComboHud.transform.localScale = Vector3.zero;
            }
        }
        if (m_ShowComboTimer < 1f) {
            m_ShowComboTimer = Mathf.Min(1f, m_ShowComboTimer + Time.deltaTime * 2f);
            m_ComboHud.transform.localPosition = Vector3.Lerp(new Vector3(0f, 2f, 0f), Vector3.zero, m_ShowComboTimer);
            m_ComboHud.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_ShowComboTimer);
        }
        if (m_ShowComboTimer == 1f) {
            m_ShowComboTimer = 0f;
            m_ShowCoinsHud = false;
        }
    }
    /// <summary>
    /// Returns at once if the HUD is already hidden. Otherwise it holds for about 1.33 s at rate
    /// 0.75, then over about 0.45 s shrinks the HUD and lifts it 2 units. It uses m_ShowComboTimer,
    /// shared with ShowCoinsHud.
    /// </summary>
    void HideCoinsHud() {
        if (m_ShowComboTimer == 0f && m_ComboHud.transform.localScale == Vector3.zero) {
            m_HideCoins = false;
            return;
        }
        if (m_ShowComboTimer < 1f) {
            m_ShowComboTimer = Mathf.Min(1f, m_ShowComboTimer + Time.deltaTime * .75f);
        }
        if (m_ShowComboTimer == 1f) {
            m_ShowComboTimer = 1.1f;
        }
        if (m_ShowComboTimer > 1f) {
            m_ShowComboTimer = Mathf.Min(2f, m_ShowComboTimer + Time.deltaTime * 2f);
            m_ComboHud.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_ShowComboTimer - 1f);
            m_ComboHud.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0f, 2f, 0f), m_ShowComboTimer - 1f);
        }
        if (m_ShowComboTimer == 2f) {
            m_ComboHud.transform.localScale = Vector3.zero;
            m_ShowComboTimer = 0f;
            m_HideCoins = false;
        }
    }
    //COIN SPAWNING
    public void SetCoinsToGive(int coins) {
        // Starts a coin payout. Setting m_HideCoins false and the shared combo timer to 0 cancels
        // any hide in progress, so the HUD is shown again from a fresh timer.
        CoinsToGive = coins;
        CoinCounter = 0;
        m_ShowComboTimer = 0f;
        m_ShowCoinsHud = true;
        m_HideCoins = false;
        m_IsSpawning = true;
        // The spawn rate is coins * 0.3 clamped to the range 6 to 15 coins per second. For
        // example, 10 coins gives 3, raised to 6; 30 gives 9; and 100 gives 30, lowered to 15.
        m_SpawnSpeed = Mathf.Max(CoinsToGive * .3f, 6f);
        m_SpawnSpeed = Mathf.Min(15f, m_SpawnSpeed);
        m_CoinsTimer = 0f;
        // Each spawned coin is worth coins / 40, truncated, with a minimum of 1; a bonus-target
        // combo divides by 20 instead. For example, 100 coins gives 2, or 5 at the target combo.
        CoinsMultiplier = (int)Mathf.Max(1f, CoinsToGive / 40f);
        if (TigerManager.Instance.Combo == TigerManager.Instance.CurrentChallenge.TargetScore) {
            CoinsMultiplier = (int)Mathf.Max(1f, CoinsToGive / 20f);
        }
    }
    /// <summary>
    /// Activates one pooled coin every 1 / m_SpawnSpeed seconds, at zero scale. The coins are
    /// counted back down through AddCoin as they arrive, which lowers CoinsToGive.
    /// </summary>
    void SpawnCoins() {
        if (m_CoinsTimer < 1f) {
            m_CoinsTimer = Mathf.Min(1f, m_CoinsTimer + Time.deltaTime * m_SpawnSpeed);
        }
        if (m_CoinsTimer == 1f) {
            // Wraps the pool index, so the eleventh coin reuses slot 0.
            if (CoinCounter >= COINS_CONST) {
                CoinCounter = 0;
            }
            // Spawning continues while the coins already spawned this cycle, multiplied by their
            // value, stay below what is left to give. When it stops, the coin HUD is hidden.
            if (CoinsToGive > 0 && CoinCounter * CoinsMultiplier < CoinsToGive) {
                m_CoinsTimer = 0f;
                m_Coins[CoinCounter].SetActive(true);
                m_Coins[CoinCounter].transform.localScale = Vector3.zero;
                CoinCounter++;
            }
            else {
                m_HideCoins = true;
                m_ShowCoinsHud = false;
                m_IsSpawning = false;
            }
        }
    }
    /// <summary>
    /// A call with coins = 0 adds one multiplier's worth. Any other value adds that exact amount.
    /// CoinsToGive never goes below zero.
    /// </summary>
    public void AddCoin(int coins) {
        m_CoinParticles.Play();
        if (coins == 0) {
            CoinsNum += CoinsMultiplier;
            CoinsToGive -= CoinsMultiplier;
        }
        else {
            CoinsNum += coins;
            CoinsToGive -= coins;
        }
        ComboHud.text = string.Empty + CoinsNum;
        CoinsToGive = Mathf.Max(0, CoinsToGive);

        // The account is credited CoinsMultiplier on each call, whatever coins was passed.
        Account.Instance.AddMoney(CoinsMultiplier);
    }

    //************************** EXTERNAL METHODS ***********************//
    public void HandleGoal() {
        // Goals are ignored during the coin flip and while paused, and also while a bomb is being
        // removed. RemoveBomb therefore sets Idle before it calls this method.
        if (CurrentState == State.FlipCoin || CurrentState == State.ShowCoin || CurrentState == State.RemoveBomb || TigerManager.Instance.Paused) {
            return;
        }

        m_ExtraLife.GetComponent<Renderer>().enabled = false;
        m_LerpTimer = 0f;
        // Worlds 7 and 11 place the particles at the ball. Every other world uses the level's
        // basket position from LevelSettings, raised 5 units.
        if (TigerManager.Instance.CurrentWorld == 7 || TigerManager.Instance.CurrentWorld == 11) {
            m_BasketParticles.transform.position = TigerManager.Instance.GetBallPosition();
        }
        else {
            Vector3 basketPos = new Vector3(LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel].x, LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel].y + 5f, -4.5f);
            m_BasketParticles.transform.position = basketPos;
        }

        // The score and the extra-life animation both start 1.5 units below the particles, so the
        // score flies up from the basket.
        m_ExtraLifeWaitPos = new Vector3(m_BasketParticles.transform.position.x, m_BasketParticles.transform.position.y - 1.5f, m_BasketParticles.transform.position.z);
        m_ScoreStartPos = m_ExtraLifeWaitPos;

        switch (TigerManager.Instance.CurrentMode) {
            #region NormalGame
            // Each goal adds one point, saves a new high score and, unless a bomb was used, raises
            // and records the combo. Reaching the challenge's target combo starts the bonus round
            // through SetCountdown.
            case TigerManager.GameMode.HighScore:
                CurrentScore++;
                CurrentState = State.DisplayScore;
                TigerManager.Instance.AvailableBombShown = false;
                TigerManager.Instance.AvailableGiftShown = false;

                if (CurrentScore > Account.Instance.Highscore) {
                    Account.Instance.SetHighScore(CurrentScore);
                }
                if (!UsedBomb) {
                    TigerManager.Instance.Combo += 1;
                    Account.Instance.SetBestCombo(TigerManager.Instance.Combo);
                }

                // SetCountdown switches the mode to InGameChallenge, so later goals use that case.
                // The second child effect's emission is turned off here and left on for ordinary
                // goals.
                if (TigerManager.Instance.Combo == TigerManager.Instance.CurrentChallenge.TargetScore) {
                    Debug.Log("Bonus round");
                    SetCountdown();
                    m_CountdownParticles.maxParticles = 20;
                    m_CountdownParticles.transform.position = TigerManager.Instance.GetBallPosition();
                    m_CountdownParticles.startSpeed = Random.Range(1f, 20f);
                    m_CountdownParticles.Play();
                    AudioManager.Instance.Play(AudioManager.GameAudio.BonusRound, .7f);
                    ParticleSystem[] effects = m_BasketParticles.GetComponentsInChildren<ParticleSystem>();
                    if (effects.Length > 1) {
                        effects[1].enableEmission = false;
                        effects[0].Play();
                    }
                }
                else {
                    // The pitch rises with the combo. For example, GoalPitch 2 and combo 3 give
                    // 0.9 + 0.1 + 0.15 = 1.15.
                    AudioManager.Instance.PlayBasketPop(.9f + RubberScript.GoalPitch * 0.05f + TigerManager.Instance.Combo * 0.05f);
                    ParticleSystem[] effects = m_BasketParticles.GetComponentsInChildren<ParticleSystem>();
                    if (effects.Length > 1) {
                        effects[1].enableEmission = true;
                        effects[0].Play();
                    }
                }
                break;
            #endregion
            #region FreeThrows
            // The pitch uses the score before the increment and half the GoalPitch weight. The tip
            // icons are hidden once a shot scores.
            case TigerManager.GameMode.FreeThrows:
                ParticleSystem[] effects2 = m_BasketParticles.GetComponentsInChildren<ParticleSystem>();
                if (effects2.Length > 1) {
                    effects2[1].enableEmission = true;
                    effects2[0].Play();
                }
                AudioManager.Instance.PlayBasketPop(.9f + RubberScript.GoalPitch * 0.025f + CurrentScore * 0.05f);
                CurrentScore++;
                ShowTipIcons(false, false);
                CurrentState = State.DisplayScore;
                break;
            #endregion
            #region InGameChallenge
            // A bonus shot doesn't raise the score here. It spends one BonusShots, raises the
            // combo and lets SetCountdown tick the icon, start the reward and possibly call
            // SkipLevel.
            case TigerManager.GameMode.InGameChallenge:
                ParticleSystem[] effects3 = m_BasketParticles.GetComponentsInChildren<ParticleSystem>();
                if (effects3.Length > 1) {
                    effects3[1].enableEmission = false;
                    effects3[0].Play();
                }
                Instance.UsedBomb = false;
                AudioManager.Instance.PlayBasketPop(1f + TigerManager.Instance.Combo * 0.05f);
                TigerManager.Instance.CurrentChallenge.BonusShots -= 1;
                TigerManager.Instance.Combo += 1;

                Account.Instance.SetBestCombo(TigerManager.Instance.Combo);
                SetCountdown();
                break;
            #endregion
            #region Survival
            // Unlike HighScore mode, the combo rises here even after a bomb, and the best survival
            // score is saved.
            case TigerManager.GameMode.Survival:
                TigerManager.Instance.Combo += 1;
                Account.Instance.SetBestCombo(TigerManager.Instance.Combo);

                CurrentScore++;
                CurrentState = State.DisplayScore;
                if (CurrentScore > Account.Instance.SurvivalScore) {
                    Account.Instance.SetSurvivalScore(CurrentScore);
                }
                AudioManager.Instance.PlayBasketPop(.9f + RubberScript.GoalPitch * 0.05f + TigerManager.Instance.Combo * 0.05f);
                ParticleSystem[] effects4 = m_BasketParticles.GetComponentsInChildren<ParticleSystem>();
                if (effects4.Length > 1) {
                    effects4[1].enableEmission = true;
                    effects4[0].Play();
                }
                break;
            #endregion
        }
    }
    /// <summary>
    /// The first frame shows the clone, which still holds the old score, resets the flying score
    /// and, in free throws, saves a new level best and updates the stars. When no stars or thunder
    /// resulted, a reload starts at once while the score animation still plays.
    /// </summary>
    void DisplayScore() {
        if (m_LerpTimer == 0) {
            AudioManager.Instance.Play(AudioManager.GameAudio.SignHit, 1f);
            // m_ScoreClone stays visible while the new score flies in, then is synced and hidden
            // when the fly-in lands.
            m_ScoreClone.GetComponent<Renderer>().enabled = true;
            m_ScoreSign.GetComponent<Dance>().Rotate = false;
            m_Score.transform.localScale = Vector3.zero;
            m_Score.transform.position = m_ScoreStartPos;
            m_Score.text = string.Empty + CurrentScore;
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) {
                int score = Account.Instance.GetLevelScore(TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel);
                if (CurrentScore > score) {
                    Account.Instance.SetLevelScore();
                    m_HighScoreText.text = string.Empty + CurrentScore;

                    SetFreeThrowStars(true, true);
                }

                // Read after SetFreeThrowStars, which may have just set m_ThreeStarred or
                // m_Thundered for this goal.
                if (!m_Thundered && !m_ThreeStarred) {
                    TransitionManager.Instance.Reload();
                }
            }
        }
        if (m_LerpTimer < 1f) {
            // The rate is max(1, timer * 6), so the fly-in starts slowly and speeds up. At timer
            // 0.1 the rate is 1, and at 0.5 it is 3. The score scales to 0.27.
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * Mathf.Max(1f, m_LerpTimer * 6f));
            m_Score.transform.position = Vector3.Lerp(m_ScoreStartPos, m_ScoreTargetPos, m_LerpTimer);
            m_Score.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(.27f, .27f, 1f), m_LerpTimer);
        }
        // On landing, the sign dances for the next phase, which lasts about 0.2 s at rate 4.5.
        if (m_LerpTimer == 1f) {
            m_Score.text = string.Empty + CurrentScore;
            m_LevelNumText.text = string.Empty;
            m_ScoreSign.GetComponentInChildren<ParticleSystem>().Play();
            m_ScoreClone.text = m_Score.text;
            m_ScoreClone.GetComponent<Renderer>().enabled = false;
            m_ScoreSign.GetComponent<Dance>().Rotate = true;
            m_ScoreSign.GetComponent<Dance>().RotationSpeed = 3f;
            m_ScoreSign.GetComponent<Dance>().ArcLength = 10;
            m_LerpTimer = 1.1f;
        }
        if (m_LerpTimer > 1f) {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * 4.5f);
        }
        // The end of the display decides the next step. HighScore and Survival open the floor.
        // Free throws with stars or thunder reload on level 4 thunder and otherwise open the
        // floor, and both flags are then cleared.
        if (m_LerpTimer == 2f) {
            m_ScoreSign.GetComponent<Dance>().Rotate = false;
            m_LerpTimer = 0f;
            CurrentState = State.Idle;
            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore ||
                TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival) {
                TransitionManager.Instance.CurrentState = TransitionManager.State.OpenFloor;
            }
            else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) {
                if (m_ThreeStarred || m_Thundered) {
                    if (m_Thundered && TigerManager.Instance.CurrentLevel == 4) {
                        TransitionManager.Instance.Reload();
                    }
                    else {
                        TigerManager.Instance.SwitchedLevel = false;
                        TransitionManager.Instance.CurrentState = TransitionManager.State.OpenFloor;
                    }

                    if (m_ThreeStarred && TigerManager.Instance.CurrentLevel == 4) {
                        TutorialManager.Instance.SetupPopUp(TutorialManager.Type.Stars, string.Empty);
                    }
                    m_ThreeStarred = false;
                    m_Thundered = false;
                }
            }
        }
    }
    /// <summary>
    /// Runs the bonus round. A negative BonusShots ends it by opening the floor. Hitting the target
    /// combo sets up the icons. Each goal past the target ticks one icon and starts its reward.
    /// Every path that doesn't end the round starts ShowBonus.
    /// </summary>
    void SetCountdown() {
        if (TigerManager.Instance.CurrentChallenge.BonusShots < 0) {
            if (DanceDude != null) {
                DanceDude.transform.parent = GameObject.Find("Basket").transform;
            }
            TransitionManager.Instance.CurrentState = TransitionManager.State.OpenFloor;
            return;
        }

        // Entering the round adds one heart: AddLives starts AddLife, which lands one life even
        // when ExtraLives is 0. Icons 0 to BonusShots - 1 get the life or bomb material from the
        // challenge's Action list, so Action must hold at least BonusShots entries.
        if (TigerManager.Instance.Combo == TigerManager.Instance.CurrentChallenge.TargetScore) {
            AddLives();
            HeartsCollected += 1;
            TigerManager.Instance.CurrentMode = TigerManager.GameMode.InGameChallenge;
            for (int i = 0; i < TigerManager.Instance.CurrentChallenge.BonusShots; i++) {
                m_BonusIcons[i].GetComponent<Dance>().Rotate = true;
                switch (TigerManager.Instance.CurrentChallenge.Action[i]) {
                    case TigerManager.BonusAction.Life:
                        m_BonusIcons[i].GetComponent<Renderer>().material = m_LifeMat;
                        break;
                    case TigerManager.BonusAction.Bomb:
                        m_BonusIcons[i].GetComponent<Renderer>().material = m_BombMat;
                        break;
                }
            }
            m_Pitch = 0f;
            // The fifth icon is hidden when the challenge has exactly four shots and shown
            // otherwise.
            m_BonusIcons[4].GetComponent<Renderer>().enabled = (TigerManager.Instance.CurrentChallenge.BonusShots == 4) ? false : true;

            // The icons start 2 units below the basket particles at zero scale and fly to x 2 on
            // the main HUD row.
            m_BonusIconsStartPos = new Vector3(m_BasketParticles.transform.position.x, m_BasketParticles.transform.position.y - 2f, 0f);
            m_BonusIconsTargetPos = new Vector3(2f, m_MainHud.transform.position.y, -7f);
            m_BonusIconsParent.transform.position = m_BonusIconsStartPos;
            m_BonusIconsParent.transform.localScale = Vector3.zero;
            m_BonusIconsParent.SetActive(true);
        }

        // HandleGoal has already decremented BonusShots, so it now indexes the icon just earned.
        // With 4 shots, the first bonus goal leaves 3 and ticks icon 3, so the icons tick from
        // last to first.
        if (TigerManager.Instance.Combo > TigerManager.Instance.CurrentChallenge.TargetScore) {
            m_BonusIcons[TigerManager.Instance.CurrentChallenge.BonusShots].transform.localScale = Vector3.zero;
            m_BonusIcons[TigerManager.Instance.CurrentChallenge.BonusShots].GetComponent<Renderer>().material = m_TickMat;
            m_BonusIcons[TigerManager.Instance.CurrentChallenge.BonusShots].GetComponent<Dance>().Rotate = false;
            SkipLevel();
            switch (TigerManager.Instance.CurrentChallenge.Action[TigerManager.Instance.CurrentChallenge.BonusShots]) {
                case TigerManager.BonusAction.Life:
                    m_AddLife = true;
                    HeartsCollected += 1;
                    break;
                case TigerManager.BonusAction.Bomb:
                    m_Pitch += 0.05f;
                    m_AddBomb = true;
                    BombsCollected += 1;
                    break;
            }
            // Starting ShowBonus at 1 skips the fly-in, because the icons are already on the HUD.
            m_CountdownTimer = 1f;
        }
        m_ShowBonus = true;
    }
    /// <summary>
    /// Flies the icons in over about 0.67 s at rate 1.5. At 1 it either reloads for the first bonus
    /// shot, or grows the ticked icon for about 0.4 s and reloads. On the final shot it hides the
    /// icons, reveals the dancing figure over about 1.2 s and opens the floor.
    /// </summary>
    void ShowBonus() {
        if (m_CountdownTimer < 1f) {
            m_CountdownTimer = Mathf.Min(1f, m_CountdownTimer + Time.deltaTime * 1.5f);
            m_BonusIconsParent.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_CountdownTimer);
            m_BonusIconsParent.transform.position = Vector3.Lerp(m_BonusIconsStartPos, m_BonusIconsTargetPos, m_CountdownTimer);
        }
        if (m_CountdownTimer == 1f) {
            m_ScoreSign.GetComponent<Dance>().Rotate = false;
            // A combo still equal to the target means the round has only just started, so no icon
            // has been ticked yet.
            if (TigerManager.Instance.Combo == TigerManager.Instance.CurrentChallenge.TargetScore) {
                TransitionManager.Instance.Reload();
                m_CountdownTimer = 0f;
                m_ShowBonus = false;
            }
            else if (TigerManager.Instance.CurrentChallenge.BonusShots == 0) {
                m_HideBonus = true;
                if (DanceDude != null) {
                    DanceDude.SetActive(true);
                    DanceDude.transform.localScale = Vector3.zero;
                    DanceDude.transform.position = m_BasketParticles.transform.position;
                }
                AudioManager.Instance.Play(AudioManager.GameAudio.Drumroll, 0f);
                m_CountdownParticles.maxParticles = 7;
                m_CountdownParticles.Play();
                m_CountdownTimer = 1.1f;
            }
            else {
                m_CountdownTimer = 1.1f;
            }
        }
        // The figure's scale uses (timer - 1) * 2, so it reaches full size when the timer is at
        // 1.5, halfway through the slower final phase.
        if (m_CountdownTimer > 1f) {
            if (TigerManager.Instance.CurrentChallenge.BonusShots == 0) {
                m_CountdownTimer = Mathf.Min(2f, m_CountdownTimer + 0.75f * Time.deltaTime);
                if (DanceDude != null) {
                    DanceDude.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (m_CountdownTimer - 1f) * 2f);
                }
            }
            else {
                m_CountdownTimer = Mathf.Min(2f, m_CountdownTimer + 2.25f * Time.deltaTime);
            }
            // BonusShots is capped at 4 and the index floored at 0 so the icon lookup stays inside
            // the five-element array.
            TigerManager.Instance.CurrentChallenge.BonusShots = Mathf.Min(4, TigerManager.Instance.CurrentChallenge.BonusShots);
            m_BonusIcons[Mathf.Max(0, TigerManager.Instance.CurrentChallenge.BonusShots)].transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(0.8f, 0.8f, 1f), m_CountdownTimer - 1f);
        }
        if (m_CountdownTimer == 2f) {
            if (TigerManager.Instance.CurrentChallenge.BonusShots == 0) {
                TransitionManager.Instance.CurrentState = TransitionManager.State.OpenFloor;
                if (DanceDude != null) {
                    DanceDude.transform.parent = GameObject.Find("Basket").transform;
                }
            }
            else {
                TransitionManager.Instance.Reload();
            }
            m_CountdownTimer = 0f;
            m_ShowBonus = false;
        }
    }
    public void SetHideBonus() {
        m_HideBonus = true;
    }
    /// <summary>
    /// Shrinks the icon row from full scale over about 0.5 s with its own timer.
    /// </summary>
    void HideBonus() {
        if (m_HideBonusTimer < 1f) {
            m_HideBonusTimer = Mathf.Min(1f, m_HideBonusTimer + 2.0f * Time.deltaTime);
            m_BonusIconsParent.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_HideBonusTimer);
        }
        if (m_HideBonusTimer == 1f) {
            m_HideBonusTimer = 0f;
            m_HideBonus = false;
        }
    }
    /// <summary>
    /// No point is added when the score already equals the current stage's FinishScore. Otherwise
    /// it adds one, saves a new high score and starts the score display.
    /// </summary>
    public void SkipLevel() {
        if (CurrentScore == StageManager.Instance.Stage[TigerManager.Instance.CurrentStage].FinishScore) {
            return;
        }

        CurrentScore++;
        if (CurrentScore > Account.Instance.Highscore) {
            Account.Instance.SetHighScore(CurrentScore);
        }
        CurrentState = State.DisplayScore;
    }
    /// <summary>
    /// Animates one extra-life step per loop. The life flies from m_ExtraLifeWaitPos to the counter
    /// over about 0.57 s and adds a batch on landing. At 100 lives it stops, discards the
    /// remaining lives and hands pending bombs to AddBomb.
    /// </summary>
    void AddLife() {
        if (m_LifeAddTimer == 0f) {
            // The first frame of each life's flight checks the 100-life cap. When it is reached,
            // the rest of the lives are dropped but any pending bombs still follow.
            if (TigerManager.Instance.Lives >= 100) {
                m_AddLife = false;
                ExtraLives = 0;
                if (ExtraBombs > 0) {
                    m_AddBomb = true;
                }
                return;
            }
            if (BonusShowing) {
                m_HideGift = true;
            }
            m_ExtraLife.transform.localScale = new Vector3(.9f, .9f, 1f);
            m_ExtraLife.GetComponent<Renderer>().enabled = true;
            m_ExtraLife.GetComponent<Dance>().RotationSpeed = .5f;
            m_ExtraLife.GetComponent<Dance>().ArcLength = 30;
            Lives.GetComponent<Dance>().Rotate = true;
            Lives.GetComponent<Dance>().RotationSpeed = 1f;
            Lives.GetComponent<Dance>().ArcLength = 30;
            // The start point depends on where the reward came from: the aid kit when it was
            // claimed, the next bonus icon in a challenge, or otherwise a random spot left of and
            // below the lives counter.
            if (m_AddingAid) {
                m_ExtraLifeWaitPos = m_BonusAid.transform.position;
                m_ExtraLife.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge) {
                TigerManager.Instance.CurrentChallenge.BonusShots = Mathf.Max(0, TigerManager.Instance.CurrentChallenge.BonusShots);
                m_ExtraLifeWaitPos = m_BonusIcons[Mathf.Min(4, TigerManager.Instance.CurrentChallenge.BonusShots)].transform.position;
            }
            else {
                m_ExtraLifeWaitPos = new Vector3(Random.Range(-10f, -6f), Lives.transform.position.y - 4f, 10f);
            }

            // A life hides the gear-up sign if it is visible, through HideGearUp.
            if (m_GearUpSign.transform.localScale.x > 0f) {
                m_HideGearUp = true;
            }
        }
        if (m_LifeAddTimer < 1f) {
            m_LifeAddTimer = Mathf.Min(1f, m_LifeAddTimer + Time.deltaTime * 1.75f);
            if (TigerManager.Instance.CurrentMode != TigerManager.GameMode.InGameChallenge) {
                m_ExtraLife.transform.localScale = Vector3.Lerp(new Vector3(0.1f, 0.1f, 0.1f), new Vector3(.9f, .9f, 1f), m_LifeAddTimer);
            }
            m_ExtraLife.transform.position = Vector3.Lerp(m_ExtraLifeWaitPos, m_ExtraLifeStartPos, m_LifeAddTimer);
        }
        // The decision to continue reads ExtraLives before this landing's batch is taken off. On
        // the last landing ExtraLives is zeroed first, so the else branch below still adds the
        // final life.
        if (m_LifeAddTimer == 1f) {
            m_ExtraLife.GetComponent<Renderer>().enabled = false;
            if (TigerManager.Instance.Combo != TigerManager.Instance.CurrentChallenge.TargetScore) {
                AudioManager.Instance.Play(AudioManager.GameAudio.AddLife, .45f + m_Pitch);
            }
            m_Pitch += 0.05f;
            if (ExtraLives > 1) {
                m_LifeAddTimer = 0f;
                m_Pitch = 0f;
            }
            else {
                m_LifeAddTimer = 0f;
                ExtraLives = 0;
                m_AddLife = false;
                Lives.GetComponent<Dance>().ArcLength = 0;
                if (ExtraBombs > 0) {
                    m_AddBomb = true;
                }
            }
            // Large rewards land in batches. For example, 50 lives land as 20, 10, 4, 4, 4, 4, 2,
            // 1 and 1. While the aid is being added, 3 to 6 lives land one at a time.
            if (ExtraLives > 40) {
                TigerManager.Instance.Lives += 20;
                ExtraLives -= 20;
            }
            else if (ExtraLives > 20) {
                TigerManager.Instance.Lives += 10;
                ExtraLives -= 10;
            }
            else if (ExtraLives > 6) {
                TigerManager.Instance.Lives += 4;
                ExtraLives -= 4;
            }
            else if (ExtraLives > 2 && !m_AddingAid) {
                TigerManager.Instance.Lives += 2;
                ExtraLives -= 2;
            }
            else {
                TigerManager.Instance.Lives += 1;
                ExtraLives -= 1;
            }

            if (ExtraBombs == 0 && ExtraLives == 0) {
                m_AddingAid = false;
            }

            LivesText.text = string.Empty + TigerManager.Instance.Lives;
            // "MAX" appears only at exactly 100. AddLives keeps totals from going past that.
            if (TigerManager.Instance.Lives == 100) {
                m_MaxLives.text = "MAX";
            }
            m_HeartParticles.Play();

            // A pending thank-you popup is shown after a life lands, and the flag is then cleared.
            if (JustReviewed) {
                TutorialManager.Instance.SetupPopUp(TutorialManager.Type.ThankYou, string.Empty);
                JustReviewed = false;
            }
        }
    }
    /// <summary>
    /// Works like AddLife for bombs on the same m_LifeAddTimer, with a cap of 20 bombs. The gear-up
    /// sign is hidden only when the shop has nothing to sell.
    /// </summary>
    void AddBomb() {
        if (m_LifeAddTimer == 0f) {
            if (TigerManager.Instance.Bombs >= 20) {
                m_AddBomb = false;
                return;
            }
            if (BonusShowing) {
                m_HideGift = true;
            }

            m_ExtraBomb.GetComponent<Renderer>().enabled = true;
            m_ExtraBomb.transform.localScale = new Vector3(.9f, .9f, 1f);
            m_ExtraBomb.GetComponent<Dance>().RotationSpeed = .5f;
            m_ExtraBomb.GetComponent<Dance>().ArcLength = 30;
            Bombs.GetComponent<Dance>().Rotate = true;
            Bombs.GetComponent<Dance>().RotationSpeed = 1f;
            Bombs.GetComponent<Dance>().ArcLength = 30;
            if (m_AddingAid) {
                m_ExtraLifeWaitPos = m_BonusAid.transform.position;
                m_ExtraLife.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge) {
                TigerManager.Instance.CurrentChallenge.BonusShots = Mathf.Max(0, TigerManager.Instance.CurrentChallenge.BonusShots);
                m_ExtraLifeWaitPos = m_BonusIcons[Mathf.Min(4, TigerManager.Instance.CurrentChallenge.BonusShots)].transform.position;
            }
            else {
                m_ExtraLifeWaitPos = new Vector3(Random.Range(-8f, -3f), Bombs.transform.position.y - 4f, 10f);
            }
            
            if (m_GearUpSign.transform.localScale.x > 0f && !ShopManager.Instance.CanBuy()) {
                m_HideGearUp = true;
            }
        }
        if (m_LifeAddTimer < 1f) {
            m_LifeAddTimer = Mathf.Min(1f, m_LifeAddTimer + Time.deltaTime * 1.75f);
            m_ExtraBomb.transform.position = Vector3.Lerp(m_ExtraLifeWaitPos, m_ExtraBombStartPos, m_LifeAddTimer);
            if (TigerManager.Instance.CurrentMode != TigerManager.GameMode.InGameChallenge) {
                m_ExtraBomb.transform.localScale = Vector3.Lerp(new Vector3(0.1f, 0.1f, 0.1f), Vector3.one, m_LifeAddTimer);
            }
        }
        // Landing clears m_AddingAid. When one bomb or none is left, the sequence ends, and a
        // player who has never used a bomb gets the cursor hint once.
        if (m_LifeAddTimer == 1f) {
            m_ExtraBomb.GetComponent<Renderer>().enabled = false;
            AudioManager.Instance.Play(AudioManager.GameAudio.AddLife, .45f + m_Pitch);
            m_AddingAid = false;

            if (ExtraBombs > 1) {
                m_Pitch = 0f;
            }
            else {
                if (!m_HasUsedBomb && m_BombCursor == null) {
                    m_BombCursor = Object.Instantiate(Resources.Load("Prefabs/BombCursor")) as GameObject;
                }
                Bombs.GetComponent<Dance>().ArcLength = 0;
                m_AddBomb = false;
                ExtraBombs = 0;
                m_Pitch = 0f;
            }
            // Batches work like lives: for example, 8 bombs land as 4, 2, 1 and 1, and 2 bombs
            // land as 1 and 1.
            if (ExtraBombs > 6) {
                TigerManager.Instance.Bombs += 4;
                ExtraBombs -= 4;
            }
            else if (ExtraBombs > 2) {
                TigerManager.Instance.Bombs += 2;
                ExtraBombs -= 2;
            }
            else {
                TigerManager.Instance.Bombs += 1;
                ExtraBombs -= 1;
            }

            BombsText.text = string.Empty + TigerManager.Instance.Bombs;
            if (TigerManager.Instance.Bombs == 20) {
                m_MaxBombs.text = "MAX";
            }
            m_BombParticles.Play();
            m_LifeAddTimer = 0f;
        }
    }
    /// <summary>
    /// The first frame takes one life. At zero lives it shows "X", always asks for the gear-up
    /// sign, and offers the gift when no aid has been taken, no bombs are left and no gift is
    /// showing, for pro users or when a rewarded video is ready.
    /// </summary>
    void RemoveLife() {
        if (m_LerpTimer == 0) {
            m_MaxLives.text = string.Empty;
            m_ExtraLife.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            m_ExtraLife.GetComponent<Renderer>().enabled = true;
            TigerManager.Instance.Lives -= 1;
            if (TigerManager.Instance.Lives == 0) {
                if (!m_TookAid && TigerManager.Instance.Bombs == 0 && !BonusShowing) {
                    if (Account.Instance.ProUser) {
                        m_ShowGift = true;
                    }
                    else if (AdsManager.Instance.VideoIsReady()) {
                        m_ShowGift = true;
                    }
                }
                m_ShowGearUp = true;
                LivesText.text = "X";
                m_ExtraLife.GetComponent<Dance>().ArcLength = 30;
            }
            else {
                LivesText.text = string.Empty + TigerManager.Instance.Lives;
            }
        }
        // The lost life falls 20 units in about 0.67 s at rate 1.5, then the state returns to
        // Idle.
        if (m_LerpTimer < 1f) {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * 1.5f);
            m_ExtraLife.transform.position = Vector3.Lerp(m_ExtraLifeStartPos, m_ExtraLifeTargetPos, m_LerpTimer);
        }
        if (m_LerpTimer == 1f) {
            m_LerpTimer = 0f;
            CurrentState = State.Idle;
            m_ExtraLife.GetComponent<Renderer>().enabled = false;
        }
    }
    /// <summary>
    /// Plays a bomb thrown into the basket. The first frame takes one bomb and sets two targets
    /// above the level's basket. Time slows to 0.2 while the bomb grows, holds briefly, then drops
    /// into the basket as time returns to 1 plus SpeedBoost, and the drop counts as a goal.
    /// </summary>
    void RemoveBomb() {
        if (m_LerpTimer == 0) {
            m_MaxBombs.text = string.Empty;
            AudioManager.Instance.PlayClick();
            m_ExtraBomb.GetComponent<Renderer>().enabled = true;
            TigerManager.Instance.Bombs -= 1;
            m_ExtraBomb.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            m_ExtraBomb.GetComponent<Dance>().RotationSpeed = 3f;
            m_ExtraBomb.GetComponent<Dance>().ArcLength = 40;
            if (TigerManager.Instance.Bombs == 0) {
                BombsText.text = "X";
                if (!m_TookAid && TigerManager.Instance.Lives == 0 && !BonusShowing) {
                    if (Account.Instance.ProUser) {
                        m_ShowGift = true;
                    }
                    else if (AdsManager.Instance.VideoIsReady()) {
                        m_ShowGift = true;
                    }
                }
                if (TigerManager.Instance.Lives == 0) {
                    m_ShowGearUp = true;
                }            
            }
            else {
                BombsText.text = string.Empty + TigerManager.Instance.Bombs;
            }
            // The first target is at a fixed height of 4.5 over the basket's x. The second is 3
            // units above the basket itself.
            m_ExtraBombTargetPos = new Vector3(LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel].x, 4.5f, -5f);
            m_ExtraBombTargetPos2 = new Vector3(m_ExtraBombTargetPos.x, LevelSettings.BasketPosition[TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel].y + 3f, -4.5f);
        }
        
        // Time.deltaTime shrinks as timeScale falls, so this 0.25 s phase stretches out in real
        // time as it goes.
        if (m_LerpTimer < 1f) {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * 4.0f);
            m_ExtraBomb.transform.position = Vector3.Lerp(m_ExtraBombStartPos, m_ExtraBombTargetPos, m_LerpTimer);
            m_ExtraBomb.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(2.5f, 2.5f, 1f), m_LerpTimer);
            Time.timeScale = Mathf.Lerp(1f, 0.2f, m_LerpTimer);
        }
        if (m_LerpTimer == 1f) {
            m_LerpTimer = 1.1f;
        }
        // A short hold of about 0.03 s of scaled time at rate 30.
        if (m_LerpTimer > 1f && m_LerpTimer < 2f) {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime*30f);
        }
        if (m_LerpTimer == 2f) {
            
            m_LerpTimer= 2.1f;
            m_ExtraBomb.GetComponent<Dance>().ArcLength = 0;
        }
        // The drop takes about 0.1 s at rate 10 and shrinks the bomb from 2.5 to 1.5.
        if (m_LerpTimer > 2f) {
            m_LerpTimer = Mathf.Min(3f, m_LerpTimer + Time.deltaTime * 10f);
            m_ExtraBomb.transform.position = Vector3.Lerp(m_ExtraBombTargetPos, m_ExtraBombTargetPos2, m_LerpTimer - 2f);
            m_ExtraBomb.transform.localScale = Vector3.Lerp(new Vector3(2.5f, 2.5f, 1f), new Vector3(1.5f, 1.5f, 1f), m_LerpTimer - 2f);
            Time.timeScale = Mathf.Lerp(.2f, 1f+RubberScript.SpeedBoost, m_LerpTimer - 2f);
        }
        // Idle is set before HandleGoal, because HandleGoal rejects goals while the state is
        // RemoveBomb.
        if (m_LerpTimer == 3f) {
            m_LerpTimer = 0;
            CurrentState = State.Idle;
            HandleGoal();
            m_ExtraBomb.GetComponent<Renderer>().enabled = false;
        }
    }
    /// <summary>
    /// Over about 1 s, it lifts the lives and bombs rows 10 units, lifts the gear and sign 20
    /// units, and shrinks the gear-up sign and the aid kit if they are visible. It then hands
    /// control to the menu.
    /// </summary>
    void RemoveHud() {
        if (m_LerpTimer < 1f) {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * 1f);
            LivesText.transform.position = Vector3.Lerp(m_LivesStartPos, m_LivesRemovePos, m_LerpTimer);
            BombsText.transform.position = Vector3.Lerp(m_BombsStartPos, m_BombRemovePos, m_LerpTimer);
            m_Gear.transform.position = Vector3.Lerp(m_GearStartPos, new Vector3(m_GearStartPos.x, m_GearStartPos.y + 20, m_GearStartPos.z), m_LerpTimer);
            m_MainSign.transform.position = Vector3.Lerp(m_ScoreSignStartPos, new Vector3(m_ScoreSignStartPos.x, m_ScoreSignStartPos.y + 20, m_ScoreSignStartPos.z), m_LerpTimer);

            //Gear Up
            if (m_GearUpSign.transform.localScale.x>0f) {
                m_GearUpSign.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_LerpTimer);
            }

            //Aid Kit
            if (m_BonusAid.activeSelf) {
                if (m_BonusAid.transform.localScale.x > 0f) {
                    m_BonusAid.transform.localScale = Vector3.Lerp(new Vector3(1.2f, 1.2f, .1f), Vector3.zero, m_LerpTimer);
                }
            }
        }
        if (m_LerpTimer == 1f) {
            m_LerpTimer = 0f;
            CurrentState = State.Idle;
            GameManager.CurrentGameState = GameManager.GameState.Menu;
            Debug.Log("switched to menu");
            MenuManager.Instance.CurrentAction = MenuManager.MenuAction.BringMenu;
        }
    }
    /// <summary>
    /// Flies the coin in over about 0.25 s while time slows to half speed, then rolls the outcome
    /// and starts FlipCoin.
    /// </summary>
    void ShowCoin() {
        if (m_LerpTimer == 0) {
            m_CoinFlip.GetComponent<Renderer>().enabled = true;
        }
        if (m_LerpTimer < 1f) {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * 4f);
            m_CoinFlip.transform.position = Vector3.Lerp(m_CoinFlipStartPos, m_CoinFlipTargetPos, m_LerpTimer);
            Time.timeScale = Mathf.Lerp(1f, .5f, m_LerpTimer);
        }
        if (m_LerpTimer == 1f) {
            // The roll is 0 to 100 inclusive, and a roll at or below CoinflipLuck wins. For
            // example, luck 30 wins on 31 of 101 rolls, about 31%.
            m_Rand = Random.Range(0, 101);
            if (m_Rand <= Account.Instance.CoinflipLuck()) {
                m_Rand = m_WinningFlips[Random.Range(0, m_WinningFlips.Length)];
            }
            else {
                m_Rand = m_LosingFlips[Random.Range(0, m_LosingFlips.Length)];
            }

            // For example, 4 flips target 820 degrees at rate 7, and 5 flips target 1000 degrees
            // at rate 6.
            m_CoinFlipTargetRot = new Vector3(100 + 180 * m_Rand, 0f, 0f);
            m_CoinFlipSpeed = 11 - m_Rand;
            m_LerpTimer = 0f;
            CurrentState = State.FlipCoin;
            AudioManager.Instance.PlaySpin();
        }
    }
    /// <summary>
    /// Spins the coin while slowing time from 0.5 to 0.01, holds briefly, plays a win or loss sound
    /// by parity and restores time, then moves the coin up to y 10 on a win or down to y -15 on a
    /// loss over about 0.4 s.
    /// </summary>
    void FlipCoin() {
        if (m_LerpTimer < 1f) {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_CoinFlipSpeed);
            m_Rotation.eulerAngles = Vector3.Slerp(m_CoinFlipStartRot, m_CoinFlipTargetRot, m_LerpTimer);
            m_CoinFlip.transform.rotation = m_Rotation;
            // Because deltaTime is scaled, the spin slows sharply in real time near its end.
            Time.timeScale = Mathf.Lerp(.5f, .01f, m_LerpTimer);
        }
        if (m_LerpTimer == 1f) {
            AudioManager.Instance.StopSpin();
            m_LerpTimer = 1.01f;
        }
        if (m_LerpTimer > 1f && m_LerpTimer < 2f) {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * 350f);
        }
        if (m_LerpTimer == 2f) {
            if (m_Rand%2 == 0) {
                AudioManager.Instance.Play(AudioManager.GameAudio.AddLife, .4f);
            }
            else {
                AudioManager.Instance.Play(AudioManager.GameAudio.EndSpinSound, .75f);
            }
            m_LerpTimer = 2.01f;
            Time.timeScale = 1f;
        }
        if (m_LerpTimer > 2f) {
            m_LerpTimer = Mathf.Min(3f, m_LerpTimer + Time.deltaTime * 2.5f);
            if (m_Rand%2 == 0) {
                m_CoinFlip.transform.position = Vector3.Lerp(m_CoinFlipTargetPos, new Vector3(0f, 10f, -7f), m_LerpTimer - 2f);
            }
            else {
                m_CoinFlip.transform.position = Vector3.Lerp(m_CoinFlipTargetPos, new Vector3(0f, -15f, -7f), m_LerpTimer - 2f);
            }
        }
        // A win reloads for another try, and a loss ends the game. Either way the coin goes back
        // to its parked start.
        if (m_LerpTimer == 3f) {
            if (m_Rand%2 == 0) {
                Time.timeScale = 1f;
                TransitionManager.Instance.Reload();
                // Nothing in this class clears m_WonCoinFlip, so CoinflipsWon grows by at most one
                // per instance.
                if (!m_WonCoinFlip) {
                    m_WonCoinFlip = true;
                    CoinflipsWon += 1;
                }
            }
            else {
                TransitionManager.Instance.CurrentState = TransitionManager.State.GameOver;
            }
            m_Rotation.eulerAngles = m_CoinFlipStartRot;
            m_CoinFlip.transform.rotation = m_Rotation;
            m_CoinFlip.transform.position = m_CoinFlipStartPos;
            m_CoinFlip.GetComponent<Renderer>().enabled = false;
            m_LerpTimer = 0f;
            CurrentState = State.Idle;
        }
    }
    /// <summary>
    /// Reads one left click, ignored during transitions or tutorials, casts a ray up to 100 units
    /// from the main camera and branches on the name of the collider hit. Only the first collider
    /// on the ray counts.
    /// </summary>
    void CheckMouse() {
        if (Input.GetMouseButtonDown(0)) {
            if (TransitionManager.Instance.Running() || TutorialManager.Instance.Showing) {
                return;
            }
            Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;

            if (Physics.Raycast(myRay, out rayHit, 100f)) {
                switch (rayHit.collider.name) {
                    // A retry is allowed only after launch, before game over, with no goal counted
                    // and no lives or bombs being added. In a challenge with no lives left it also
                    // asks for the gear-up sign.
                    case "Front":
                        RubberScript.ReplayOn = false;
                        if (RubberScript.Launched && !TigerManager.Instance.GameOver && !GoalScript.Goal && !m_AddLife && !m_AddBomb) {
                            AudioManager.Instance.Play(AudioManager.GameAudio.Reload, 0f);
                            TigerManager.Instance.Retry();
                            m_LerpTimer = 0f;
                            if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge && TigerManager.Instance.Lives == 0) {
                                m_ShowGearUp = true;
                            }
                        }
                        break;
                    // Checkpoints can't be opened in Survival mode or while the camera is moving.
                    case "SIGN_COL":
                        if (CameraManager.IsMoving || TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival) {
                            return;
                        }
                        AudioManager.Instance.PlayClick();
                        TigerManager.Instance.PauseGame();
                        GameManager.CurrentGameState = GameManager.GameState.Checkpoints;
                        CameraManager.Instance.SetState(CameraManager.State.GoToCheckpoints);
                        WentToCheckpoints = true;
                        break;
                    case "TipBulb":
                        ShowReplay();
                        break;
                    case "TipVid":
                        AdsManager.Instance.ShowTrollAd();
                        break;
                    // In free throws the gear opens checkpoints, and in other modes it opens the
                    // menu.
                    case "GEAR":
                        if (CameraManager.IsMoving) {
                            return;
                        }
                        AudioManager.Instance.PlayClick();
                        TigerManager.Instance.PauseGame();
                        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) {
                            TigerManager.Instance.SwitchedLevel = false;
                            CameraManager.Instance.SetState(CameraManager.State.GoToCheckpoints);
                            GameManager.CurrentGameState = GameManager.GameState.Checkpoints;
                        }
                        else {
                            CameraManager.Instance.SetState(CameraManager.State.GoToMenu);
                        }
                        break;
                    // Assigning CurrentState directly relies on m_LerpTimer being 0 in Idle.
                    // UsedBomb then stops the combo from rising in HighScore mode and stops the
                    // "xN" text from updating.
                    case "bombastic":
                        if (TigerManager.Instance.Bombs > 0 && !TigerManager.Instance.Paused) {
                            if (!m_HasUsedBomb) {
                                Account.Instance.SetUsedBomb();
                                m_HasUsedBomb = true;
                            }
                            CurrentState = State.RemoveBomb;
                            UsedBomb = true;
                            BombsThrown += 1;
                        }
                        break;
                    case "GearUp":
                        WentToShop = true;
                        AudioManager.Instance.PlayClick();
                        TigerManager.Instance.PauseGame();
                        CameraManager.Instance.SetState(CameraManager.State.GoToShop);

                        break;
                    case "NEXT_LEVEL":
                        if (CameraManager.IsMoving) {
                            return;
                        }
                        AudioManager.Instance.PlayClick();
                        TigerManager.Instance.SwitchLevel(1);
                        break;
                    case "PREVIOUS_LEVEL":
                        if (CameraManager.IsMoving) {
                            return;
                        }
                        AudioManager.Instance.PlayClick();
                        TigerManager.Instance.SwitchLevel(-1);
                        break;
                    // Pro users get the reward at once. Others are shown a rewarded ad.
                    case "BonusAidPro(Clone)":
                    case "BonusAidVid(Clone)":
                        AudioManager.Instance.PlayClick();
                        if (Account.Instance.ProUser) {
                            GiveReward();
                        }
                        else {
                            AdsManager.Instance.ShowRewardedAd(AdsManager.AdType.Ingame);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Only works in free throws: swaps in the "Tiger" ball and keeps the previous name, reloads,
    /// zeroes the score, resets the HUD and starts the ball's replay.
    /// </summary>
    public void ShowReplay() {
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) {
            LerpButtonManager.Instance.Set(LerpButtonManager.Button.TipBulb);
            m_CountdownParticles.transform.position = TipBulb.transform.position;
            m_CountdownParticles.Play();
            TigerManager.Instance.PreviousName = TigerManager.Instance.BallName;
            TigerManager.Instance.BallName = "Tiger";
            TigerManager.Instance.SwitchedBall = true;
            TransitionManager.Instance.Reload();
            CurrentScore = 0;
            Reset();
            TigerManager.Instance.Ball.GetComponent<RubberScript>().HandleReplay();
        }
    }
    /// <summary>
    /// Starts HideAid through m_AddingAid, which rolls and grants the reward. m_TookAid blocks
    /// further gift offers until Reset clears it in HighScore or challenge mode.
    /// </summary>
    public void GiveReward() {
        m_AddingAid = true;
        m_TookAid = true;
    }
    /// <summary>
    /// Caps the pending amounts to 100 lives and 20 bombs, then starts AddLife; bombs follow after
    /// the lives. For example, 98 lives plus 5 extra is capped to 2 extra. With ExtraLives 0 and
    /// fewer than 100 lives, one life still lands.
    /// </summary>
    public void AddLives() {
        if (TigerManager.Instance.Lives + ExtraLives > 100) {
            ExtraLives = 100 - TigerManager.Instance.Lives;
        }
        if (TigerManager.Instance.Bombs + ExtraBombs > 20) {
            ExtraBombs = 20 - TigerManager.Instance.Bombs;
        }

        m_AddLife = true;
        m_Pitch = 0f;
    }
    /// <summary>
    /// Starts AddBomb directly with the same 20-bomb cap. As with lives, a pending count of 0 still
    /// lands one bomb when fewer than 20 are held.
    /// </summary>
    public void AddBombs() {
        if (TigerManager.Instance.Bombs + ExtraBombs > 20) {
            ExtraBombs = 20 - TigerManager.Instance.Bombs;
        }
        m_AddBomb = true;
        m_Pitch = 0f;
    }
    /// <summary>
    /// Resets the shared timer so the new state begins with its first-frame setup.
    /// </summary>
    public void SetState(State setState) {
        m_LerpTimer = 0f;
        CurrentState = setState;
    }
	// stars
    public void SetFreeThrowStars(bool set, bool newBest) {
        // Shows or hides the stars and thunder. When shown, the fill and the thunder come from the
        // saved level score. With newBest, it plays effects for this goal and sets m_ThreeStarred
        // or m_Thundered for DisplayScore.
        m_FreeThrowStars.SetActive(set);
        m_Thunder.SetActive(set);
        if (set) {
            int score = Account.Instance.GetLevelScore(TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel);
            m_Thunder.SetActive(score >= 6);
            Renderer[] stars = m_FreeThrowStars.GetComponentsInChildren<Renderer>();
            // Each star takes material 0 or 2 from score steps. For example, score 2 gives 2, 2
            // and 0, and score 3 or more fills all three.
            stars[0].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, score * 2)];
            stars[1].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, Mathf.Max(0, score * 2 - 2))];
            stars[2].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, Mathf.Max(0, score * 2 - 4))];

            // Star effects play only while the run's score is 3 or less. The particle moves 0.5
            // units per point of saved score, and the pitch rises 0.1 per point of run score.
            if (newBest) {
                ParticleSystem[] effects = m_FreeThrowStars.GetComponentsInChildren<ParticleSystem>();
                if (CurrentScore <= 3) {
                    effects[0].transform.transform.localPosition = new Vector3(score * 0.5f, 0f, -2f); 
                    effects[0].Play();
                    AudioManager.Instance.Play(AudioManager.GameAudio.AddLife, 0.5f + CurrentScore * .1f);
                    if (CurrentScore == 3) {
                        m_ThreeStarred = true;
                        if (TigerManager.Instance.CurrentLevel == 4) {
                            AudioManager.Instance.Play(AudioManager.GameAudio.BallDrums, 1f);
                        }
                    }
                }
			// thunder
                if (score == 6) {
                    m_Thundered = true;
                    m_Thunder.SetActive(true);
                    AudioManager.Instance.Play(AudioManager.GameAudio.NewHighScore, 0f);
                    effects[1].Play();

                    // The first thunder in a world plays drums and a popup.
                    bool isFirstThunder = Account.Instance.GetThunder(TigerManager.Instance.CurrentWorld);
                    if (isFirstThunder) {
                        AudioManager.Instance.Play(AudioManager.GameAudio.BallDrums, 1f);
                        TutorialManager.Instance.SetupPopUp(TutorialManager.Type.Thunders, string.Empty);
                    }
                }
                else {
                    m_CountdownParticles.transform.position = m_HighScoreText.transform.position;
                    m_CountdownParticles.maxParticles = 20;
                    m_CountdownParticles.Play();
                }
            }
        }
    }
    /// <summary>
    /// Picks the free-throw level from saved scores. With the world's thunder it picks level 4.
    /// With a world score of 3 or more it picks the first level scoring 3 to 5. Otherwise it picks
    /// the first level under 3. A level the player switched to by hand is kept, and no matching
    /// level leaves CurrentLevel unchanged.
    /// </summary>
    private void AutoselectFtLevel() {
        m_LevelSwitch.SetActive(false);
        int score = 0;
        if (Account.Instance.GetThunder(TigerManager.Instance.CurrentWorld)) {
            m_LevelSwitch.SetActive(true);
            if (!TigerManager.Instance.SwitchedLevel) {
                TigerManager.Instance.CurrentLevel = 4;
            }
        }
        else if (Account.Instance.GetWorldScore(TigerManager.Instance.CurrentWorld) >= 3f) {
            // Stops at the first match, so with scores 6, 4, 5 it picks level 1.
            for (int i = 0; i < 5; i++) {
                score = Account.Instance.GetLevelScore(TigerManager.Instance.CurrentWorld, i);
                if (score >= 3 && score < 6) {
                    m_LevelSwitch.SetActive(true);
                    if (!TigerManager.Instance.SwitchedLevel) {
                        TigerManager.Instance.CurrentLevel = i;
                    }
                    break;
                }
            }
        }
        else if (Account.Instance.GetWorldScore(TigerManager.Instance.CurrentWorld) < 3f) {
            for (int i = 0; i < 5; i++) {
                score = Account.Instance.GetLevelScore(TigerManager.Instance.CurrentWorld, i);
                if (score < 3) {
                    TigerManager.Instance.CurrentLevel = i;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Asks for the gear-up sign when no lives are left. ShowGearUp still checks whether there is
    /// anything to offer.
    /// </summary>
    public void CheckpointCheck() {
        if (TigerManager.Instance.Lives == 0) {
            m_ShowGearUp = true;
        }
    }
    /// <summary>
    /// Restores the HUD for the current mode and cancels any life, bomb, coin and spot animations
    /// in progress. The steps after the mode branches run in every mode and return the state to
    /// Idle.
    /// </summary>
    public void Reset() {
        if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore ||
            TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge) {
            Instance.ShowTipIcons(false, false);
            m_BonusAid.SetActive(false);
            m_TookAid = false;
            BonusShowing = false;
            SetFreeThrowStars(false, false);

            // Saves the run's coin total, held plus spent, as a possible best before clearing
            // both.
            Account.Instance.SetBestCoins(CoinsNum + CoinsSpent);
            CoinsSpent = 0;
            CoinsNum = 0;
            ComboHud.text = string.Empty + CoinsNum;
            ExtraLives = 0;
            ExtraBombs = 0;
            Lives.SetActive(true);
            Bombs.SetActive(true);
            m_ExtraLife.SetActive(true);
            m_LevelNumText.text = string.Empty;
            m_LevelSwitch.SetActive(false);
            m_Score.text = string.Empty + CurrentScore;
            Lives.transform.position = m_LivesStartPos;
            Bombs.GetComponent<Dance>().ArcLength = 0;
            Lives.GetComponent<Dance>().ArcLength = 0;
            m_MaxLives.text = string.Empty;
            m_MaxBombs.text = string.Empty;
            if (TigerManager.Instance.Lives > 0) {
                LivesText.text = string.Empty + TigerManager.Instance.Lives;
                m_GearUpSign.transform.localScale = Vector3.zero;
                if (TigerManager.Instance.Lives == 100) {
                    m_MaxLives.text = "MAX";
                }
            }
            else {
                // With no lives, the gear-up sign is set to full scale and also requested, and a
                // gift is offered under the same rules as RemoveLife.
                LivesText.text = "X";
                if (!m_TookAid && TigerManager.Instance.Bombs == 0) {
                    if (Account.Instance.ProUser) {
                        m_ShowGift = true;
                    }
                    else if (AdsManager.Instance.VideoIsReady()) {
                        m_ShowGift = true;
                    }
                }
                m_ShowGearUp = true;
                m_GearUpSign.transform.localScale = Vector3.one;
            }
            Bombs.transform.position = m_BombsStartPos;
            if (TigerManager.Instance.Bombs > 0) {
                BombsText.text = string.Empty + TigerManager.Instance.Bombs;
                if (TigerManager.Instance.Bombs == 20) {
                    m_MaxBombs.text = "MAX";
                }
            }
            else
                BombsText.text = "X";
            m_Rotation.eulerAngles = m_CoinFlipStartRot;
            m_CoinFlip.transform.rotation = m_Rotation;
            m_CoinFlip.transform.position = m_CoinFlipStartPos;
            m_CoinFlip.GetComponent<Renderer>().enabled = false;
            m_AddLife = false;
            m_AddBomb = false;
            m_ExtraLife.transform.position = m_ExtraLifeStartPos;
            m_ExtraBomb.transform.position = m_ExtraBombStartPos;
            m_ExtraLife.GetComponent<Renderer>().enabled = false;
            m_ExtraBomb.GetComponent<Renderer>().enabled = false;
            m_LifeAddTimer = 0f;
            m_ShowComboTimer = 0;
            m_ShowCoinsHud = false;
            m_HideCoins = false;
            m_IsSpawning = false;

            m_FreeHighscore.SetActive(false);

            m_SpotTimer = 0f;
            NewSpot = false;
            m_SpotStamp.SetActive(false);
        }
        else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) {
            // Free throws hide lives and bombs and show the level's saved best. The score text
            // shows the level index as world * 5 + level, for example world 2, level 3 gives 13.
            Instance.ShowTipIcons(false, false);
            AutoselectFtLevel();
            m_BonusAid.SetActive(false);
            SetFreeThrowStars(true, false);
            Lives.SetActive(false);
            Bombs.SetActive(false);
            m_ExtraLife.SetActive(false);
            int index = TigerManager.Instance.CurrentWorld * 5 + TigerManager.Instance.CurrentLevel;
            int highscore = Account.Instance.GetLevelScore(TigerManager.Instance.CurrentWorld, TigerManager.Instance.CurrentLevel);
            m_FreeHighscore.SetActive(true);
            m_HighScoreText.text = string.Empty + highscore;
            m_GearUpSign.transform.localScale = Vector3.zero;

            m_LevelNumText.color = TransitionManager.Instance.GetColor(TigerManager.Instance.CurrentWorld);
            m_LevelNumText.text = "Lvl";
            m_Score.text = string.Empty + index;
        }
        else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.Survival) {
            // Survival hides lives, bombs, tips, the aid and the stars, and shows only the running
            // score.
            ShowTipIcons(false, false);
            m_BonusAid.SetActive(false);
            SetFreeThrowStars(false, false);
            Lives.SetActive(false);
            Bombs.SetActive(false);
            m_ExtraLife.SetActive(false);

            m_FreeHighscore.SetActive(false);
            m_LevelNumText.text = string.Empty;
            m_LevelSwitch.SetActive(false);
            m_Score.text = string.Empty + CurrentScore;

            m_GearUpSign.transform.localScale = Vector3.zero;
        }
        // Runs for every mode: puts the gear and sign back, syncs the clone text, clears shared
        // timers and hides the bonus icons and combo HUD by zero scale.
        m_Gear.transform.position = m_GearStartPos;
        m_MainSign.transform.position = m_ScoreSignStartPos;

        m_MainSign.transform.localScale = Vector3.one;

        m_ScoreClone.text = m_Score.text;
        m_LerpTimer = 0f;
        m_Pitch = 0f;
        CurrentState = State.Idle;
        m_BonusIconsParent.transform.localScale = Vector3.zero;
        m_ComboHud.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Swaps the current kit for the Pro prefab at the same local position under the main HUD.
    /// Object.Destroy removes the old one at the end of the frame.
    /// </summary>
    public void ReplaceAidKit() {
        Vector3 pos = Vector3.zero;
        if (m_BonusAid) {
            pos = m_BonusAid.transform.localPosition;
        }
        Object.Destroy(m_BonusAid);
        m_BonusAid = Object.Instantiate(Resources.Load("Prefabs/BonusAidPro")) as GameObject;
        if (m_BonusAid != null && m_MainHud != null) {
            m_BonusAid.transform.parent = m_MainHud.transform;
            m_BonusAid.transform.localPosition = pos;
        }
    }
}
