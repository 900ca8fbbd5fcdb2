/*
 * Keeps a capped stock of keys that refills one key per 900-second period, and drives the menu
 * widgets that show the count, the countdown and a coin price for buying the next key early. Init
 * loads the stored count and next refill time through Account and finds the widgets by scene path.
 * Show, Hide and RemoveKey set m_Showing, and Update runs the countdown and click handling only
 * while that flag is set and keys are below the cap. CheckKeyNum credits keys that came due while
 * the menu was not ticking, and changes to the count or the target time are written back through
 * Account.
 */
using UnityEngine;

public class KeyManager 
{
    /// <summary>
    /// Singleton
    /// </summary>
    private static KeyManager s_Instance;
    /// <summary>
    /// Built on first read, so callers never need a scene object to reach it.
    /// </summary>
    public static KeyManager Instance
    {
        get
        {
            if (s_Instance == null) {
                s_Instance = new KeyManager();
                
            }

            return s_Instance;
        }
    }

    /// <summary>
    /// Both the starting stock and the cap: CheckKeyNum clamps to it, AddKey stops at it, and
    /// RefillKeys sets it directly.
    /// </summary>
    public int START_KEYS = 5;             // start keys number

    /// <summary>
    /// Length of one refill period in seconds, the same units GetCurrentTime returns.
    /// </summary>
    private const int TARGET_TIME = 900;    // target time is 900 seconds

    // GUI
    private float m_KeysTimer;              // countdown timer
    private float m_Rotation;               // gui keys rotation
    public static int KeysNum;              // Num of keys available to use
    /// <summary>
    /// Recomputed on every timer tick from the seconds left until the next refill.
    /// </summary>
    public static int KeyPrice;             // if user does not have keys a special price is calculated

    private GameObject m_KeysTimePrice;
    private GameObject m_KeysTimerHud;
    public  GameObject BuyKeyButton;
    public  GameObject VideoKey;

    private tk2dTextMesh m_KeysNumText;
    private tk2dTextMesh m_KeysNumTextX;
    private tk2dTextMesh m_KeysPriceText;
    private tk2dTextMesh m_KeysTimeText;

    private bool m_Showing;                 // show Keys timer and price GUI

    // Time
    private int m_TargetTime;               // next refill time
  
    // Animations
    private Quaternion m_KeyRotation;
    private ParticleSystem m_KeyParticles;
    private string m_TimeText;
    private int m_Count;
    /// <summary>
    /// Starts at -1 so the first index RunTimer computes always differs and its character is
    /// appended.
    /// </summary>
    private int m_PrevCount;
    private int m_TextLength;

    // Ads
    private int m_AdsWatched;
    private int m_SessionStart;
    private int m_SessionLength;
    /// <summary>
    /// Holds +1 or -1 and flips at ±15 degrees to make the key counter wobble.
    /// </summary>
    private int m_RotationDirection;        // direction for animating
    /// <summary>
    /// -1 means no price shown since the last reset, so the first tick after a reset never starts
    /// the text animation.
    /// </summary>
    private int m_PreviousPrice;
    private bool m_ShowAd;                  // show an ad

