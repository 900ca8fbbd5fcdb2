/*
 * Runs the coin store screen and the real-money coin shop through one lazily created instance.
 * Init must run first: it finds every scene object by path, hides both screens and subscribes to
 * store purchase events. Another class must call Update each frame; it animates the coin counter,
 * fades between the two screens, pulses the total on a failed purchase, and routes clicks by
 * MenuManager's current menu. Coin purchases go through Account and then ActivateShop redraws the
 * screen. Real-money purchases go through StoreInventory, and OnItemPurchased credits the coins
 * and starts the fade back. GoToCoins, ReturnFromCoins and ZoomTotalMoney all step the shared
 * m_LerpTimer.
 */
using UnityEngine;

using Soomla;
using Soomla.Store;
using Soomla.Store.Example;

/// <summary>
/// A plain class, not a MonoBehaviour, so Unity never calls its Update by itself; it has to be
/// called from elsewhere.
/// </summary>
public class ShopManager
{
    /// <summary>
    /// Caps on permanent lives and bombs. When a cap is reached, ActivateShop hides the matching
    /// buy button and shows "MAX!", and CanBuy no longer counts that item.
    /// </summary>
    public static int MAXLIVES = 20;
    public static int MAXBOMBS = 10;
    /// <summary>
    /// Backing field for Instance. It stays null until the first access creates the object.
    /// </summary>
    private static ShopManager s_Instance = null;

    /// <summary>
    /// These public objects are found by scene path in Init and are null until it runs.
    /// </summary>
    public GameObject Store;
    public GameObject BuyLife;
    public GameObject BuyBomb;
    public GameObject BuyLuck;
    public GameObject TotalCoins;

    //Consumables
    public struct Consumable
    {
        /// <summary>
        /// Root object of the pack; its collider name ("LivesPack" or "BombPack") is what CheckShop
        /// switches on.
        /// </summary>
        public GameObject Main;
        /// <summary>
        /// True once NumUsed reaches exactly 3. At that point the price tag is hidden and Equipped
        /// is shown.
        /// </summary>
        public bool Maxed;
        public GameObject PriceTag;
        public GameObject Lock;
        /// <summary>
        /// True when the tiger's matching count (lives or bombs) is 0. Only then can the pack be
        /// bought.
        /// </summary>
        public bool Open;
        public GameObject Equipped;
        /// <summary>
        /// Purchases of this pack so far, from 0 to 3. ResetConsumables sets it back to 0.
        /// </summary>
        public int NumUsed;
        /// <summary>
        /// Shows "NumUsed/3", for example "2/3".
        /// </summary>
        public tk2dTextMesh Text;
    }

    private tk2dTextMesh m_CoinsTextMesh;
    private tk2dTextMesh m_LivesPrice;
    private tk2dTextMesh m_BombsPrice;
    private tk2dTextMesh m_LuckPrice;
    private tk2dTextMesh m_PermaLives;
    private tk2dTextMesh m_PermaBombs;
    private tk2dTextMesh m_PermaLuck;
    private tk2dTextMesh m_MaxLives;
    private tk2dTextMesh m_MaxBombs;
    private tk2dTextMesh m_MaxLuck;
    /// <summary>
    /// Drives the fades and the zoom pulse. It rises from 0 to 1 for the first half, jumps to 1.1
    /// at the midpoint so the midpoint step runs once, then rises to 2 for the second half. It is
    /// shared by three animations.
    /// </summary>
    private float m_LerpTimer;
    /// <summary>
    /// Progress of the coin count-up, from 0 to 1. A value of exactly 0 marks the first frame, when
    /// the sound starts.
    /// </summary>
    private float m_CoinAddTimer;
    private ShopType m_Type;

    private GameObject m_ShopLifeParticles;
    private GameObject m_ShopBombParticles;
    private GameObject m_ShopLuckParticles;
    private GameObject m_AddedCoins;
    /// <summary>
    /// Cap on coinflip luck. The same value is the price of an extra-life pack (100), and the
    /// extra-bomb pack costs it plus 200 (300).
    /// </summary>
    private const int MAXLUCK = 100;
    /// <summary>
    /// Purchase counters. This class only increments them, once per successful purchase.
    /// </summary>
    public int BoughtLives;
    public int BoughtBombs;
    public int ConsuLives;
    public int ConsuBombs;
    /// <summary>
    /// When set, Update runs ZoomTotalMoney until the pulse finishes and clears it.
    /// </summary>
    private bool m_Zoom;
    /// <summary>
    /// When set, Update runs AddingCoins until the count-up finishes.
    /// </summary>
    private bool m_AddCoins;
    private GameObject m_CoinShop;
    /// <summary>
    /// Set by a click on the coin total. GoToCoins clears it when its fade finishes.
    /// </summary>
    public bool GoToCoinShop;
    /// <summary>
    /// Set by OnItemPurchased after a coin pack. ReturnFromCoins clears it when its fade finishes.
    /// </summary>
    public bool ReturnFromCoinShop;
    public tk2dTextMesh SuperPrice;
    public tk2dTextMesh MegaPrice;
    public tk2dTextMesh UltraPrice;
    private tk2dTextMesh m_AddedCoinsText;

