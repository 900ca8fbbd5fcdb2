/*
 * Runs a three-box gift minigame: Init caches scene objects and materials, Activate shows the menu
 * and rolls every box side's prize, and an external caller must drive Update each frame, since the
 * class is a plain lazily created singleton rather than a component. A click picks a box, Rotate
 * spins it, reads which side faces front, snaps it square and awards that side. Coins go to the
 * account at once, while lives and bombs are totalled and committed by WaitFinale after the third
 * box. ShowThanks, Rotate and WaitFinale share m_LerpTimer as a phase clock, so only one of them
 * may be mid-sequence at a time.
 */
using UnityEngine;

public class MinigameManager
{
    private static MinigameManager s_Instance = null;
    public GameObject MinigameMenu;

    public enum Gift
    {
        Coins,
        Lives,
        Bombs,
        Ball,
    }

    /// <summary>
    /// Holds one gift box; Side, SideMat, NumberOfGifts, NumberText and BallNumber are parallel
    /// arrays of four, indexed by side 0 to 3, and Side stores a Gift value cast to int.
    /// </summary>
    public struct Box
    {
        public int[] Side;
        public Renderer[] SideMat;
        public int[] NumberOfGifts;
        public tk2dTextMesh[] NumberText;
        public GameObject BoxObject;
        public bool Opened;
        public int SelectedSide;
        public int[] BallNumber;
    }

    /// <summary>
    /// Always three boxes; only index 1, the middle box, can hold a ball prize.
    /// </summary>
    private Box[] m_Boxes;
    private Material m_LifeMat = null;
    private Material m_BombMat = null;
    private Material m_CoinMat = null;
    private Material m_BallGreenMat = null;
    private Material m_BallBlueMat = null;
    private Material m_BallYellowMat = null;
    private bool m_Rotate = false;
    private Vector3 m_BoxStartRotation;
    private Vector3 m_BoxTargetRotation;
    private Quaternion m_Rotation;
    /// <summary>
    /// Shared phase clock: Rotate uses 0–1 for the spin, 1.01–2 for the snap and 2.01–3 for a ball
    /// reveal, ShowThanks uses 0–2, and WaitFinale uses 0–1.
    /// </summary>
    private float m_LerpTimer = 0;
    private int m_CurrentBox = 0;
    private ParticleSystem m_Particles;
    private ParticleSystem m_BallParticles;
    private ParticleSystem m_FinaleParticles;
    public GameObject LivesHud;
    public GameObject BombsHud;
    private int m_LivesWon = 0;
    private int m_BombsWon = 0;
    private int m_CoinsWon = 0;
    public static bool UpdateShop = false;
    /// <summary>
    /// Not a plain count of opened boxes: Rotate adds the number already opened each time a spin
    /// starts, so three spins give 0 + 1 + 2 = 3, and 3 is the value treated as all boxes done.
    /// </summary>
    private int m_BoxesOpened = 0;
    private bool m_WaitFinale = false;
    private tk2dTextMesh m_BallName;
    private tk2dTextMesh m_BallClass;
    private tk2dTextMesh m_BallNew;
    private bool m_ShowThanks = false;