    public void Init()
    {
        // Pro users get no key handling at all, and the widgets stay unset.
        if(Account.Instance.ProUser) return;

        m_TimeText = string.Empty;
        m_SessionStart = PlayerPrefs.GetInt("TIME_PLAYED");
        m_TargetTime = Account.Instance.GetKeyTargetTime();
        KeysNum = Account.Instance.GetKeysNum();

        // Protection against hacking time
        if(m_TargetTime != 0 && m_TargetTime - GetCurrentTime() > TARGET_TIME) {
            // A stored target more than one period ahead is pulled back to exactly one period from
            // now. For example, with a target of 10000 and a current time of 8000 the gap is 2000
            // > 900, so the target becomes 8900. A stored 0 is left alone.
            m_TargetTime = GetCurrentTime() + TARGET_TIME;
            Account.Instance.SetKeyTargetTime(m_TargetTime);
        }

        // Get gui objects
        m_KeysTimePrice = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price");
        BuyKeyButton = GameObject.Find ("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price/BuyKey");
        m_KeysTimerHud = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Timer");
        if(m_KeysTimerHud != null) {
            m_KeysTimeText = m_KeysTimerHud.GetComponent<tk2dTextMesh>();
        }
        m_KeysPriceText = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price/BuyKey/Price").GetComponent<tk2dTextMesh>();
        m_KeysNumText = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/num").GetComponent<tk2dTextMesh>();               
        m_KeysNumTextX = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/numX").GetComponent<tk2dTextMesh>();                   
        VideoKey = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/KeyVideo");
        if(VideoKey != null) {
            VideoKey.SetActive(false);
        }

        m_KeyParticles = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/KeyParticles").GetComponent<ParticleSystem>();

        if(m_KeysNumText != null) m_KeysNumText.text = string.Empty + KeysNum;

        // This may raise KeysNum, so the panel checks below use the credited count.
        CheckKeyNum();

        if (m_KeysTimePrice != null) m_KeysTimePrice.SetActive(false);
        // The price panel shows only when no keys are left, and the video button shows only if an
        // ad is also ready.
        if(KeysNum == 0) {
            if(m_KeysTimePrice != null) m_KeysTimePrice.SetActive(true);
            if(VideoKey != null && AdsManager.Instance.VideoIsReady()) VideoKey.SetActive(true);
        }
      
        m_RotationDirection = 1;
        m_KeyRotation = Quaternion.identity;
        m_PreviousPrice = -1;
        m_PrevCount = -1;

        m_ShowAd = true;
        m_Showing = false;
    }

    public void CheckKeyNum()
    {
        // Acts only below the cap and only once the target time has passed.
        if(KeysNum < START_KEYS && GetCurrentTime() >= m_TargetTime) {
            // delta counts the whole extra periods past the target. With a target of 1000 and a
            // current time of 2900: delta = 1900/900 = 2 and nextTime = 900 - 100 = 800.
            int delta = (GetCurrentTime() - m_TargetTime) / TARGET_TIME;
            float nextTime = TARGET_TIME - (GetCurrentTime() - m_TargetTime) % TARGET_TIME;

            // If the panel is live and the target passed under 5 seconds ago, this is treated as a
            // normal tick: a single key with effects, then a full new period.
            if(m_Showing && delta == 0 && TARGET_TIME - nextTime < 5.0f) {
                AddKey();
                ResetTimer();
                if(KeysNum == START_KEYS) {
                    HideTimers();
                }
            } else {
                // Catch-up: one key for reaching the target plus one per extra period, capped. In
                // the example this is 3 keys, and the new target 3700 keeps the old schedule's
                // phase.
                KeysNum += 1;
                KeysNum += delta;
                KeysNum = Mathf.Min(START_KEYS, KeysNum);
                Account.Instance.SetKeysNum(KeysNum);
                m_KeysNumText.text = string.Empty + KeysNum;
                m_TargetTime = GetCurrentTime() + (int)nextTime;
                Account.Instance.SetKeyTargetTime(m_TargetTime);
                if(VideoKey != null) VideoKey.SetActive(false);
                m_KeysTimePrice.SetActive(false);
                
                if(KeysNum == START_KEYS) {
                    HideTimers();
                }
            }
        }
    }

    public void Show()
    {
        // Credits any keys that came due before deciding which widgets to show.
        CheckKeyNum();

        if(KeysNum == START_KEYS) {
            m_KeysNumText.text = string.Empty + KeysNum;
            VideoKey.SetActive(false);
            HideTimers();
        } else {      
            m_KeysTimerHud.SetActive(true);
            m_Showing = true;
            // A value of 1 makes the next Update treat it as a finished second and refresh at
            // once.
            m_KeysTimer = 1.0f;
            Debug.Log ("m_KeysTimer=1 ");
        }

        if(KeysNum == 0) {
            m_KeysTimePrice.SetActive(true);
            // m_ShowAd can be cleared by the ad limit in RemoveKey.
            if(AdsManager.Instance.VideoIsReady() && m_ShowAd) VideoKey.SetActive(true);     
        }
    }

