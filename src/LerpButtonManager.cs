using UnityEngine;

/// <summary>
/// Gives a tapped button its press animation: the button dips to PRESS_SCALE of its size and
/// grows back, ending at exactly the size it had. One button animates at a time; Update must run
/// every frame.
/// </summary>
public class LerpButtonManager
{
    private static LerpButtonManager s_Instance;
    public static LerpButtonManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new LerpButtonManager();
            }
            return s_Instance;
        }
    }

    public enum Button
    {
        BuyKey,
        VideoKey,
        PermaLife,
        PermaBomb,
        PermaLuck,
        ExtraLife,
        ExtraBomb,
        Leaderboard,
        ProButton,
        RestoreButton,
        PlayIcon,
        GoogleLb,
        GoogleAchiev,
        TipBulb
    }

    // The object that each button's caller taps, in the order of Button: the paths its Init
    // finds, or the name its raycast checks where no Init finds it.
    private readonly string[] m_Paths = new string[] {
        "/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price/BuyKey",
        "/CONSTANTS/MENU/MAIN/UNLOCK/KeyVideo",
        "/CONSTANTS/SUBMENU/STORE/BuyLife",
        "/CONSTANTS/SUBMENU/STORE/BuyBomb",
        "/CONSTANTS/SUBMENU/STORE/BuyLuck",
        "/CONSTANTS/SUBMENU/STORE/CONSUMABLES/LivesPack",
        "/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack",
        "/CONSTANTS/MENU/MAIN_HEADLINE/LeaderboardIcon",
        "GET_PRO",
        "RESTORE_PURCHASE",
        "PlayIcon",
        "GoogleLb",
        "GoogleAchiev",
        "/CONSTANTS/HUD/MAIN_HUD/Tip/TipBulb"
    };

    private const float PRESS_SCALE = 0.8f;
    private const float PRESS_SPEED = 8f;     // each half of the pulse takes 1/8 s

    private GameObject m_Button;
    private Vector3 m_StartScale;
    private float m_Timer;

    /// <summary>
    /// The button is looked up when tapped, since most of them sit on screens that are inactive
    /// until shown. A pulse still running ends at once at its own size.
    /// </summary>
    public void Set(Button button)
    {
        if (m_Button != null)
        {
            m_Button.transform.localScale = m_StartScale;
        }
        m_Button = GameObject.Find(m_Paths[(int)button]);
        m_StartScale = m_Button.transform.localScale;
        m_Timer = 0f;
    }

    public void Update()
    {
        if (m_Button == null)
        {
            return;
        }
        if (m_Timer < 1f)
        {
            m_Timer = Mathf.Min(1f, m_Timer + Time.deltaTime * PRESS_SPEED);
            m_Button.transform.localScale = Vector3.Lerp(m_StartScale, m_StartScale * PRESS_SCALE, m_Timer);
        }
        else if (m_Timer < 2f)
        {
            m_Timer = Mathf.Min(2f, m_Timer + Time.deltaTime * PRESS_SPEED);
            m_Button.transform.localScale = Vector3.Lerp(m_StartScale * PRESS_SCALE, m_StartScale, m_Timer - 1f);
        }
        // Exact comparison works because Mathf.Min clamps the timer to exactly 2.
        if (m_Timer == 2f)
        {
            m_Button.transform.localScale = m_StartScale;
            m_Button = null;
        }
    }
}
