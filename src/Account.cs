/*
 * Keeps the player's progress and settings in Unity PlayerPrefs behind a lazily created singleton,
 * with getter and setter pairs over the string keys declared below. Init must run first: it
 * applies one-time migrations, seeds a new install, builds the shop price tables and sends
 * start-up analytics. Money, Highscore and SurvivalScore are cached in fields, and Money changes
 * stay in memory until Save writes them. Purchases go from Buy through GetPrice and RemoveMoney,
 * while per-stage lives and bombs are mirrored into StageManager stages. SaveAllData and
 * ReadAllData pack and restore core progress as one pipe-separated string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class Account
{
    /// <summary>
    /// Created on first access to Instance; the empty constructor sets nothing, so Init must be
    /// called before prices, bests or events are used.
    /// </summary>
    static Account s_Instance;

    /// <summary>
    /// Each of these flags marks a one-time migration in Init as done; PlayerPrefs returns 0 for a
    /// missing key, so any save without the flag runs that migration once and then sets it to 1.
    /// </summary>
    const string UPDATED = "UPDATED";
    const string UPDATEDV2 = "UPDATEDV2";
    const string UPDATEDV3 = "UPDATEDV3";

    const string SELECTED_BALL = "SELECTED_BALL";
    const string BALLS_UNCOVERED = "BALLS_UNCOVERED";
    const string TOTAL_MONEY = "TOTAL_MONEY";
    const string PERMANENT_LIVES = "PERMANENT_LIVES";
    const string PERMANENT_BOMBS = "PERMANENT_BOMBS";
    const string COINFLIP_LUCK = "COINFLIP_LUCK";

    const string HIGHSCORE = "HIGHSCORE";
    const string SURVIVALSCORE = "SURVIVALSCORE";
    const string LEVEL_SCORE = "LEVEL_SCORE";
    const string HAS_REVIEWED = "HAS_REVIEWED";
    const string SOUND_OFF = "SOUND_OFF";
    const string MUSIC_OFF = "MUSIC_OFF";
    const string PLAYER_ID = "PLAYER_ID";
    /// <summary>
    /// Prefixes that get a stage index appended, giving one key per stage such as LIVES_AT_STAGE_3.
    /// </summary>
    const string LIVES_AT_STAGE_ = "LIVES_AT_STAGE_";
	const string BOMBS_AT_STAGE_ = "BOMBS_AT_STAGE_";
    const string CHECKPOINTS_UNLOCKED = "CHECKPOINTS_UNLOCKED";
    const string HAS_PRO = "HAS_PRO";
    const string HAS_SEEN_STAGE_MAP = "HAS_SEEN_STAGE_MAP";
    const string HAS_SEEN_STAGE_ARROW = "HAS_SEEN_STAGE_ARROW";
    const string HAS_SWITCHED_MODE = "HAS_SWITCHED_MODE";
    const string HAS_SEEN_SURVIVAL = "HAS_SEEN_SURIVIVAL";
    const string HAS_USED_BOMB = "HAS_USED_BOMB";
	const string HAS_LOGGED_IN = "HAS_LOGGED_IN";
    const string FIRST_LOGIN = "FIRST_LOGIN";
	const string SHUFFLE_PREF = "SHUFFLE_PREF";

    const string COINS_BEST = "COINS_BEST";
    const string COMBO_BEST = "COMBO_BEST";
    const string SHOTS = "SHOTS";
    const string SHOTS_MISSED = "SHOTS_MISSED";
    const string TIME_PLAYED = "TIME_PLAYED";
    const string SPOTS_NUM = "SPOTS_NUM";

    const string HAS_SEEN_STATS = "HAS_SEEN_STATS";
    const string HAS_SEEN_SHUFFLE = "HAS_SEEN_SHUFFLE";
    const string HAS_SEEN_EXTRA = "HAS_SEEN_EXTRA";
    const string HAS_SEEN_BALLS = "HAS_SEEN_BALLS";

	const string AD_TARGET_TIME = "AD_TARGET_TIME";

	const string BONUS_LIVES = "BONUS_LIVES";
	const string BONUS_BOMBS = "BONUS_BOMBS";

	const string KEYS = "KEYS";
	const string KEY_TARGET_TIME = "KEY_TARGET_TIME";

	const string SPOTS_DISCOVERED = "SPOTS_DISCOVERED";
	const string BALLS_DISCOVERED = "BALLS_DISCOVERED";

    /// <summary>
    /// Cached copies of the stored bests, loaded in Init, so SetBestCombo and SetBestCoins can
    /// compare without reading PlayerPrefs.
    /// </summary>
    int m_BestCombo;
    int m_BestCoins;

    public string Id;
    public int Highscore;
    public int SurvivalScore;

    public int Money;

    /// <summary>
    /// Price tables filled in Init and indexed by how many of each item has been bought; see
    /// GetPrice.
    /// </summary>
    int[] m_LifePrices;
    int[] m_BombPrices;
    int[] m_LuckPrices;

    /// <summary>
    /// Time.time at Init or at the last SetTimePlayed call, used to measure the seconds played
    /// since then.
    /// </summary>
    float m_Time;

    public bool ProUser;

    /// <summary>
    /// World indices for which AddTipAdShown was called; held only in memory and created on first
    /// use, so it starts empty for every new Account instance.
    /// </summary>
    List<int> m_WorldsWithTipAdShown;

    public Account()
    {

    }

    public static Account Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new Account();

            return s_Instance;
        }
    }

    /// <summary>
    /// Runs migrations, loads cached values, builds price tables, seeds a new install and sends
    /// start-up analytics; the order matters because later steps read what earlier steps write.
    /// </summary>
    public void Init()
    {
        if (PlayerPrefs.GetInt(UPDATED) == 0)
        {
            // One-time migration that adds the review flag (0 or 1) to the stored permanent lives,
            // which is why GetPrice subtracts HasReviewed again when indexing the life prices.
            PlayerPrefs.SetInt(PERMANENT_LIVES, PermanentLives() + Account.Instance.HasReviewed());
            PlayerPrefs.SetInt(UPDATED, 1);
        }

        if (PlayerPrefs.GetInt(UPDATEDV2) == 0)
        {
            PlayerPrefs.SetInt(COMBO_BEST, 0);
            PlayerPrefs.SetInt(UPDATEDV2, 1);
        }

        Highscore = PlayerPrefs.GetInt(HIGHSCORE);
        SurvivalScore = PlayerPrefs.GetInt(SURVIVALSCORE);
        m_Time = Time.time;
        m_BestCombo = GetBestCombo();
        m_BestCoins = GetBestCoins();

        // Entry k is the price of the (k+1)th life bought beyond the starting five; GetPrice
        // clamps the index to 14, so every life past that costs 0.
        m_LifePrices = new int[15];
        m_LifePrices[0] = 200;
        m_LifePrices[1] = 300;
        m_LifePrices[2] = 500;
        m_LifePrices[3] = 750;
        m_LifePrices[4] = 1000;
        m_LifePrices[5] = 1250;
        m_LifePrices[6] = 1500;
        m_LifePrices[7] = 2000;
        m_LifePrices[8] = 2500;
        m_LifePrices[9] = 3000;
        m_LifePrices[10] = 4000;
        m_LifePrices[11] = 6000;
        m_LifePrices[12] = 7500;
        m_LifePrices[13] = 10000;
        m_LifePrices[14] = 0;

        // Entry k is the price of the (k+1)th bomb; GetPrice clamps the index to 9, so every bomb
        // from the tenth on costs 5000.
        m_BombPrices = new int[10];
        m_BombPrices[0] = 400;
        m_BombPrices[1] = 600;
        m_BombPrices[2] = 800;
        m_BombPrices[3] = 1000;
        m_BombPrices[4] = 1200;
        m_BombPrices[5] = 1500;
        m_BombPrices[6] = 1750;
        m_BombPrices[7] = 2000;
        m_BombPrices[8] = 3500;
        m_BombPrices[9] = 5000;

        m_LuckPrices = new int[25];

        // Doubles each step, giving 20, 40, 80, ... so entry k is 20 * 2^k; the last entry, k =
        // 24, is 335,544,320, which still fits an int.
        int luckPrice = 20;

        for (int I = 0; I < m_LuckPrices.Length; I++)
        {
            m_LuckPrices[I] = luckPrice;
            luckPrice += luckPrice;
        }
			
        // Guarantees at least the five starting lives on every launch.
        if (PermanentLives() < 5)
            PlayerPrefs.SetInt(PERMANENT_LIVES, 5);

        // With no stored player id the save is treated as new: a GUID is generated and starting
        // lives of 5, no bombs, coin-flip luck of 50 and 5 lives at stage 0 are written.
        if (GetId() == string.Empty)
        {
            SetId();
            PlayerPrefs.SetInt(PERMANENT_LIVES, 5);
            PlayerPrefs.SetInt(PERMANENT_BOMBS, 0);
            PlayerPrefs.SetInt(COINFLIP_LUCK, 50);
            PlayerPrefs.SetInt(LIVES_AT_STAGE_ + 0, 5);
        }

        Id = GetId();
        Money = TotalMoney();
        ProUser = HasPro() == 1;

        // Third migration sets the key count to KeyManager.Instance.START_KEYS and clears the ad
        // timer, so KeyManager must be available when Init runs; non-pro players also get the
        // stage arrow hint again.
        if (PlayerPrefs.GetInt(UPDATEDV3) == 0)
        {
            PlayerPrefs.SetInt(KEYS, KeyManager.Instance.START_KEYS);
            PlayerPrefs.DeleteKey(AD_TARGET_TIME);
            if (!ProUser)
            {
                PlayerPrefs.SetInt(HAS_SEEN_STAGE_ARROW, 0);
            }
            PlayerPrefs.SetInt(UPDATEDV3, 1);
        }

        // Called after Highscore and Money are loaded, because SetupEvents picks its analytics
        // buckets from them.
        SetupEvents();

        // Checked on every launch, so the achievement is requested again each time while the
        // highscore is at least 500.
        if (Highscore >= 500) GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_500_POINTS");
    }

    /// <summary>
    /// An analytics event name plus a flag telling whether the one-time version of it has already
    /// been sent.
    /// </summary>
    public struct Event{
        public string Name;
        public bool Sent;
    }

    public Event Under50; 
    public Event Over50; 
    public Event Over100;
    public Event Over200; 
    public Event Over300; 
    public Event Over500;

    public Event Coins100K;
    public Event Coins250K;
    public Event Coins500K;
    public Event Coins750K;
    public Event Coins1M;

    public Event ThirtyStars;
    public Event HundredStars;
    public Event AllStars;

    public Event TenThunders;
    public Event TwentyThunders;
    public Event FiftyThunders;

    public Event InGameAd;
    public Event KeyAd;
    public Event MiniGameAd;
    public Event TrollAd;

    public Event Playedfromstart;
    public Event Playedfromcheckpoint;
    public Event PlayedFT;
    public Event PlayedSurvival;

    /// <summary>
    /// Names every event; the score and coin buckets are sent on each call, while star and thunder
    /// events load their Sent flag from a PlayerPrefs key equal to the event name.
    /// </summary>
    void SetupEvents(){
        Under50.Name = "Under50";
        Over50.Name = "Over50";
        Over100.Name = "Over100";
        Over200.Name = "Over200";
        Over300.Name = "Over300";
        Over500.Name = "Over500";

        Coins100K.Name = "Coins100K";
        Coins250K.Name = "Coins250K";
        Coins500K.Name = "Coins500K";
        Coins750K.Name = "Coins750K";
        Coins1M.Name = "Coins1M";

        // Exactly one score bucket is sent per launch, the highest one reached; for example a
        // highscore of 250 sends Over200.
        if (Highscore >= 500)
            SendRunningEvent(Over500);
        else if (Highscore >= 300)
            SendRunningEvent(Over300);
        else if (Highscore >= 200)
            SendRunningEvent(Over200);
        else if (Highscore >= 100)
            SendRunningEvent(Over100);
        else if (Highscore >= 50)
            SendRunningEvent(Over50);
        else
            SendRunningEvent(Under50);

        // Unlike the score buckets, nothing is sent when Money is below 100000.
        if (Money >= 1000000)
            SendRunningEvent(Coins1M);
        else if (Money >= 750000)
            SendRunningEvent(Coins750K);
        else if (Money >= 500000)
            SendRunningEvent(Coins500K);
        else if (Money >= 250000)
            SendRunningEvent(Coins250K);
        else if (Money >= 100000)
            SendRunningEvent(Coins100K);

        ThirtyStars.Name = "ThirtyStars";
        ThirtyStars.Sent = PlayerPrefs.GetInt(ThirtyStars.Name) == 1;
        HundredStars.Name = "HundredStars";
        HundredStars.Sent = PlayerPrefs.GetInt(HundredStars.Name) == 1;
        AllStars.Name = "AllStars";
        AllStars.Sent = PlayerPrefs.GetInt(AllStars.Name) == 1;

        TenThunders.Name = "TenThunders";
        TenThunders.Sent = PlayerPrefs.GetInt(TenThunders.Name) == 1;
        TwentyThunders.Name = "TwentyThunders";
        TwentyThunders.Sent = PlayerPrefs.GetInt(TwentyThunders.Name) == 1;
        FiftyThunders.Name = "FiftyThunders";
        FiftyThunders.Sent = PlayerPrefs.GetInt(FiftyThunders.Name) == 1;

        InGameAd.Name = "InGameAd";
        KeyAd.Name = "KeyAd";
        MiniGameAd.Name = "MiniGameAd";
        TrollAd.Name = "TrollAd";

        Playedfromstart.Name = "Playedfromstart";
        Playedfromcheckpoint.Name = "Playedfromcheckpoint";
        PlayedFT.Name = "PlayedFT";
        PlayedSurvival.Name = "PlayedSurvival";
    }

	public int HasLoggedIn()
	{
		return PlayerPrefs.GetInt (HAS_LOGGED_IN);
	}

	/// <summary>
	/// Both values are stored as separate ints; GetBonus returns them as a Vector2 with lives in x
	/// and bombs in y.
	/// </summary>
	public void SetBonus(int lives, int bombs)
	{
		PlayerPrefs.SetInt (BONUS_LIVES, lives);
		PlayerPrefs.SetInt (BONUS_BOMBS, bombs);
	}

	public Vector2 GetBonus()
	{
		return new Vector2 (PlayerPrefs.GetInt (BONUS_LIVES), PlayerPrefs.GetInt (BONUS_BOMBS));
	}

	public void SetLoggedIn(int set)
	{
		PlayerPrefs.SetInt (HAS_LOGGED_IN, set);
	}

	public int GetShufflePref()
	{
		return PlayerPrefs.GetInt (SHUFFLE_PREF);
	}

	public void SetShufflePref(int pref)
	{
		PlayerPrefs.SetInt (SHUFFLE_PREF, pref);
	}

    public void SetFirstLogin(int set){
        PlayerPrefs.SetInt(FIRST_LOGIN, set);
    }

    public int GetFirstLogin(){
        return PlayerPrefs.GetInt(FIRST_LOGIN);
    }

	public void SetAdTargetTime(int targetTime)
	{
		PlayerPrefs.SetInt (AD_TARGET_TIME, targetTime);
	}

	public int GetAdTargetTime()
	{
		return PlayerPrefs.GetInt (AD_TARGET_TIME);
	}

	/// <summary>
	/// Clamps the stored key count to the range 0 to START_KEYS; for example 7 with START_KEYS of 5
	/// stores 5, and -1 stores 0.
	/// </summary>
	public void SetKeysNum(int num)
	{
		if(num > KeyManager.Instance.START_KEYS)
		{
			num = KeyManager.Instance.START_KEYS;
		}

		if(num < 0)
		{
			num = 0;
		}

		PlayerPrefs.SetInt (KEYS, num);
	}

	public int GetKeysNum()
	{
		// Caps the read value too, so a stored count above START_KEYS is still reported as
		// START_KEYS.
		return Mathf.Min(KeyManager.Instance.START_KEYS, PlayerPrefs.GetInt(KEYS));
	}

	public void SetKeyTargetTime(int targetTime)
	{
		PlayerPrefs.SetInt (KEY_TARGET_TIME, targetTime);
	}

	public int GetKeyTargetTime()
	{
		return PlayerPrefs.GetInt (KEY_TARGET_TIME);
	}

    public string GetId ()
	{
		return PlayerPrefs.GetString (PLAYER_ID);
	}

	/// <summary>
	/// Generates a fresh GUID each call, replacing any stored id.
	/// </summary>
	public void SetId()
	{
		PlayerPrefs.SetString (PLAYER_ID, Guid.NewGuid().ToString());
	}

    public int HasPro()
    {
        return PlayerPrefs.GetInt(HAS_PRO);

    }

    /// <summary>
    /// Saves the pro flag at once, then updates the menu lock, the HUD aid kit, the ads and shows
    /// the bought-pro popup; MenuManager, HUDManager, AdsManager and TutorialManager instances must
    /// exist.
    /// </summary>
    public void UnlockPro()
    {
        PlayerPrefs.SetInt(HAS_PRO, 1);
        PlayerPrefs.Save();
        MenuManager.Instance.Lock = MenuManager.LockType.ProVersion;
        ProUser = true;
        HUDManager.Instance.ReplaceAidKit();
		AdsManager.Instance.ReplaceWithPro();
		TutorialManager.Instance.SetupPopUp(TutorialManager.Type.BoughtPro, string.Empty);
    }

    /// <summary>
    /// Clears and saves the pro flag and relocks the menu; it does not touch the HUD, ads or popups
    /// that UnlockPro changes.
    /// </summary>
    public void LockPro()
    {
        PlayerPrefs.SetInt(HAS_PRO, 0);
        PlayerPrefs.Save();
        MenuManager.Instance.Lock = MenuManager.LockType.Locked;
        ProUser = false;
    }

    public int GetCheckpointsUnlocked()
    {
        return PlayerPrefs.GetInt(CHECKPOINTS_UNLOCKED);
    }

    public void SetStageMapViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_STAGE_MAP, 1);
    }

    public void SetSwitchedMode()
    {
        PlayerPrefs.SetInt(HAS_SWITCHED_MODE, 1);
    }

    public int HasSwitchedMode()
    {
        return PlayerPrefs.GetInt(HAS_SWITCHED_MODE);
    }

    public int HasSeenStageMap()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_STAGE_MAP);
    }

    public void SetStageArrowViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_STAGE_ARROW, 1);
        // Besides storing the flag, shows the menu's infinite keys object.
        MenuManager.Instance.InfiniteKeys.SetActive(true);
    }

    public int HasSeenStageArrow()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_STAGE_ARROW);
    }

    public void SetStatsViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_STATS, 1);
    }

    public int HasSeenStats()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_STATS);
    }

    public void SetShuffleViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_SHUFFLE, 1);
    }

    public int HasSeenShuffle()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_SHUFFLE);
    }

    public void SetExtraViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_EXTRA, 1);
    }

    public int HasSeenExtra()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_EXTRA);
    }

    public void SetBallsViewed()
    {
        PlayerPrefs.SetInt(HAS_SEEN_BALLS, 1);
    }

    public int HasSeenBalls()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_BALLS);
    }

    public void SetUsedBomb()
    {
        PlayerPrefs.SetInt(HAS_USED_BOMB, 1);
    }

    public int HasUsedBomb()
    {
        return PlayerPrefs.GetInt(HAS_USED_BOMB);
    }

    /// <summary>
    /// Charges the current price first, so GetPrice sees the count before this purchase, then
    /// grants the item.
    /// </summary>
    public void Buy(ShopManager.ShopType type)
    {
        RemoveMoney(GetPrice(type));

        // Ends as the highest stage index whose StartScore the highscore reaches; if none is
        // reached it stays 0, so stage 0 still gets the item.
        int maxStage = 0;
        for (int I = 0; I < StageManager.Instance.Stage.Length; I++)
         {
             if (Highscore >= StageManager.Instance.Stage[I].StartScore)
             {
                maxStage = I;
             }
         }

        switch (type)
        {
            case ShopManager.ShopType.Life:
                // A bought life raises the global count and the starting lives of each stage from
                // 0 through maxStage; for example maxStage 2 adds one life to stages 0, 1 and 2.
                PlayerPrefs.SetInt(PERMANENT_LIVES, PlayerPrefs.GetInt(PERMANENT_LIVES) + 1);

                for (int I = 0; I <= maxStage; I++)
                {
                    AddPermanentsAtStage(I, 1, 0);
                }
                break;
            case ShopManager.ShopType.Bomb:
                PlayerPrefs.SetInt(PERMANENT_BOMBS, PlayerPrefs.GetInt(PERMANENT_BOMBS) + 1);
                for (int I = 0; I <= maxStage; I++)
                {
                    AddPermanentsAtStage(I, 0, 1);
                }
                break;
            case ShopManager.ShopType.Luck:
                // Each luck purchase adds 2 to the stored luck, which CoinflipLuck reads back
                // capped at 100.
                PlayerPrefs.SetInt(COINFLIP_LUCK, PlayerPrefs.GetInt(COINFLIP_LUCK) + 2);
                break;
            default:
                break;
        }
		MenuManager.Instance.CheckAlerts ();
    }

    /// <summary>
    /// Derives the price from how many of the item are already owned; only Life, Bomb and Luck have
    /// a price, any other type returns 0.
    /// </summary>
    public int GetPrice(ShopManager.ShopType type)
    {
        switch (type)
        {
            case ShopManager.ShopType.Life:
                // The index is the number of lives bought: permanent lives minus the five starting
                // lives minus the review bonus. For example 7 lives without a review gives index
                // 2, a price of 500.
                return m_LifePrices[Mathf.Min(m_LifePrices.Length - 1, PermanentLives() - 5 - Account.Instance.HasReviewed())];

            case ShopManager.ShopType.Bomb:
                // The bomb count is the index directly; with 3 bombs the price is 1000.
                return m_BombPrices[Mathf.Min(m_BombPrices.Length - 1, PermanentBombs())];

            case ShopManager.ShopType.Luck:
                // With k = (luck - 50) / 2 purchases, the price is the smaller of 10000 + 1000k
                // and 20 * 2^k. At k = 9 that is 10240 against 19000, so 10240; at k = 10 it is
                // 20000 against 20480, so the linear price wins from there; at luck 100 the price
                // is 35000.
                return Mathf.Min(10000 + 1000 * (CoinflipLuck() - 50) / 2, m_LuckPrices[Mathf.Min(24, (CoinflipLuck() - 50) / 2)]);

            default:
                break;
        }

        return 0;
    }
         
    public void SetReviewTrue()
    {
        PlayerPrefs.SetInt(HAS_REVIEWED, 1);
    }

    public int HasReviewed()
    {
        return PlayerPrefs.GetInt(HAS_REVIEWED);
    }

    public void UncoverBall()
    {
        PlayerPrefs.SetInt(BALLS_UNCOVERED, BallsUncovered() + 1);
    }

    public void UncoverAllBalls()
    {
        // Sets the uncovered count straight to 30 rather than adding to it.
        PlayerPrefs.SetInt(BALLS_UNCOVERED, 30);
    }

    public int BallsUncovered()
    {
        return PlayerPrefs.GetInt(BALLS_UNCOVERED);
    }

    public int PermanentLives()
    {
        // The stored values are not capped, only the values read back; the same holds for the
        // other capped getters below.
        return Mathf.Min(ShopManager.MAXLIVES, PlayerPrefs.GetInt(PERMANENT_LIVES));
    }

    public int PermanentBombs()
    {
        return Mathf.Min(ShopManager.MAXBOMBS, PlayerPrefs.GetInt(PERMANENT_BOMBS));
    }

    public int CoinflipLuck()
    {
        return Mathf.Min(100, PlayerPrefs.GetInt(COINFLIP_LUCK));
    }

    public void SetCoinflipLuck(int luck)
    {
        PlayerPrefs.SetInt(COINFLIP_LUCK, luck);
    }

	public void SetHighScore (int score)
	{
		// Overwrites without comparing, so the caller decides whether the score is a new best.
		PlayerPrefs.SetInt(HIGHSCORE, score);
        Highscore = score;
	}

	public void AddSpot ()
	{
        // Adds to the capped count, so the stored value stops at 101 and always reads back as at
        // most 100.
        PlayerPrefs.SetInt(SPOTS_NUM, GetSpots() + 1);
	}

    public int GetSpots()
    {
        return Mathf.Min(100, PlayerPrefs.GetInt(SPOTS_NUM));
    }

	public string GetSpotsDiscovered()
	{
		return PlayerPrefs.GetString (SPOTS_DISCOVERED);
	}

	public void SetSpotDiscovered(string name)
	{
		string discovered = Account.Instance.GetSpotsDiscovered ();
		// Appends the name followed by a comma with no check for an existing entry, so calling it
		// twice records the name twice.
		PlayerPrefs.SetString (SPOTS_DISCOVERED, discovered + name + ",");
	}

	public string GetBallsDiscovered()
	{
		return PlayerPrefs.GetString (BALLS_DISCOVERED);
	}

	public void SetBallDiscovered(string name)
	{
		string discovered = GetBallsDiscovered ();
		PlayerPrefs.SetString (BALLS_DISCOVERED, discovered + name + ",");
	}

	public void SetSurvivalScore(int score)
	{
        Debug.Log("score " + score);
        Debug.Log("shots thrown " + TigerManager.Instance.SurvivalShots);
        // The score is kept only when it equals TigerManager.Instance.SurvivalShots; any other
        // value is logged and discarded.
        if (TigerManager.Instance.SurvivalShots != score)
            return;
        
        PlayerPrefs.SetInt(SURVIVALSCORE, score);
		SurvivalScore = score;
	}

	public int GetLevelScore(int world, int level)
	{
		// Keys take the form WORLD plus the world index, LEVEL_SCORE, then the level index, e.g.
		// WORLD2LEVEL_SCORE4; a level never scored reads 0.
		return PlayerPrefs.GetInt("WORLD" + world + LEVEL_SCORE + level);
	}

	/// <summary>
	/// Averages the five levels of a world with each score capped at 3, so the result runs from 0
	/// to 3.0; scores 3, 3, 2, 0, 1 give 9 / 5 = 1.8.
	/// </summary>
	public float GetWorldScore(int world)
	{
		float worldScore = 0;
		for (int I = 0; I < 5; I++)
		{
			worldScore += Mathf.Min(3, PlayerPrefs.GetInt ("WORLD" + world + LEVEL_SCORE + I));
		}
		worldScore /= 5;
		return worldScore;
	}

	/// <summary>
	/// Adds the capped scores of all 5 levels in 20 worlds, for a maximum of 300, and sends at most
	/// one one-time star event, the highest threshold reached.
	/// </summary>
	public float GetTotalStars()
	{
		float stars = 0;
		for (int J = 0; J < 20; J++)
		{
			for (int I = 0; I < 5; I++)
			{
				stars += Mathf.Min(3, PlayerPrefs.GetInt ("WORLD" + J + LEVEL_SCORE + I));
			}
		}

        if (stars == 300)
            SendNewEvent(AllStars);
        else if (stars >= 100)
            SendNewEvent(HundredStars);
        else if (stars >= 30)
            SendNewEvent(ThirtyStars);

		return stars;
	}


	public float GetTotalThunders()
	{
		int thunders = 0;
		for (int J = 0; J < 20; J++)
		{
			for (int I = 0; I < 5; I++)
			{
                // A level counts as a thunder when its stored score is 6 or more, even though star
                // totals cap each level at 3.
                if (PlayerPrefs.GetInt("WORLD" + J + LEVEL_SCORE + I) >= 6)
					thunders++;
			}
		}

        if (thunders >= 50)
            SendNewEvent(FiftyThunders);
        else if (thunders >= 20)
            SendNewEvent(TwentyThunders);
        else if (thunders >= 10)
            SendNewEvent(TenThunders);

		return thunders;
	}

	public bool GetThunder(int world)
	{
		float worldScore = 0;
		for (int I = 0; I < 5; I++)
		{
			worldScore += Mathf.Min (6, PlayerPrefs.GetInt ("WORLD" + world + LEVEL_SCORE + I));
		}
		// Each level is capped at 6, so a sum of 30 means every one of the five levels reached at
		// least 6.
		if (worldScore == 30)
			return true;
		return false;
	}

	public void CheckTotalStars()
	{
		float stars = 0;
		for (int I = 0; I < 20; I++)
		{
			stars += Account.Instance.GetWorldScore (I);
		}
		// Twenty world averages of at most 3.0 each sum to 60 only when every level has at least
		// 3.
		if (stars == 60)
			GooglePlayManager.Instance.UnlockAchievement ("ACHIEVEMENT_ID_ALL_STARS");
	}

	public void CheckTotalThunders()
	{
		int thunders = 0;
		for (int I = 0; I < 20; I++)
		{
			if (GetThunder(I))
				thunders++;
		}
		// Unlocks only when all 20 worlds pass GetThunder.
		if (thunders == 20)
			GooglePlayManager.Instance.UnlockAchievement ("ACHIEVEMENT_ID_ALL_THUNDERS");
	}

	public void SetLevelScore()
	{
		// Stores the HUD's current score for TigerManager's current world and level, replacing any
		// earlier value, even a higher one.
		PlayerPrefs.SetInt("WORLD" + TigerManager.Instance.CurrentWorld + LEVEL_SCORE + TigerManager.Instance.CurrentLevel, HUDManager.Instance.CurrentScore);
	}

	public void SetLevelScore(int world, int level, int score)
	{
		PlayerPrefs.SetInt("WORLD" + world + LEVEL_SCORE + level, score);
	}

    public void AddMoney(int money)
    {
        // Changes only the cached amount; nothing reaches PlayerPrefs until Save runs.
        Money += money;
    }

    /// <summary>
    /// Money includes the HUD coin count, so the banked part is Money minus CoinsNum. With Money
    /// 1000, CoinsNum 300 and a price of 900, the banked 700 falls short by 200, which is taken
    /// from the HUD coins (leaving 100) and added to CoinsSpent before Money becomes 100.
    /// </summary>
    public void RemoveMoney(int money)
    {
        int bankedMoney = Money - HUDManager.Instance.CoinsNum;
        if (bankedMoney < money)
        {
            int moneyToRemove = money - bankedMoney;
            HUDManager.Instance.CoinsNum -= moneyToRemove;
            HUDManager.Instance.CoinsSpent += moneyToRemove;
            HUDManager.Instance.ComboHud.text = string.Empty + HUDManager.Instance.CoinsNum;
            HUDManager.Instance.ComboHud.Commit();
        }

        Money -= money;
        ShopManager.Instance.HandleTransactionHud(-money);
        // Persists the new balance right away, unlike AddMoney.
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetInt(TOTAL_MONEY, Money);
        PlayerPrefs.Save();
    }

    public int TotalMoney()
    {
        return PlayerPrefs.GetInt(TOTAL_MONEY);
    }

    public void SetChosenBall(string ball)
    {
        PlayerPrefs.SetString(SELECTED_BALL, ball);
    }

    public string GetChosenBall()
    {
        return PlayerPrefs.GetString(SELECTED_BALL);
    }

    public void SetSoundOff(int set)
    {
        PlayerPrefs.SetInt(SOUND_OFF, set);
    }

    public int SoundOff()
    {
        return PlayerPrefs.GetInt(SOUND_OFF);
    }
		
    public void SetMusicOff(int set)
    {
        PlayerPrefs.SetInt(MUSIC_OFF, set);
        // Passes to Dance.CloseMusic whether the stored setting is 1.
        Dance.CloseMusic(set == 1);
    }

    public int MusicOff()
    {
        return PlayerPrefs.GetInt(MUSIC_OFF);
    }

    /// <summary>
    /// Adds to the stored per-stage counts and copies the capped results into StageManager's stage
    /// so the change applies without a reload; the stage index must be valid for
    /// StageManager.Instance.Stage.
    /// </summary>
    public void AddPermanentsAtStage(int stage, int lives, int bombs)
    {
        PlayerPrefs.SetInt(LIVES_AT_STAGE_ + stage, PlayerPrefs.GetInt(LIVES_AT_STAGE_ + stage) + lives);
        StageManager.Instance.Stage[stage].StartLives = GetLivesAtStage(stage);

        PlayerPrefs.SetInt(BOMBS_AT_STAGE_ + stage, PlayerPrefs.GetInt(BOMBS_AT_STAGE_ + stage) + bombs);
        StageManager.Instance.Stage[stage].StartBombs = GetBombsAtStage(stage);
    }

    /// <summary>
    /// Keeps the stored per-stage lives and bombs as bests: a higher value replaces the stored one
    /// and raises a new-best flag, a lower one only sets the HUD extra count to the gap, and an
    /// equal one changes nothing. For example stored 8 and lives 6 sets ExtraLives to 2.
    /// </summary>
    public void SetLivesAtStage(int stage, int lives, int bombs)
    {
        int livesDifference = GetLivesAtStage(stage) - lives;
        int bombsDifference = GetBombsAtStage(stage) - bombs;

        if (livesDifference < 0)
        {
            PlayerPrefs.SetInt(LIVES_AT_STAGE_ + stage, lives);
            TransitionManager.Instance.NewBestLives = true;
            StageManager.Instance.Stage[stage].StartLives = GetLivesAtStage(stage);
        }
        else if (livesDifference > 0)
        {
            HUDManager.Instance.ExtraLives = livesDifference;
        }

        if (bombsDifference < 0)
        {
            PlayerPrefs.SetInt(BOMBS_AT_STAGE_ + stage, bombs);
            TransitionManager.Instance.NewBestBombs = true;
            StageManager.Instance.Stage[stage].StartBombs = GetBombsAtStage(stage);
        }
        else if (bombsDifference > 0)
        {
            HUDManager.Instance.ExtraBombs = bombsDifference;
        }


        PlayerPrefs.Save();
    }

    public int GetLivesAtStage(int stage)
    {
        // Per-stage lives read back capped at 100 and bombs at 20.
        return Mathf.Min(100, PlayerPrefs.GetInt(LIVES_AT_STAGE_ + stage));
    }

    public int GetBombsAtStage(int stage)
    {
        return Mathf.Min(20, PlayerPrefs.GetInt(BOMBS_AT_STAGE_ + stage));
    }

    public void SetBestCoins(int value)
    {
        // Stores only values above the cached best, so the best never goes down.
        if (value > m_BestCoins)
        {
            PlayerPrefs.SetInt(COINS_BEST, value);
            m_BestCoins = value;
        }
    }

    public int GetBestCoins()
    {
        return PlayerPrefs.GetInt(COINS_BEST);
    }

    public void SetBestCombo(int value)
    {
        if (value > m_BestCombo)
        {
            PlayerPrefs.SetInt(COMBO_BEST, value);
            m_BestCombo = value;
        }
    }

    public int GetBestCombo()
    {
        return PlayerPrefs.GetInt(COMBO_BEST);
    }

    public void SetShots(int value)
    {
        // Adds the value to the running total instead of replacing it; SetShotsMissed works the
        // same way.
        PlayerPrefs.SetInt(SHOTS, GetShots() + value);
    }

    public int GetShots()
    {
        return PlayerPrefs.GetInt(SHOTS);
    }

    public void SetShotsMissed(int value)
    {
        PlayerPrefs.SetInt(SHOTS_MISSED, GetShotsMissed() + value);
    }

    public int GetShotsMissed()
    {
        return PlayerPrefs.GetInt(SHOTS_MISSED);
    }

    public float GetShotsMissedPercent()
    {
        float missed = GetShotsMissed();
        float total = GetShots();
        if (total > 0)
        {
            // Truncates to a whole percent, e.g. 7 missed out of 30 gives 23; with no shots the
            // result is 0.
            int percent = (int)((missed / total) * 100);
            return percent;
        }
        else
        {
            return 0;
        }
    }

    public void SetTimePlayed()
    {
        // Adds the whole seconds since the previous call or Init and restarts the interval, so
        // each call drops the fractional part of its interval.
        float t = Time.time - m_Time;
        m_Time = Time.time;

        PlayerPrefs.SetInt(TIME_PLAYED, PlayerPrefs.GetInt(TIME_PLAYED) + (int)t);
    }

    public string GetTimePlayed()
    {
        int t = PlayerPrefs.GetInt(TIME_PLAYED);
        // Splits the stored seconds into whole hours and leftover minutes; 5430 seconds gives 1
        // hour and 30 minutes.
        int hours = t / 3600;
        int minutes = (t % 3600) / 60;
        return hours + " Hours " + minutes + " Mins";
    }

    public int TimePlayed()
    {
        return PlayerPrefs.GetInt(TIME_PLAYED);
    }

    /// <summary>
    /// Sends once per install: the event goes out only while the PlayerPrefs key named after it is
    /// not 1, and that key is set before sending.
    /// </summary>
    public void SendNewEvent(Event customEvent){
        if (!customEvent.Sent && PlayerPrefs.GetInt(customEvent.Name) != 1){
            PlayerPrefs.SetInt(customEvent.Name, 1);
            customEvent.Sent = true;
            Analytics.CustomEvent(customEvent.Name, new Dictionary<string, object>());
        }
    }

    /// <summary>
    /// Sends on every call, with no stored flag.
    /// </summary>
    public void SendRunningEvent(Event customEvent){
        Analytics.CustomEvent(customEvent.Name, new Dictionary<string, object>());
    }

    public void AddTipAdShown(){
        if (m_WorldsWithTipAdShown == null){
            m_WorldsWithTipAdShown = new List<int>();
        }
        // Records TigerManager's current world, appending it again if it is already listed.
        m_WorldsWithTipAdShown.Add(TigerManager.Instance.CurrentWorld);
    }

    public bool TipAdShown(){
        if (m_WorldsWithTipAdShown == null){
            m_WorldsWithTipAdShown = new List<int>();
        }

        for (int I = 0; I < m_WorldsWithTipAdShown.Count; I++)
        {
            if (m_WorldsWithTipAdShown[I] == TigerManager.Instance.CurrentWorld)
                return true;
        }
        return false;
    }

    public void SetSurvivalSeen(){
        PlayerPrefs.SetInt(HAS_SEEN_SURVIVAL, 1);
    }

    public bool GetSurvivalSeen()
    {
        return PlayerPrefs.GetInt(HAS_SEEN_SURVIVAL) == 1;
    }

    /// <summary>
    /// Writes the same score to every level of all 20 worlds.
    /// </summary>
    private void UnlockFreeThrows(int score)
    {
        for (int J = 0; J < 20; J++)
        {
            for (int I = 0; I < 5; I++)
            {
                SetLevelScore(J, I, score);
            }
        }
    }


    /// <summary>
    /// Builds eight pipe-separated fields: highscore, lives, bombs, luck, the per-stage lives and
    /// bombs lists (each ending with a comma), then the balls and spots lists, e.g.
    /// 120|7|2|54|5,6,|0,1,|BallA,|Spot1,. Ball and spot names must not contain a pipe, or
    /// ReadAllData would read the wrong fields.
    /// </summary>
    public string SaveAllData()
    {
        string lives = string.Empty;
        string bombs = string.Empty;
        for (int I = 0; I < StageManager.Instance.Stage.Length; I++)
        {
            lives = lives + GetLivesAtStage(I) + ",";
            bombs = bombs + GetBombsAtStage(I) + ",";
        }

        string data = Highscore + "|" + PermanentLives() + "|" + PermanentBombs() + "|" + CoinflipLuck() + "|" + lives + "|" + bombs + "|" + GetBallsDiscovered() + "|" + GetSpotsDiscovered();
        PlayerPrefs.SetString("DATA", data);
        return data;
    }

    /// <summary>
    /// Restores the string written by SaveAllData; it expects all eight fields and at least one
    /// lives and bombs entry per stage, since it indexes them directly.
    /// </summary>
    public void ReadAllData()
    {
        string data = PlayerPrefs.GetString("DATA");
        // Empty entries are kept, so the balls and spots stay in their places when either is empty.
        string[] fields = data.Split(new char[] { '|' });
        // Dropping empty entries removes the blank after each trailing comma.
        string[] lives = fields[4].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] bombs = fields[5].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        SetHighScore(int.Parse(fields[0]));
        PlayerPrefs.SetInt(PERMANENT_LIVES, int.Parse(fields[1]));
        PlayerPrefs.SetInt(PERMANENT_BOMBS, int.Parse(fields[2]));
        SetCoinflipLuck(int.Parse(fields[3]));
        PlayerPrefs.SetString(BALLS_DISCOVERED, fields[6]);
        PlayerPrefs.SetString(SPOTS_DISCOVERED, fields[7]);

        for (int I = 0; I < StageManager.Instance.Stage.Length; I++)
        {
            // Goes through SetLivesAtStage, so restored per-stage values only replace stored ones
            // that are lower.
            SetLivesAtStage(I, int.Parse(lives[I]), int.Parse(bombs[I]));
        }
    }
}