    public void Hide()
    {
        m_Showing = false;
    }

    private void HideTimers()
    {
        m_KeysTimerHud.SetActive(false);
        m_KeysTimePrice.SetActive(false);
        m_Showing = false;
        // Zeroing the timer stops any partial typing animation.
        m_KeysTimer = 0;
    }

    public void RemoveKey()
    {
        if(KeysNum == START_KEYS) {
            // At the cap no countdown runs, so spending the first key starts a full period.
            ResetTimer(); // if player was with all keys, start timer again
        }

        KeysNum--;
   
        // Ad throttling, checked when keys run out, in TIME_PLAYED units. More than 2 ads in a
        // session under 3000 hides the video button. Past 3000 a new session begins with the
        // counters reset. Exactly 3000 changes nothing.
        if(KeysNum == 0) {
            m_SessionLength = PlayerPrefs.GetInt("TIME_PLAYED") - m_SessionStart;
            if(m_AdsWatched > 2 && m_SessionLength < 3000) {
                m_ShowAd = false;    
            } else if(m_SessionLength > 3000) {
                m_AdsWatched = 0;
                m_ShowAd = true;                
                m_SessionStart = PlayerPrefs.GetInt("TIME_PLAYED");
            }
        }

        m_KeysNumText.text = string.Empty + KeysNum;

        m_Showing = true;
        Account.Instance.SetKeysNum(KeysNum);
        m_KeysTimer = 1.0f;
    }

    private void ResetTimer()
    {        
        m_TargetTime = GetCurrentTime() + TARGET_TIME;
        Account.Instance.SetKeyTargetTime(m_TargetTime);
        m_KeysTimer = 1.0f;
        // Makes the next tick record a price without treating it as a change.
        m_PreviousPrice = -1;
    }

    public void RefillKeys()
    {  
        // Fills to the cap with effects and stops Update's countdown. The counter's tilt is set
        // back to no wobble.
        m_KeyParticles.Play();
        AudioManager.Instance.Play(AudioManager.GameAudio.ExtraOn, 1.5f);

        m_KeysTimePrice.SetActive(false);
        VideoKey.SetActive(false);

        KeysNum = START_KEYS;
        m_KeysNumText.text = string.Empty + KeysNum;
        Account.Instance.SetKeysNum(KeysNum);

        m_Showing = false;

        m_KeyRotation.eulerAngles = new Vector3(10, 0, 0);
        m_KeysNumTextX.transform.rotation = m_KeyRotation;
    }

    private void AddKey()
    {
        // A no-op at the cap, so a purchase or a tick never overshoots.
        if(KeysNum == START_KEYS) return;

        // Particles and sound play only while the panel is visible.
        if(m_Showing) {
            m_KeyParticles.Play();
            AudioManager.Instance.Play(AudioManager.GameAudio.ExtraOn, 1.5f);
        }
        
        m_KeysTimePrice.SetActive(false);
        VideoKey.SetActive(false);
         
        KeysNum += 1;
        m_KeysNumText.text = string.Empty + KeysNum;

        Account.Instance.SetKeysNum(KeysNum);

        if(KeysNum == START_KEYS) {
            m_Showing = false;            
        }
    }

    public void Update()
    {
        if(m_Showing && KeysNum < START_KEYS) {
            RunTimer();
            CheckMouse();
        }
    }