    /// <summary>
    /// These are fields, not properties, so statements such as ExtraLives.NumUsed++ change the
    /// stored struct itself. Copying one into a local would change only the copy.
    /// </summary>
    public Consumable ExtraLives;
    public Consumable ExtraBombs;
    /// <summary>
    /// Coin delta shown by the count-up. AddingCoins assumes Account.Money already includes it.
    /// </summary>
    private int m_CoinsToAdd;

    #region ShopManager
    /*
	  ######  ##     ##  #######  ########       ##     ##    ###    ##    ##    ###     ######   ######## ########  
     ##    ## ##     ## ##     ## ##             ###   ###   ## ##   ###   ##   ## ##   ##    ##  ##       ##     ## 
     ##       ##     ## ##     ## ##             #### ####  ##   ##  ####  ##  ##   ##  ##        ##       ##     ## 
      ######  ######### ##     ## ######         ## ### ## ##     ## ## ## ## ##     ## ##   #### ######   ########  
           ## ##     ## ##     ## ##             ##     ## ######### ##  #### ######### ##    ##  ##       ##   ##   
     ##    ## ##     ## ##     ## ##             ##     ## ##     ## ##   ### ##     ## ##    ##  ##       ##    ##  
      ######  ##     ##  #######  ########       ##     ## ##     ## ##    ## ##     ##  ######   ######## ##     ## 
    */
    #endregion
    public enum ShopType
    {
        /// <summary>
        /// Passed to Account.GetPrice and Account.Buy to pick the permanent upgrade.
        /// </summary>
        Life, Bomb, Luck
    };

    /// <summary>
    /// Lazily creates the single instance on first access. Creating it does not run Init.
    /// </summary>
    public static ShopManager Instance
    {
        get
        {
            if (s_Instance == null) { s_Instance = new ShopManager(); }
            return s_Instance;
        }
    }

    /// <summary>
    /// Order matters. GoToCoins can switch CurrentMenu to CoinShop partway through a frame, and the
    /// checks below then see the new menu in that same frame.
    /// </summary>
    public void Update()
    {
        if (m_AddCoins) { AddingCoins(); }
        if (GoToCoinShop) { GoToCoins(); }
        // AdsManager is only advanced here while the shop menu is open.
        if (MenuManager.Instance.CurrentMenu == MenuManager.OpenMenu.Shop) { CheckShop(); AdsManager.Instance.Update(); }
        if (MenuManager.Instance.CurrentMenu == MenuManager.OpenMenu.CoinShop) { CheckCoinShop(); }
        if (m_Zoom) { ZoomTotalMoney(); }
        if (ReturnFromCoinShop) { ReturnFromCoins(); }
    }

    /// <summary>
    /// Starts the floating "+N" label and the count-up of the coin total. The caller must already
    /// have changed Account.Money. For example, with Money at 1500 after adding 500, the counter
    /// runs from 1000 to 1500. For zero or a negative amount the else branch shows the bare number,
    /// such as "0" or "-300".
    /// </summary>
    public void HandleTransactionHud(int coins)
    {
        m_AddedCoins.SetActive(true);
        m_AddedCoins.transform.localScale = Vector3.one;
        m_AddedCoins.transform.localPosition = new Vector3(-0.5f, -0.5f, -1);
        m_CoinsToAdd = coins;
        m_AddCoins = true;

        if (m_CoinsToAdd > 0)
        {
            m_AddedCoinsText.text = "+" + coins;
        }
        else
        {
            m_AddedCoinsText.text = string.Empty + coins;
        }
    }