    /// <summary>
    /// Creates the instance on first access; Init must then run before Activate or Update, because
    /// every scene reference starts null.
    /// </summary>
    public static MinigameManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new MinigameManager();
            }
            return s_Instance;
        }
    }

    #region Initialization

    /// <summary>
    /// Initializes the mini game.
    /// </summary>
    public void Init()
    {
        // Both HUD counters start at zero scale and are grown in Rotate only when a life or bomb
        // side is won.
        LivesHud = GameObject.Find("CONSTANTS/MINIGAME/LivesHud");
        BombsHud = GameObject.Find("CONSTANTS/MINIGAME/BombsHud");
        LivesHud.transform.localScale = Vector3.zero;
        BombsHud.transform.localScale = Vector3.zero;

        m_BallName = GameObject.Find("CONSTANTS/MINIGAME/Name").GetComponent<tk2dTextMesh>();
        m_BallClass = GameObject.Find("CONSTANTS/MINIGAME/Class").GetComponent<tk2dTextMesh>();
        m_BallNew = GameObject.Find("CONSTANTS/MINIGAME/New").GetComponent<tk2dTextMesh>();

        m_Particles = GameObject.Find("CONSTANTS/MINIGAME/Particles").GetComponent<ParticleSystem>();
        m_BallParticles = GameObject.Find("CONSTANTS/MINIGAME/BallParticles").GetComponent<ParticleSystem>();
        m_FinaleParticles = GameObject.Find("CONSTANTS/MINIGAME/GiftFinaleParticles").GetComponent<ParticleSystem>();

        m_BallName.text = string.Empty;
        m_BallClass.text = string.Empty;
        m_BallNew.text = string.Empty;
        // Scene objects are looked up by the fixed names Gift_0..Gift_2 with children
        // Icon_0..Icon_3 and a number label, so each box needs four such icons.
        m_Boxes = new Box[3];
        for (int i = 0; i < m_Boxes.Length; i++)
        {
            m_Boxes[i].BoxObject = GameObject.Find("CONSTANTS/MINIGAME/Gift_" + i);
            m_Boxes[i].Side = new int[4];
            m_Boxes[i].NumberOfGifts = new int[4];
            m_Boxes[i].SideMat = new Renderer[4];
            m_Boxes[i].NumberText = new tk2dTextMesh[4];
            m_Boxes[i].BallNumber = new int[4];

            for (int j = 0; j < m_Boxes[i].SideMat.Length; j++)
            {
                m_Boxes[i].SideMat[j] = GameObject.Find("CONSTANTS/MINIGAME/Gift_" + i + "/Icon_" + j).GetComponent<Renderer>();
                m_Boxes[i].NumberText[j] = GameObject.Find("CONSTANTS/MINIGAME/Gift_" + i + "/Icon_" + j + "/number").GetComponent<tk2dTextMesh>();
            }
        }

        MinigameMenu = GameObject.Find("CONSTANTS/MINIGAME");
        // The menu is looked up while still active and then hidden until Activate.
        MinigameMenu.SetActive(false);

        m_LifeMat = Resources.Load("Materials/Life") as Material;
        m_BombMat = Resources.Load("Materials/Bomb") as Material;
        m_CoinMat = Resources.Load("Materials/Coin") as Material;
        m_BallGreenMat = Resources.Load("Materials/BallGreen") as Material;
        m_BallBlueMat = Resources.Load("Materials/BallBlue") as Material;
        m_BallYellowMat = Resources.Load("Materials/BallYellow") as Material;
    }

    /// <summary>
    /// Activate the minigame.
    /// </summary>
    /// <param name="activate">If set to <c>true</c> activate.</param>
    public void Activate(bool activate)
    {
        Debug.Log("here");
        MinigameMenu.SetActive(activate);

        // The back button is turned off both when showing and when hiding; leaving goes through
        // the ReturnFromMiniGame action set in CheckInput.
        MenuManager.Instance.ActivateBackButton(false);

        if (activate)
        {
            LivesHud.GetComponent<tk2dTextMesh>().color = TransitionManager.Instance.GetColor();
            BombsHud.GetComponent<tk2dTextMesh>().color = TransitionManager.Instance.GetColor();

            AdsManager.Instance.ActivateBox(false);

            //Generate Random Items
            Run();

            // The coin total is moved under the minigame menu so it stays visible while the menu
            // is shown, and is moved back to the store on deactivation.
            ShopManager.Instance.TotalCoins.transform.parent = MinigameMenu.transform;

            if (!Account.Instance.ProUser)
            {
                // Zeroing the shared clock here starts ShowThanks from its first phase; CheckInput
                // ignores clicks until it finishes.
                m_ShowThanks = true;
                m_LerpTimer = 0;
                m_BallName.text = "Thanks For Watching!";
                AudioManager.Instance.Play(AudioManager.GameAudio.Purchase, 1.75f);
            }
        }
        else
        {
            Reset();
            ShopManager.Instance.TotalCoins.transform.parent = ShopManager.Instance.Store.transform;
        }
    }

    /// <summary>
    /// Shows the thanks.
    /// </summary>
    private void ShowThanks()
    {
        // Counts up for one second, plays a sound once at exactly 1, then shrinks the label from
        // three times its size to nothing over another second. Mathf.Min clamps to exactly 1 and
        // 2, so the equality checks do fire, and bumping to 1.01 makes the sound play only once.
        if (m_LerpTimer < 1)
        {
            m_LerpTimer = Mathf.Min(1, m_LerpTimer + Time.deltaTime * 1);
        }
        if (m_LerpTimer == 1)
        {
            AudioManager.Instance.Play(AudioManager.GameAudio.Bubble, 1.75f);
            m_LerpTimer = 1.01f;
        }
        if (m_LerpTimer > 1)
        {
            m_LerpTimer = Mathf.Min(2, m_LerpTimer + Time.deltaTime * 1);

            m_BallName.transform.localScale = Vector3.Lerp(Vector3.one * 3, Vector3.zero, m_LerpTimer - 1);
        }
        if (m_LerpTimer == 2)
        {
            m_LerpTimer = 0;
            m_ShowThanks = false;
            m_BallName.text = string.Empty;
            // The label scale is put back to three so the ball name shown later uses the same
            // size.
            m_BallName.transform.localScale = Vector3.one * 3;
        }
    }


    /// <summary>
    /// Resets the mini game.
    /// </summary>
    private void Reset()
    {
        Debug.Log("reeset mini game");
        LivesHud.transform.localScale = Vector3.zero;
        BombsHud.transform.localScale = Vector3.zero;
        m_LivesWon = 0;
        m_BombsWon = 0;
        m_CoinsWon = 0;
        m_BoxesOpened = 0;
        m_BallClass.text = string.Empty;
        m_BallName.text = string.Empty;
        m_BallNew.text = string.Empty;
        UpdateShop = false;

        // Idle spin speeds for each box, with the middle one turning the other way; Rotate
        // overrides these for the box being opened.
        m_Boxes[0].BoxObject.GetComponent<RotateScript>().Speed = 70;
        m_Boxes[1].BoxObject.GetComponent<RotateScript>().Speed = -70;
        m_Boxes[2].BoxObject.GetComponent<RotateScript>().Speed = 70;

        // Only the middle box can shake, since only it can reveal a ball.
        m_Boxes[1].BoxObject.GetComponent<RotateScript>().Shake = false;

        for (int i = 0; i < m_Boxes.Length; i++)
        {
            // Boxes hidden after a ball reveal are shown again for the next round.
            m_Boxes[i].BoxObject.SetActive(true);
            m_Boxes[i].Opened = false;
        }
    }

    #endregion

    #region Logic

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        // Input is ignored while a box is turning, so a second box can't start until the first
        // finishes.
        if (!m_Rotate)
        {
            CheckInput();
        }
        else
        {
            Rotate();
        }

        // WaitFinale runs after Rotate in the same frame, so when Rotate sets the flag and zeroes
        // the clock, the finale begins at once.
        if (m_WaitFinale)
        {
            WaitFinale();
        }

        if (m_ShowThanks)
        {
            ShowThanks();
        }
    }


    /// <summary>
    /// Rotates the selected box.
    /// </summary>
    private void Rotate()
    {
        // The first frame of a spin sets a random fast speed and reverse mode, and adds the count
        // of boxes already opened to m_BoxesOpened; the current box is not yet marked opened, so
        // it doesn't count itself.
        if (m_LerpTimer == 0)
        {
            int[] speeds = new int[] { 1400, 1450, 1500, 1550 };

            int spinSpeed = speeds[Random.Range(0, speeds.Length)];
            m_Boxes[m_CurrentBox].BoxObject.GetComponent<RotateScript>().Speed = spinSpeed;
            m_Boxes[m_CurrentBox].BoxObject.GetComponent<RotateScript>().Reverse = true;
            AudioManager.Instance.Play(AudioManager.GameAudio.GiftOpen, 1f);

            for (int i = 0; i < m_Boxes.Length; i++)
            {
                if (m_Boxes[i].Opened)
                {
                    m_BoxesOpened++;
                }
            }
        }
        if (m_LerpTimer < 1)
        {
            // At 0.5 per second the spin lasts two seconds before the box is stopped.
            m_LerpTimer = Mathf.Min(1, m_LerpTimer + Time.deltaTime * 0.5f);
        }
        if (m_LerpTimer == 1)
        {
            m_Boxes[m_CurrentBox].BoxObject.GetComponent<RotateScript>().Reverse = false;

            // The side facing front is chosen by whatever angle the spin stopped at, not by a
            // separate roll.
            m_BoxStartRotation = m_Boxes[m_CurrentBox].BoxObject.transform.rotation.eulerAngles;
            m_Boxes[m_CurrentBox].BoxObject.GetComponent<RotateScript>().Speed = 0;

            m_LerpTimer = 1.01f;

            // The Y angle is truncated and then divided by 90, giving sides 0–3 for angles below
            // 360. For example, a stop at 200.7 degrees gives 200 / 90 = 2, and the target snaps
            // back to 180.
            m_Boxes[m_CurrentBox].SelectedSide = (int)m_BoxStartRotation.y / 90;

            m_BoxTargetRotation = new Vector3(0, 90 * m_Boxes[m_CurrentBox].SelectedSide, 0);

            // Lives and bombs are totalled and shown on the HUD as soon as the side is known; they
            // only reach the account in WaitFinale.
            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Lives)
            {
                m_LivesWon += m_Boxes[m_CurrentBox].NumberOfGifts[m_Boxes[m_CurrentBox].SelectedSide];
                LivesHud.GetComponent<tk2dTextMesh>().text = "+" + m_LivesWon;
            }
            else if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Bombs)
            {
                m_BombsWon += m_Boxes[m_CurrentBox].NumberOfGifts[m_Boxes[m_CurrentBox].SelectedSide];
                BombsHud.GetComponent<tk2dTextMesh>().text = "+" + m_BombsWon;
            }
            AudioManager.Instance.PlayBasketPop(1);
        }
        if (m_LerpTimer > 1 && m_LerpTimer < 2)
        {
            // At 5 per second the snap to a square angle takes about a fifth of a second, and the
            // won counter's HUD grows to 1.2 scale at the same time.
            m_LerpTimer = Mathf.Min(2, m_LerpTimer + Time.deltaTime * 5);

            m_Rotation.eulerAngles = Vector3.Lerp(m_BoxStartRotation, m_BoxTargetRotation, m_LerpTimer - 1);
            m_Boxes[m_CurrentBox].BoxObject.transform.rotation = m_Rotation;

            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Lives)
            {
                LivesHud.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 1.2f, m_LerpTimer - 1);
            }
            else if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Bombs)
            {
                BombsHud.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 1.2f, m_LerpTimer - 1);
            }
        }
        if (m_LerpTimer == 2)
        {
            // The box is marked opened once the snap completes, so clicking it again in CheckInput
            // does nothing.
            m_Boxes[m_CurrentBox].Opened = true;

            //Particles on
            m_Particles.transform.position = new Vector3(m_Boxes[m_CurrentBox].BoxObject.transform.position.x, 1.5f, -7);
            m_Particles.Play();

            //Award prizes
            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Coins)
            {
                // Coins are the only prize paid straight to the account; the running total feeds
                // the shop's transaction HUD.
                m_CoinsWon += m_Boxes[m_CurrentBox].NumberOfGifts[m_Boxes[m_CurrentBox].SelectedSide];
                int boxCoins = m_Boxes[m_CurrentBox].NumberOfGifts[m_Boxes[m_CurrentBox].SelectedSide];
                Account.Instance.AddMoney(boxCoins);
                ShopManager.Instance.HandleTransactionHud(m_CoinsWon);
            }
            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Lives)
            {
                LivesHud.GetComponentInChildren<ParticleSystem>().Play();
            }
            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Bombs)
            {
                BombsHud.GetComponentInChildren<ParticleSystem>().Play();
            }
            if (m_Boxes[m_CurrentBox].Side[m_Boxes[m_CurrentBox].SelectedSide] == (int)Gift.Ball)
            {
                // A ball prize skips to the third phase instead of ending the sequence, leaving
                // m_Rotate set so input stays blocked during the reveal.
                m_LerpTimer = 2.01f;

                for (int i = 0; i < m_Boxes[m_CurrentBox].SideMat.Length; i++)
                {
                    // Every face is painted with the winning face's material and its label is
                    // cleared, so the shaking box shows only the ball.
                    m_Boxes[m_CurrentBox].SideMat[i].material = m_Boxes[m_CurrentBox].SideMat[m_Boxes[m_CurrentBox].SelectedSide].material;
                    m_Boxes[m_CurrentBox].NumberText[i].text = string.Empty;
                }
                m_Boxes[m_CurrentBox].BoxObject.GetComponent<RotateScript>().Shake = true;

                AudioManager.Instance.Play(AudioManager.GameAudio.BallDrums, 1f);
            }
            else
            {
                AudioManager.Instance.Play(AudioManager.GameAudio.AddLife, 1f);

                // For non-ball prizes the sequence ends here, and the finale starts only once
                // m_BoxesOpened has reached 3.
                m_Rotate = false;
                m_LerpTimer = 0;

                if (m_BoxesOpened == 3)
                {
                    m_WaitFinale = true;
                }
            }
        }
        if (m_LerpTimer > 2)
        {
            // At 0.75 per second the ball reveal lasts about 1.3 seconds before the ball is handed
            // over.
            m_LerpTimer = Mathf.Min(3, m_LerpTimer + Time.deltaTime * 0.75f);

        }

        if (m_LerpTimer == 3)
        {
            m_LerpTimer = 0;
            m_Rotate = false;
            m_BallParticles.Play();

            // The ball drawn in Run is made the current ball and shown on the menu, and the box is
            // hidden so the ball takes its place.
            TigerManager.Instance.SwitchedBall = true;
            TigerManager.Instance.BallName = BallManager.Instance.GetBallName(m_Boxes[m_CurrentBox].BallNumber[m_Boxes[m_CurrentBox].SelectedSide]);
            MenuManager.Instance.SwitchMenuBall(TigerManager.Instance.BallName);
            MenuManager.Instance.MainBall.transform.position = new Vector3(-21, 0.75f, -4.5f);
            TigerManager.Instance.SelectedRandom = false;
            m_Boxes[m_CurrentBox].BoxObject.SetActive(false);
            m_BallName.text = "" + TigerManager.Instance.BallName;

            // The class label and colour scheme follow BallManager's CurrentClass, which
            // GetBallName above set to the revealed ball's class.
            if (BallManager.Instance.CurrentClass == BallManager.Class.Normal)
            {
                m_BallClass.text = string.Empty;
                TransitionManager.Instance.ChangeColours(0);
            }
            else if (BallManager.Instance.CurrentClass == BallManager.Class.Rare)
            {
                m_BallClass.text = "Rare!";
                m_BallClass.color = Color.blue;
                TransitionManager.Instance.ChangeColours(1);
            }
            else
            {
                m_BallClass.text = "Epic!";
                m_BallClass.color = new Color(1.0f, 0.75f, 0f, 1f);
                TransitionManager.Instance.ChangeColours(8);
            }
            // The "New!" label is set here but only cleared in Reset, so it stays up for the rest
            // of the round.
            if (BallManager.Instance.CheckIfNewBall(m_Boxes[m_CurrentBox].BallNumber[m_Boxes[m_CurrentBox].SelectedSide]))
            {
                m_BallNew.text = "New!";
            }
            // The ball path reaches the finale check separately because it skipped the non-ball
            // branch above.
            if (m_BoxesOpened == 3)
            {
                m_WaitFinale = true;
            }
        }
    }

    /// <summary>
    /// Wait for the Finale.
    /// </summary>
    private void WaitFinale()
    {
        // On the first frame the won lives and bombs go to TigerManager and the account. The
        // non-ball branch and the ball branch of Rotate both zero the clock before setting
        // m_WaitFinale, which is what makes this block run.
        if (m_LerpTimer == 0)
        {
            TigerManager.Instance.BonusLives = m_LivesWon;
            TigerManager.Instance.BonusBombs = m_BombsWon;

            Account.Instance.SetBonus(m_LivesWon, m_BombsWon);
            AudioManager.Instance.Play(AudioManager.GameAudio.Drumroll, 1f);
        }
        if (m_LerpTimer < 1)
        {
            // At 10 per second the drumroll gap lasts about a tenth of a second before the finale
            // particles play.
            m_LerpTimer = Mathf.Min(1, m_LerpTimer + Time.deltaTime * 10);
        }
        if (m_LerpTimer == 1)
        {
            m_WaitFinale = false;
            m_LerpTimer = 0;

            m_FinaleParticles.Play();

            if (m_CoinsWon > 0)
            {
                // UpdateShop is a static flag that other code can read; it is raised only when
                // coins were won and is cleared in Reset.
                UpdateShop = true;
            }
            // The account is saved once per round, after the coins and the bonus lives and bombs
            // have been written.
            Account.Instance.Save();
        }
    }


    /// <summary>
    /// Tells us if we can return from the mini game.
    /// </summary>
    /// <returns><c>true</c>, if we can return, <c>false</c> otherwise.</returns>
    public bool CanReturn()
    {
        // Matches the condition under which CheckInput turns a click into a return request.
        if (m_BoxesOpened == 3 && !m_WaitFinale)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks for input.
    /// </summary>
    private void CheckInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // While the thanks message is up, clicks are discarded entirely rather than queued.
            if (m_ShowThanks)
            {
                return;
            }
            // After the round ends, any click asks the menu to leave instead of testing boxes.
            if (m_BoxesOpened == 3 && !m_WaitFinale)
            {
                AudioManager.Instance.PlayClick();
                MenuManager.Instance.CurrentAction = MenuManager.MenuAction.ReturnFromMiniGame;
                return;
            }
            Ray minigameRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // The ray is limited to 100 units, and boxes are matched by the collider's object
            // name, so the collider must sit on the Gift_n object itself.
            if (Physics.Raycast(minigameRay, out hit, 100))
            {
                for (int i = 0; i < m_Boxes.Length; i++)
                {
                    if (hit.collider.name == "Gift_" + i)
                    {
                        // The current box is updated even when it is already opened; only an
                        // unopened box starts a spin.
                        m_CurrentBox = i;
                        if (!m_Boxes[m_CurrentBox].Opened)
                        {
                            m_Rotate = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Initialize the boxes contents.
    /// </summary>
    private void Run()
    {
        for (int i = 0; i < m_Boxes.Length; i++)
        {
            for (int j = 0; j < m_Boxes[0].Side.Length; j++)
            {
                // This float roll covers 0 to 10 inclusive: up to 4.5 gives coins (about 45
                // percent), above 4.5 up to 7.5 gives lives (about 30 percent), and the rest gives
                // bombs (about 25 percent).
                float RandomGift = Random.Range(0.0f, 10.0f);

                if (RandomGift <= 4.5f)
                {
                    m_Boxes[i].Side[j] = (int)Gift.Coins;
                    m_Boxes[i].SideMat[j].material = m_CoinMat;
                }
                else if (RandomGift > 4.5f && RandomGift <= 7.5f)
                {
                    m_Boxes[i].Side[j] = (int)Gift.Lives;
                    m_Boxes[i].SideMat[j].material = m_LifeMat;
                }
                else
                {
                    m_Boxes[i].Side[j] = (int)Gift.Bombs;
                    m_Boxes[i].SideMat[j].material = m_BombMat;
                }

                // The count must be picked after Side is set, since PickNumber switches on it.
                PickNumber(i, j);
            }
        }

        // This second pass runs after the normal roll, so a ball overwrites that side's earlier
        // prize, label and count.
        for (int k = 0; k < m_Boxes[1].Side.Length; k++)
        {
            // The integer range excludes 7, so the values are 0–6 and each middle-box side has a
            // 1-in-7 chance of becoming a ball.
            int BallsTotalChance = Random.Range(0, 7);
            if (BallsTotalChance == 6)
            {
                m_Boxes[1].Side[k] = (int)Gift.Ball;
                // DrawBall is called before CurrentClass and CurrentBallNum are read, and those
                // two values give this side's material and stored ball number. Each ball side
                // draws again, so two ball sides can differ.
                BallManager.Instance.DrawBall();
                switch (BallManager.Instance.CurrentClass)
                {
                    case BallManager.Class.Normal:
                        m_Boxes[1].SideMat[k].material = m_BallGreenMat;
                        break;
                    case BallManager.Class.Rare:
                        m_Boxes[1].SideMat[k].material = m_BallBlueMat;
                        break;
                    case BallManager.Class.Epic:
                        m_Boxes[1].SideMat[k].material = m_BallYellowMat;
                        break;
                }
                m_Boxes[1].BallNumber[k] = BallManager.Instance.CurrentBallNum;
                m_Boxes[1].NumberText[k].text = string.Empty;
                // A count of one is stored only for consistency, since a ball side is never added
                // to any total.
                m_Boxes[1].NumberOfGifts[k] = 1;
            }
        }
    }

    /// <summary>
    /// Picks the number of gifts.
    /// </summary>
    /// <param name="box">Box.</param>
    /// <param name="side">Side.</param>
    private void PickNumber(int box, int side)
    {
        // The integer roll is 0–99. For coins, 0–20 gives 150 (21 percent), 21–55 gives 250 (35
        // percent), 56–80 gives 500 (25 percent), 81–92 gives 750 (12 percent) and 93–99 gives
        // 1000 (7 percent).
        int chance = Random.Range(0, 100);
        // Ball has no case because Run only calls this for coins, lives and bombs, before any side
        // becomes a ball.
        switch ((Gift)m_Boxes[box].Side[side])
        {
            case Gift.Coins:
                if (chance <= 20)
                {
                    m_Boxes[box].NumberOfGifts[side] = 150;
                }
                else if (chance > 20 && chance <= 55)
                {
                    m_Boxes[box].NumberOfGifts[side] = 250;
                }
                else if (chance > 55 && chance <= 80)
                {
                    m_Boxes[box].NumberOfGifts[side] = 500;
                }
                else if (chance > 80 && chance <= 92)
                {
                    m_Boxes[box].NumberOfGifts[side] = 750;
                }
                else
                {
                    m_Boxes[box].NumberOfGifts[side] = 1000;
                }
                m_Boxes[box].NumberText[side].text = "" + m_Boxes[box].NumberOfGifts[side];
                m_Boxes[box].NumberText[side].color = Color.yellow;
                break;
            case Gift.Lives:
                // For lives, 0–30 gives one (31 percent), 31–75 gives two (45 percent) and 76–99
                // gives three (24 percent).
                if (chance <= 30)
                {
                    m_Boxes[box].NumberOfGifts[side] = 1;
                }
                else if (chance > 30 && chance <= 75)
                {
                    m_Boxes[box].NumberOfGifts[side] = 2;
                }
                else
                {
                    m_Boxes[box].NumberOfGifts[side] = 3;
                }
                m_Boxes[box].NumberText[side].text = "X" + m_Boxes[box].NumberOfGifts[side];
                m_Boxes[box].NumberText[side].color = Color.red;
                break;
            case Gift.Bombs:
                // For bombs, 0–45 gives one (46 percent), 46–75 gives two (30 percent) and 76–99
                // gives three (24 percent).
                if (chance <= 45)
                {
                    m_Boxes[box].NumberOfGifts[side] = 1;
                }
                else if (chance > 45 && chance <= 75)
                {
                    m_Boxes[box].NumberOfGifts[side] = 2;
                }
                else
                {
                    m_Boxes[box].NumberOfGifts[side] = 3;
                }
                m_Boxes[box].NumberText[side].text = "X" + m_Boxes[box].NumberOfGifts[side];
                m_Boxes[box].NumberText[side].color = Color.red;
                break;
        }
    }
    #endregion

}