    private void RunTimer()
    {
        // m_KeysTimer climbs from 0 to 1 over one second of frame time, and reaching 1 is a tick.
        if(m_KeysTimer < 1.0f) {
            m_KeysTimer = Mathf.Min(1.0f, m_KeysTimer + Time.deltaTime);
            
            // When not wobbling and the text is "mm:ss" (5 chars), it is typed out over the
            // second: the index floor(t*4) runs 0 to 4.
            if(m_Rotation == 0 && m_TextLength > 4) {
                m_Count = (int)(m_KeysTimer * (m_TextLength - 1));
                if(m_Count != m_PrevCount) {
                    m_KeysTimeText.text = string.Empty + m_KeysTimeText.text + m_TimeText[m_Count];
                }
                m_PrevCount = m_Count;
            }
        }

        if(m_KeysTimer == 1.0f) {
            // While wobbling the time text is cleared, otherwise it is shown in full.
            if(m_Rotation != 0) {
                m_TimeText = string.Empty;
                m_TextLength = m_TimeText.Length;
                m_KeysTimeText.text = string.Empty;
            } else {
                m_KeysTimeText.text = m_TimeText;
            }      
                
            m_KeysTimer = 0f;
       
            // A passed target credits keys before the remaining wait is computed.
            if(GetCurrentTime() >= m_TargetTime) {
                CheckKeyNum();
            }

            if(GetCurrentTime() < m_TargetTime) { // time to get a new key
                int diff = m_TargetTime - GetCurrentTime();
                float  sec = Mathf.Floor(diff % 60);
                float min = Mathf.Floor(diff / 60 % 60);
                
                // One minute costs 10 and six seconds cost 1, plus 1. For example, 754 s left
                // gives min 12 and sec 34, so 120 + 5.67 + 1 = 126 after truncation.
                KeyPrice = (int)(Mathf.Floor(min) * 10.0f + sec / 6.0f + 1);

                m_KeysPriceText.text = string.Empty + KeyPrice;

                if(m_Rotation == 15f) m_RotationDirection = -1;
                if(m_Rotation == -15f) m_RotationDirection = 1;
                // Steps of 5 land exactly on ±15 and 0, so the equality checks above hold.
                m_Rotation += 5 * m_RotationDirection;

                // When the price drops, the wobble stops and the new time is typed in, but only if
                // keys remain.
                if(KeyPrice != m_PreviousPrice && m_PreviousPrice != -1) {
                    m_Rotation = 0;
                    
                    if(KeysNum > 0) {
                        string sectxt = sec.ToString("00");
                        string mintxt = min.ToString("00");
                        
                        m_TimeText = string.Empty + mintxt + ":" + sectxt; 
                        m_TextLength = m_TimeText.Length;                     
                        m_KeysTimeText.text = string.Empty;
                    }
                }

                m_KeyRotation.eulerAngles = new Vector3(10, 0, m_Rotation);
                m_KeysNumTextX.transform.rotation = m_KeyRotation;
             
                m_PreviousPrice = KeyPrice;
            }
        }
    }

    public int GetCurrentTime()
    {
        // Whole seconds since a fixed reference date on the local clock, so changing the device
        // clock shifts every comparison here.
        System.DateTime refDate = new System.DateTime(2017, 1, 1);
        System.DateTime curDate = System.DateTime.Now;
        long elapsedTicks = curDate.Ticks - refDate.Ticks;          
        System.TimeSpan elapsedSpan = new System.TimeSpan(elapsedTicks);
        return (int)elapsedSpan.TotalSeconds;
    }

    private void CheckMouse()
    {
        // Releasing the left button raycasts up to 100 units and acts by the collider's name.
        if ( Input.GetMouseButtonUp(0)) { 
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast (ray, out hit, 100)) {
                if(hit.collider.name ==  "BuyKey") {
                    if(Account.Instance.Money < KeyPrice) { // not enough money to buy key                        
                        AudioManager.Instance.PlayClick();
                        // The timer restarts at 0, so the next tick a second later rewrites the
                        // price over this message.
                        m_KeysTimer = 0;
                        m_KeysPriceText.text = "not\nenough";
                        return ;
                    }

                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.BuyKey);

                    AudioManager.Instance.Play(AudioManager.GameAudio.CoinsStop, 1.0f);

                    Account.Instance.AddMoney(-KeyPrice);
                    Account.Instance.Save();

                    // The timer is reset before AddKey so the bought key also restarts a full
                    // period.
                    ResetTimer();
                    AddKey();
                }
                
                if(hit.collider.name == "KeyVideo") { // show short video to refill keys
                    LerpButtonManager.Instance.Set(LerpButtonManager.Button.VideoKey);

                    AdsManager.Instance.ShowRewardedAd(AdsManager.AdType.Key);
                    // Counts toward the per-session ad limit applied in RemoveKey.
                    m_AdsWatched++;
                }
            }
        }
    }
}