    /// <summary>
    /// Advances the count-up by one frame. The displayed total is Money minus the delta plus the
    /// finished share of it, and the label shrinks while it rises. For example, with Money 1500, a
    /// delta of 500 and the timer at 0.5, the counter shows 1000 + 250 = 1250.
    /// </summary>
    private void AddingCoins()
    {
        if (m_CoinAddTimer == 0)
        {
            // Pitch grows with the amount and is capped at 4 above the 1.2 base: 200 coins gives
            // 3.2, and 1000 or more gives 5.2.
            AudioManager.Instance.Play(AudioManager.GameAudio.CoinsGoUp, 1.2f + Mathf.Min(4, m_CoinsToAdd * 0.01f));
        }

        if (m_CoinAddTimer < 1.0f)
        {
            // For any nonzero delta the rate works out to 0.75 per second, so the count-up takes
            // about 1.33 s. A delta of 0 divides to infinity, so the timer is clamped to 1 in a
            // single frame.
            m_CoinAddTimer = Mathf.Min(1, m_CoinAddTimer + Time.deltaTime * Mathf.Max(0.75f, 0.75f / m_CoinsToAdd));

            m_CoinsTextMesh.text = string.Empty + (Account.Instance.Money - m_CoinsToAdd + (int)(m_CoinAddTimer * m_CoinsToAdd));

            m_AddedCoins.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.5f, 0.5f, 1f), m_CoinAddTimer);
            m_AddedCoins.transform.localPosition = Vector3.Lerp(new Vector3(-0.5f, -0.5f, -1), new Vector3(-0.5f, 1, -1), m_CoinAddTimer);
        }

        // Exact equality is reliable because Mathf.Min above returns exactly 1 when the count-up
        // ends.
        if (m_CoinAddTimer == 1)
        {
            m_AddedCoins.SetActive(false);
            m_AddedCoinsText.text = string.Empty;
            // The label is reset while hidden. HandleTransactionHud sets its scale and position
            // again before the next use.
            m_AddedCoins.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            m_CoinAddTimer = 0;
            m_AddCoins = false;
            AudioManager.Instance.StopCoinCount();
            AudioManager.Instance.Play(AudioManager.GameAudio.CoinsStop, 0);
            // Replaces the raw number left by the count-up with the comma-formatted total.
            RefreshMoney();
        }
    }

    /// <summary>
    /// Must run once, before Update or any other member that touches these fields, since they are
    /// all null until now. The lookups come before the SetActive(false) calls below because
    /// GameObject.Find only returns active objects.
    /// </summary>
    public void Init()
    {
        Store = GameObject.Find("/CONSTANTS/SUBMENU/STORE");
        m_CoinShop = GameObject.Find("/CONSTANTS/SUBMENU/IN_APP_STORE");

        TotalCoins = GameObject.Find("/CONSTANTS/SUBMENU/STORE/TOTALCOINS");
        // The counter's text mesh sits on the object named TOTALCOINS, and that same name is the
        // collider CheckShop treats as the entry to the coin shop.
        m_CoinsTextMesh = TotalCoins.GetComponent<tk2dTextMesh>();

        m_PermaLives = GameObject.Find("/CONSTANTS/SUBMENU/STORE/PermaLives").GetComponent<tk2dTextMesh>();
        m_PermaBombs = GameObject.Find("/CONSTANTS/SUBMENU/STORE/PermaBombs").GetComponent<tk2dTextMesh>();
        m_PermaLuck = GameObject.Find("/CONSTANTS/SUBMENU/STORE/PermaLuck").GetComponent<tk2dTextMesh>();

        // The first values here have no "/max" suffix. ActivateShop rewrites them in that format
        // each time the store opens.
        m_PermaLives.text = string.Empty + Account.Instance.PermanentLives();
        m_PermaBombs.text = string.Empty + Account.Instance.PermanentBombs();
        m_PermaLuck.text = string.Empty + Account.Instance.CoinflipLuck() + "%";

        m_ShopLifeParticles = GameObject.Find("/CONSTANTS/SUBMENU/STORE/ShopLife_Particles");
        m_ShopBombParticles = GameObject.Find("/CONSTANTS/SUBMENU/STORE/ShopBomb_Particles");
        m_ShopLuckParticles = GameObject.Find("/CONSTANTS/SUBMENU/STORE/ShopLuck_Particles");

        m_LivesPrice = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyLife/Life_Price").GetComponent<tk2dTextMesh>();
        m_BombsPrice = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyBomb/Bomb_Price").GetComponent<tk2dTextMesh>();
        m_LuckPrice = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyLuck/Luck_Price").GetComponent<tk2dTextMesh>();

        m_MaxLives = GameObject.Find("/CONSTANTS/SUBMENU/STORE/MAX_LIVES").GetComponent<tk2dTextMesh>();
        m_MaxBombs = GameObject.Find("/CONSTANTS/SUBMENU/STORE/MAX_BOMBS").GetComponent<tk2dTextMesh>();
        m_MaxLuck = GameObject.Find("/CONSTANTS/SUBMENU/STORE/MAX_LUCK").GetComponent<tk2dTextMesh>();

        // The MAX labels stay blank until ActivateShop finds a cap reached.
        m_MaxLives.text = string.Empty;
        m_MaxBombs.text = string.Empty;
        m_MaxLuck.text = string.Empty;

        BuyLife = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyLife");
        BuyBomb = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyBomb");
        BuyLuck = GameObject.Find("/CONSTANTS/SUBMENU/STORE/BuyLuck");

        SuperPrice = GameObject.Find("/CONSTANTS/SUBMENU/IN_APP_STORE/SuperPack/SuperPack/Price").GetComponent<tk2dTextMesh>();
        MegaPrice = GameObject.Find("/CONSTANTS/SUBMENU/IN_APP_STORE/MegaPack/MegaPack/Price").GetComponent<tk2dTextMesh>();
        UltraPrice = GameObject.Find("/CONSTANTS/SUBMENU/IN_APP_STORE/UltraPack/UltraPack/Price").GetComponent<tk2dTextMesh>();
       
        //Consumables
        ExtraLives = new Consumable();
        // New structs start zeroed: NumUsed 0, Maxed and Open false, and no object references
        // until the lookups below.
        ExtraBombs = new Consumable();

        ExtraLives.Main = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack");
        ExtraLives.Lock = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack/Lock");
        ExtraLives.Equipped = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack/Equipped");
        ExtraLives.PriceTag = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack/Open");
        ExtraLives.Text = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack/Open/Num").GetComponent<tk2dTextMesh>();

        ExtraBombs.Main = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack");
        ExtraBombs.Lock = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack/Lock");
        ExtraBombs.Equipped = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack/Equipped");
        ExtraBombs.PriceTag = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack/Open");
        ExtraBombs.Text = GameObject.Find("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack/Open/Num").GetComponent<tk2dTextMesh>();

        m_AddedCoins = GameObject.Find("/CONSTANTS/SUBMENU/STORE/TOTALCOINS/AddedCoins");
        m_AddedCoinsText = m_AddedCoins.GetComponent<tk2dTextMesh>();
        // Kept hidden until HandleTransactionHud shows it.
        m_AddedCoins.SetActive(false);

        // Hidden only once their children are found. The coin shop is reset to the origin before
        // it is hidden, because GoToCoins shows it in place and never moves it.
        Store.SetActive(false);
        m_CoinShop.transform.localPosition = Vector3.zero;
        m_CoinShop.SetActive(false);
      
        // Needs the pack objects found above, because it toggles their price tags and locks.
        SetConsumables();

        // Each call to Init attaches these handlers again, so running it twice would handle every
        // purchase twice.
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;

        GameManager.ShopDone = true;
    }

    /// <summary>
    /// Reports whether any coin purchase is currently affordable and not capped. Luck is not
    /// considered. As a side effect it refreshes Maxed, and it sets Open to true when lives or
    /// bombs are 0, but it never sets Open back to false. For example, with 250 coins, permanent
    /// lives at 20 and an open life pack with one use, the third clause returns true.
    /// </summary>
    public bool CanBuy()
    {
        ExtraLives.Maxed = (ExtraLives.NumUsed == 3) ? true : false;
        ExtraBombs.Maxed = (ExtraBombs.NumUsed == 3) ? true : false;

        if (TigerManager.Instance.Lives == 0)
        {
            ExtraLives.Open = true;
        }

        if (TigerManager.Instance.Bombs == 0)
        {
            ExtraBombs.Open = true;
        }

        int currentMoney = Account.Instance.Money;

        if ((currentMoney >= Account.Instance.GetPrice(ShopType.Life) && Account.Instance.PermanentLives() < ShopManager.MAXLIVES) ||
            (currentMoney >= Account.Instance.GetPrice(ShopType.Bomb) && Account.Instance.PermanentBombs() < ShopManager.MAXBOMBS) ||
            (ExtraLives.Open && !ExtraLives.Maxed && currentMoney >= MAXLUCK) ||
            (ExtraBombs.Open && !ExtraBombs.Maxed && currentMoney >= MAXLUCK + 200))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the use counts and the equipped markers and shows the price tags again. Open and Lock
    /// are left alone until the next SetConsumables recomputes them.
    /// </summary>
    public void ResetConsumables()
    {
        ExtraLives.NumUsed = 0;
        ExtraBombs.NumUsed = 0;
        ExtraLives.Maxed = false;
        ExtraBombs.Maxed = false;

        ExtraLives.PriceTag.SetActive(true);
        ExtraBombs.PriceTag.SetActive(true);
        ExtraLives.Equipped.SetActive(false);
        ExtraBombs.Equipped.SetActive(false);
    }

    /// <summary>
    /// Sets the pack display from the pause state. When not paused, both packs are locked and
    /// hidden. When paused, a pack opens only if the tiger's matching count is 0. A count above 0
    /// on a maxed pack hits neither branch, so its earlier lock state stays, and the Maxed blocks
    /// at the end then hide the price and show Equipped.
    /// </summary>
    private void SetConsumables()
    {
        if (!TigerManager.Instance.Paused)
        {
            ExtraLives.Open = false;
            ExtraBombs.Open = false;

            ExtraLives.PriceTag.SetActive(false);
            ExtraBombs.PriceTag.SetActive(false);

            ExtraLives.Lock.SetActive(true);
            ExtraBombs.Lock.SetActive(true);

            ExtraLives.Equipped.SetActive(false);
            ExtraBombs.Equipped.SetActive(false);

            // Outside a pause, Maxed is only refreshed during the main game.
            if (GameManager.CurrentGameState == GameManager.GameState.MainGame)
            {
                ExtraLives.Maxed = (ExtraLives.NumUsed == 3) ? true : false;
                ExtraBombs.Maxed = (ExtraBombs.NumUsed == 3) ? true : false;
            }
        }
        else
        {
            ExtraLives.Maxed = (ExtraLives.NumUsed == 3) ? true : false;
            ExtraBombs.Maxed = (ExtraBombs.NumUsed == 3) ? true : false;

            if (TigerManager.Instance.Lives == 0)
            {
                ExtraLives.Open = true;
                ExtraLives.PriceTag.SetActive(true);
                ExtraLives.Lock.SetActive(false);
            }
            else if(TigerManager.Instance.Lives > 0 && !ExtraLives.Maxed)
            {
                ExtraLives.Open = false;
                ExtraLives.PriceTag.SetActive(false);
                ExtraLives.Lock.SetActive(true);
            }

            if (TigerManager.Instance.Bombs == 0)
            {
                ExtraBombs.Open = true;
                ExtraBombs.PriceTag.SetActive(true);
                ExtraBombs.Lock.SetActive(false);
            }
            else if(TigerManager.Instance.Bombs > 0 && !ExtraBombs.Maxed)
            {
                ExtraBombs.Open = false;
                ExtraBombs.PriceTag.SetActive(false);
                ExtraBombs.Lock.SetActive(true);
            }

            ExtraLives.Text.text = ExtraLives.NumUsed + "/3";
            ExtraBombs.Text.text = ExtraBombs.NumUsed + "/3";

            if (ExtraLives.Maxed)
            {
                ExtraLives.PriceTag.SetActive(false);
                ExtraLives.Equipped.SetActive(true);
            }

            if (ExtraBombs.Maxed)
            {
                ExtraBombs.PriceTag.SetActive(false);
                ExtraBombs.Equipped.SetActive(true);
            }
        }
    }

    public void OnMarketPurchase()
    {
        Debug.Log("IN HERE");
    }

    /// <summary>
    /// Attached in Init; it only writes a log line.
    /// </summary>
    public void OnRestoreTransactionsStarted()
    {
        Debug.Log("started");
    }

    /// <summary>
    /// Handles completed store purchases, matched by item name; any other name is ignored. Each
    /// coin pack adds its coins, saves the account, starts the fade back from the coin shop and
    /// shows a popup. The pro upgrade unlocks pro, refreshes the menu locks and leaves the pro
    /// screen if it is showing.
    /// </summary>
    public void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
    {

        switch (pvi.Name)
        {
            case "Super_Coin_Pack":
                {
                    Account.Instance.AddMoney(5000);
                    Account.Instance.Save();
                    // Picked up by Update, which then runs ReturnFromCoins until the fade ends.
                    ReturnFromCoinShop = true;
                    TutorialManager.Instance.SetupPopUp(TutorialManager.Type.BoughtCoins, "\n5.000\nCoins added!");
                    break;
                }

            case "Mega_Coin_Pack":
                {
                    Account.Instance.AddMoney(20000);
                    Account.Instance.Save();
                    ReturnFromCoinShop = true;
                    TutorialManager.Instance.SetupPopUp(TutorialManager.Type.BoughtCoins, "\n20.000\nCoins added!");
                    break;
                }

            case "Ultra_Coin_Pack":
                {
                    Account.Instance.AddMoney(50000);
                    Account.Instance.Save();
                    ReturnFromCoinShop = true;
                    TutorialManager.Instance.SetupPopUp(TutorialManager.Type.BoughtCoins, "\n50.000\nCoins added!");
                    break;
                }

            case "Tera_Coin_Pack":
                {
                    Account.Instance.AddMoney(100000);
                    Account.Instance.Save();
                    ReturnFromCoinShop = true;
                    TutorialManager.Instance.SetupPopUp(TutorialManager.Type.BoughtCoins, "\n100.000\nCoins added!");
                    break;
                }

            case "Pro_Upgrade":
                {
                    Account.Instance.UnlockPro();
                    MenuManager.Instance.CheckLocks();
                    if (MenuManager.Instance.CurrentMenu == MenuManager.OpenMenu.ProScreen)
                    {
                        MenuManager.Instance.CurrentAction = MenuManager.MenuAction.ReturnFromProScreen;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Only starts the store purchase. Pro is unlocked later, in OnItemPurchased, when an item
    /// named Pro_Upgrade arrives.
    /// </summary>
    public void BuyPro()
    {
        StoreInventory.BuyItem(StoreItems.PRO_UPGRADE.ID);
    }

    /// <summary>
    /// Fades to black, swaps screens at the midpoint, then fades back. At 7 per second each half
    /// takes about 0.14 s. The Soomla store is initialized lazily here, the first time the coin
    /// shop opens.
    /// </summary>
    private void GoToCoins()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1.0f, m_LerpTimer + Time.deltaTime * 7f);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_LerpTimer);
        }

        if (m_LerpTimer == 1)
        {
            if (!SoomlaStore.Initialized)
            {
                SoomlaStore.Initialize(new StoreItems());
            }
            
            m_CoinShop.SetActive(true);

            // The coin shop was reached from the ball menu, so that menu is reparented and hidden
            // instead of the store.
            if (BallManager.Instance.WentToCoins)
            {
                MenuManager.Instance.ParentBall(true);
                BallManager.Instance.BallMenu.SetActive(false);
            }
            else
            {
                Store.SetActive(false);
            }

            // Jumping past exactly 1 keeps the screen swap from repeating. The block below still
            // advances the timer in this same frame.
            m_LerpTimer = 1.1f;
            MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.CoinShop;
            // The ad box is hidden while the coin shop is showing.
            AdsManager.Instance.ActivateBox(false);
        }

        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2.0f, m_LerpTimer + Time.deltaTime * 7f);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_LerpTimer - 1);
        }

        if (m_LerpTimer == 2)
        {
            GoToCoinShop = false;
            m_LerpTimer = 0;
        }
    }

    /// <summary>
    /// Mirrors GoToCoins. At the black midpoint it hides the coin shop and returns either to the
    /// ball factory, clearing WentToCoins and refreshing the coin total, or to the store through
    /// ActivateShop. ActivateShop also refreshes the money and sets the menu to Shop.
    /// </summary>
    private void ReturnFromCoins()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1.0f, m_LerpTimer + Time.deltaTime * 7f);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, m_LerpTimer);
        }

        if (m_LerpTimer == 1)
        {
            m_CoinShop.SetActive(false);
            if (BallManager.Instance.WentToCoins)
            {
                BallManager.Instance.WentToCoins = false;
                MenuManager.Instance.ParentBall(false);
                BallManager.Instance.BallMenu.SetActive(true);
                RefreshMoney();
                MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.BallFactory;
            }
            else
            {
                ActivateShop(true);
                AdsManager.Instance.ActivateBox(true);
            }
            m_LerpTimer = 1.1f;
        }

        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2.0f, m_LerpTimer + Time.deltaTime * 7f);
            CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black, new Color(0, 0, 0, 0), m_LerpTimer - 1);
        }

        if (m_LerpTimer == 2)
        {
            ReturnFromCoinShop = false;
            m_LerpTimer = 0;
        }
    }

    /// <summary>
    /// Pulses the coin total's scale from 1.7 to 2 and back, at 4 per second, about 0.5 s in all.
    /// It is started by m_Zoom after a failed purchase or by ZoomMoney.
    /// </summary>
    private void ZoomTotalMoney()
    {
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1.0f, m_LerpTimer + Time.deltaTime * 4f);
            m_CoinsTextMesh.transform.localScale = Vector3.Lerp(new Vector3(1.7f, 1.7f, 1f), new Vector3(2, 2, 1), m_LerpTimer);
        }

        if (m_LerpTimer == 1)
        {
            m_LerpTimer = 1.1f;
        }

        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2.0f, m_LerpTimer + Time.deltaTime * 4f);
            m_CoinsTextMesh.transform.localScale = Vector3.Lerp(new Vector3(2, 2, 1), new Vector3(1.7f, 1.7f, 1), m_LerpTimer - 1);
        }

        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            m_Zoom = false;
        }
    }

    /// <summary>
    /// Formats the total with commas by inserting from the right every three digits. For "1234567"
    /// (length 7), an insert at 4 gives "1234,567" and then an insert at 1 gives "1,234,567". Each
    /// insert lies to the right of the next index, so the next index stays valid.
    /// </summary>
    public void RefreshMoney()
    {
        string t_CoinString = Account.Instance.Money.ToString();
        
        for (int i = t_CoinString.Length - 3; i > 0;i -= 3)
        {
            t_CoinString = t_CoinString.Insert(i, ",");
        }

        m_CoinsTextMesh.text = string.Empty + t_CoinString;
        m_CoinsTextMesh.Commit();
    }

    /// <summary>
    /// Shows or hides the store. Showing it also redraws every counter, cap and price, which is why
    /// each purchase calls it afterwards. This method only hides buy buttons; nothing here shows
    /// them again.
    /// </summary>
    public void ActivateShop(bool activate)
    {
        Store.SetActive(activate);

        if (activate)
        {
            AdsManager.Instance.ActivateBox(true);
            SetConsumables();
            MenuManager.Instance.ActivateBackButton(true);
            MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.Shop;
            Store.SetActive(true);

            RefreshMoney();

            m_PermaLives.text = string.Empty + Account.Instance.PermanentLives() + "/" + ShopManager.MAXLIVES;
            m_PermaBombs.text = string.Empty + Account.Instance.PermanentBombs() + "/" + ShopManager.MAXBOMBS;
            m_PermaLuck.text = string.Empty + Account.Instance.CoinflipLuck() + "%";

            if (Account.Instance.PermanentLives() >= MAXLIVES)
            {
                BuyLife.SetActive(false);
                m_MaxLives.text = "MAX!";
                m_PermaLives.text = string.Empty;
				// Reaching the lives cap also hides the review button through MenuManager.
				MenuManager.Instance.ShowReviewButton(false);
            }

            if (Account.Instance.PermanentBombs() >= MAXBOMBS)
            {
                BuyBomb.SetActive(false);
                m_MaxBombs.text = "MAX!";
                m_PermaBombs.text = string.Empty;
            }

            if (Account.Instance.CoinflipLuck() >= MAXLUCK)
            {
                BuyLuck.SetActive(false);
                m_MaxLuck.text = "MAX!";
                m_PermaLuck.text = string.Empty;
            }

            m_LivesPrice.text = string.Empty + Account.Instance.GetPrice(ShopType.Life);
            // Only the lives price turns a 0 into "Free!".
            if (m_LivesPrice.text == "0")
            {
                m_LivesPrice.text = "Free!";
            }
            m_BombsPrice.text = string.Empty + Account.Instance.GetPrice(ShopType.Bomb);
            m_LuckPrice.text = string.Empty + Account.Instance.GetPrice(ShopType.Luck);
        }
    }

    /// <summary>
    /// On a left click or first touch, casts a ray up to 100 units from the main camera and acts on
    /// the collider's name. A capped buy button is inactive, so its collider cannot be hit. Any
    /// purchase that fails for lack of coins plays a click and pulses the total.
    /// </summary>
    private void CheckShop()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100))
            {
                switch (hit.collider.name)
                {
                    case "BuyLife":
                        {
                            LerpButtonManager.Instance.Set(LerpButtonManager.Button.PermaLife);
                            if (Account.Instance.Money >= Account.Instance.GetPrice(ShopType.Life))
                            {
                                AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1);
                                
                                // Buy runs before ActivateShop so the redraw shows the new balance
                                // and count.
                                Account.Instance.Buy(ShopType.Life);
                                ActivateShop(true);
                                BoughtLives++;

                                m_ShopLifeParticles.transform.position = BuyLife.transform.position;
                                m_ShopLifeParticles.GetComponent<ParticleSystem>().Play();
                            }
                            else
                            {
                                AudioManager.Instance.PlayClick();
                                m_Zoom = true;
                            }
                            break;
                        }

                    case "BuyBomb":
                        {
                            LerpButtonManager.Instance.Set(LerpButtonManager.Button.PermaBomb);
                            if (Account.Instance.Money >= Account.Instance.GetPrice(ShopType.Bomb))
                            {
                                AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1);
                                
                                Account.Instance.Buy(ShopType.Bomb);
                                ActivateShop(true);
                                BoughtBombs++;

                                m_ShopBombParticles.transform.position = BuyBomb.transform.position;
                                m_ShopBombParticles.GetComponent<ParticleSystem>().Play();
                            }
                            else
                            {
                                AudioManager.Instance.PlayClick();
                                m_Zoom = true;
                            }
                            break;
                        }

                    case "BuyLuck":
                        {
                            LerpButtonManager.Instance.Set(LerpButtonManager.Button.PermaLuck);
                            if (Account.Instance.Money >= Account.Instance.GetPrice(ShopType.Luck))
                            {
                                AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1);
                                
                                Account.Instance.Buy(ShopType.Luck);
                                ActivateShop(true);

                                m_ShopLuckParticles.transform.position = BuyLuck.transform.position;
                                m_ShopLuckParticles.GetComponent<ParticleSystem>().Play();
                            }
                            else
                            {
                                AudioManager.Instance.PlayClick();
                                m_Zoom = true;
                            }
                            break;
                        }

                    case "TOTALCOINS":
                        {
                            AudioManager.Instance.PlayClick();
                            
                            GoToCoinShop = true;
                            Debug.Log("go to coins");
                            
                            break;
                        }

                        #region Consumables
                    // An extra-life pack needs Open and not Maxed, and costs 100 coins. A maxed or
                    // locked pack only gives a click.
                    case "LivesPack":
                        {
                            LerpButtonManager.Instance.Set(LerpButtonManager.Button.ExtraLife);
                            if (ExtraLives.Open)
                            {
                                if (!ExtraLives.Maxed)
                                {
                                    if (Account.Instance.Money >= MAXLUCK)
                                    { 
                                        // The particles play at a fixed world position, not at the
                                        // pack.
                                        m_ShopLifeParticles.transform.position = new Vector3(-17,2,-2);
                                        m_ShopLifeParticles.GetComponent<ParticleSystem>().Play();

                                        AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1);
                                        
                                        Account.Instance.RemoveMoney(MAXLUCK);
                                        ActivateShop(true);
                                        ExtraLives.NumUsed++;
                                        // ActivateShop already ran SetConsumables before the
                                        // increment, so this second call is what shows the new
                                        // "n/3" and sets Maxed after the third purchase.
                                        SetConsumables();
                                        ConsuLives++;
                                    }
                                    else
                                    {
                                        AudioManager.Instance.PlayClick();
                                        m_Zoom = true;
                                    }
                                }
                                else
                                {
                                    AudioManager.Instance.PlayClick();
                                }
                            }
                            else
                            {
                                AudioManager.Instance.PlayClick();
                            }
                            break;
                        }
                    case "BombPack":
                        {
                            LerpButtonManager.Instance.Set(LerpButtonManager.Button.ExtraBomb);
                            if (ExtraBombs.Open)
                            {
                                if (!ExtraBombs.Maxed)
                                {
                                    // The bomb pack costs 300 coins, and otherwise follows the
                                    // life pack's rules.
                                    if (Account.Instance.Money >= MAXLUCK + 200)
                                    {
                                        m_ShopBombParticles.transform.position = new Vector3(-17, -1, -2);
                                        m_ShopBombParticles.GetComponent<ParticleSystem>().Play();

                                        AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1);
                                        
                                        Account.Instance.RemoveMoney(MAXLUCK + 200);
                                        ActivateShop(true);
                                        ExtraBombs.NumUsed++;
                                        SetConsumables();
                                        ConsuBombs++;
                                    }
                                    else
                                    {
                                        AudioManager.Instance.PlayClick();
                                        m_Zoom = true;
                                    }
                                }
                                else
                                {
                                    AudioManager.Instance.PlayClick();
                                }
                            }
                            else
                            {
                                AudioManager.Instance.PlayClick();
                            }
                            break;
                        }

                        #endregion
                }
            }
        }
    }

    public void ZoomMoney()
    {
        m_Zoom = true;
    }

    /// <summary>
    /// On a click over a coin pack, shows the loading state and asks StoreInventory to buy it. The
    /// coins arrive later through OnItemPurchased. Exceptions from BuyItem are logged and not
    /// rethrown, and the click sound plays either way.
    /// </summary>
    private void CheckCoinShop()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100))
            {
                switch (hit.collider.name)
                {
                    case "SuperPack":
                        {
                            CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                            try
                            {
                                StoreInventory.BuyItem(StoreItems.SUPER_PACK.ID);
                            }
                            catch(System.Exception e)
                            {
                                Debug.Log("SOOMLA/UNITY " + e.Message);
                            }
                            AudioManager.Instance.PlayClick();
                            break;
                        }

                    case "MegaPack":
                        {
                            CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                            try
                            {
                                StoreInventory.BuyItem(StoreItems.MEGA_PACK.ID);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError("SOOMLA/UNITY " + e.Message);
                            }
                            AudioManager.Instance.PlayClick();
                            break;
                        }

                    case "UltraPack":
                        {
                            CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                            try
                            {
                                StoreInventory.BuyItem(StoreItems.ULTRA_PACK.ID);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError("SOOMLA/UNITY " + e.Message);
                            }
                            AudioManager.Instance.PlayClick();
                            break;
                        }

                    case "TeraPack":
                        {
                            CameraManager.Instance.SetState(CameraManager.State.ShowLoading);
                            try
                            {
                                StoreInventory.BuyItem(StoreItems.TERA_PACK.ID);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError("SOOMLA/UNITY " + e.Message);
                            }
                            AudioManager.Instance.PlayClick();
                            break;
                        }
                }
            }
        }
    }
}
