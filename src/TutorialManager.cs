/*
 * Drives a single reusable pop-up panel through timed show, text-swap and hide animations, each
 * advanced one frame at a time by an external caller. Instance lazily creates one shared manager,
 * and Init must run first to instantiate the prefab and fill the multi-page text arrays.
 * SetupPopUp picks the start and target positions and the first text for a Type, then sets
 * ShowPopUp. Update runs the current state's step each frame and, once the panel is fully shown,
 * polls for a click. A click either pages through the FinishedLevels, Stars or Thunders texts via
 * SwitchText or starts HidePopUp, which ends in Idle.
 */
using UnityEngine;

public class TutorialManager
{
    /// <summary>
    /// Selects which animation Update advances each frame. Idle does nothing, and every animation
    /// ends by setting Idle.
    /// </summary>
    public enum State
    {
        Idle,
        ShowPopUp,
        HidePopUp,
        SwitchText
    }

    public enum Type
    {
        WorldDiscovered,
        Paused,
        FinishedLevels,
        ReachBest,
        Generic,
        ThankYou,
        AllSpots,
        Stars,
        Thunders,
        BoughtPro,
        BoughtCoins,
        WouldYouWatch,
        ThankForWatching
    }

    private static TutorialManager s_Instance;

    private GameObject m_PopUp;
    private tk2dTextMesh m_PopUpText;
    /// <summary>
    /// Animation progress shared by all three animations. From 0 to 1 is the first phase and from
    /// just above 1 to 2 is the second; callers reset it to 0 before changing state.
    /// </summary>
    private float m_LerpTimer;
    public State CurrentState;
    private Vector3 m_PopUpStartPos;
    private Vector3 m_PopUpTargetPos;
    private Vector3 m_StartScale;
    private Vector3 m_TargetScale;
    private string[] m_CongratulationsText;
    private string[] m_StarsText;
    private string[] m_ThunderText;
    private float m_LerpSpeed;
    private Type m_CurrentType;
    /// <summary>
    /// Index of the page currently shown for multi-page types. CheckInput increments it on each
    /// click, and HidePopUp resets it to 0 once the panel is hidden.
    /// </summary>
    private int m_TutorialIterator;
    /// <summary>
    /// True only between the end of ShowPopUp and the start of HidePopUp. It gates CheckInput, so
    /// clicks made during the show animation are ignored.
    /// </summary>
    public bool Showing;

    /// <summary>
    /// Created on first access. Because this is a plain class rather than a scene component, the
    /// owner has to call Init and Update itself.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new TutorialManager();
            }
            return s_Instance;
        }
    }

    public void Init()
    {
        // Loads the prefab from Resources and keeps it hidden until a pop-up is set up. The other
        // methods rely on this having run, since m_PopUp and m_PopUpText are null before it.
        m_PopUp = (GameObject)Object.Instantiate(Resources.Load("Prefabs/PopUp"));
        m_PopUpText = m_PopUp.GetComponentInChildren<tk2dTextMesh>();
        m_PopUp.SetActive(false);

        m_PopUpStartPos = new Vector3(20f, 1f, -8f);
        m_PopUpTargetPos = new Vector3(0f, 1f, -8f);
        m_StartScale = Vector3.zero;
        // Full size reached at the end of ShowPopUp, and the size that HidePopUp and SwitchText
        // shrink from.
        m_TargetScale = new Vector3(6f, 5f, 1f);
        m_LerpSpeed = 1f;

        // Page lists for the multi-page types, and their lengths set how many clicks CheckInput
        // needs before hiding. For example, with 4 pages, FinishedLevels hides on the fourth
        // click.
        m_CongratulationsText = new string[4];
        m_CongratulationsText[0] = "\n\nEASY TIGER!!\n";
        m_CongratulationsText[1] = "\nYou Discovered\n\nAll The Levels!";
        m_CongratulationsText[2] = "\nNext Checkpoint\n\nAt 150...";
        m_CongratulationsText[3] = "\n\nGOOD LUCK!";

        m_StarsText = new string[2];
        m_StarsText[0] = "\nAll Stars\n\nCollected!";
        m_StarsText[1] = "\n\nWell Done!";

        m_ThunderText = new string[2];
        m_ThunderText[0] = "\nAll Thunders\n\nCollected!";
        m_ThunderText[1] = "\n\nWell Done!";
    }

    /// <summary>
    /// Input is checked before the state step, so a click seen this frame already runs one frame of
    /// the animation it starts.
    /// </summary>
    public void Update()
    {
        if (Showing)
        {
            CheckInput();
        }

        switch (CurrentState)
        {
            case State.Idle:
                break;
            case State.ShowPopUp:
                ShowPopUp();
                break;
            case State.HidePopUp:
                HidePopUp();
                break;
            case State.SwitchText:
                SwitchText();
                break;
        }
    }

    public void SetupPopUp(Type type, string text)
    {
        m_CurrentType = type;
        // Resetting to 0 makes ShowPopUp activate the panel and place it at the start position on
        // its first frame.
        m_LerpTimer = 0f;
        // Vertical offset added to every target position, taken from the main menu button's
        // position.
        float offsetY = GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.MenuMain).y;

        switch (type)
        {
            case Type.WorldDiscovered:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nNEW WORLD\n\nDISCOVERED!";
                m_PopUpText.Commit();
                // World index 19 gets different wording: the first text is committed and then
                // replaced.
                if (TigerManager.Instance.CurrentWorld == 19)
                {
                    m_PopUpText.text = "\nFINAL WORLD\n\nDISCOVERED!!";
                    m_PopUpText.Commit();
                }
                break;
            case Type.Paused:
                m_PopUpStartPos = new Vector3(30f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "PAUSED\n\nEnter Fullscreen\nTo Resume";
                m_PopUpText.Commit();
                break;
            case Type.FinishedLevels:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = m_CongratulationsText[0];
                m_PopUpText.Commit();
                break;
            case Type.ReachBest:
                // These types start at x -10 and settle at x -21 instead of the centred x 0 used
                // by the others.
                m_PopUpStartPos = new Vector3(-10f, 0f, 0f);
                m_PopUpTargetPos = new Vector3(-21f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nDiscover in main mode!";
                m_PopUpText.Commit();
                break;
            case Type.Generic:
                m_PopUpStartPos = new Vector3(-10f, 0f, 0f);
                m_PopUpTargetPos = new Vector3(-21f, 1f + offsetY, -8f);
                // Generic and BoughtCoins are the only types that display the caller's text
                // argument; every other type ignores it.
                m_PopUpText.text = text;
                m_PopUpText.Commit();
                break;
            case Type.ThankYou:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nThank You\n\nFor Rating!";
                m_PopUpText.Commit();
                break;
            case Type.AllSpots:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nAll Spots\nDiscovered!\n\nWell Done!";
                m_PopUpText.Commit();
                break;
            case Type.Stars:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = m_StarsText[0];
                m_PopUpText.Commit();
                break;
            case Type.Thunders:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = m_ThunderText[0];
                m_PopUpText.Commit();
                break;
            case Type.BoughtPro:
                m_PopUpStartPos = new Vector3(-10f, 0f, 0f);
                m_PopUpTargetPos = new Vector3(-21f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nThank You\n\nFor Being A Pro!";
                m_PopUpText.Commit();
                break;
            case Type.BoughtCoins:
                m_PopUpStartPos = new Vector3(-10f, 0f, 0f);
                m_PopUpTargetPos = new Vector3(-21f, 1f + offsetY, -8f);
                m_PopUpText.text = text;
                m_PopUpText.Commit();
                break;
            case Type.WouldYouWatch:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nWould you\nlike to\nwatch an ad?";
                m_PopUpText.Commit();
                break;
            case Type.ThankForWatching:
                m_PopUpStartPos = new Vector3(20f, 1f, -8f);
                m_PopUpTargetPos = new Vector3(0f, 1f + offsetY, -8f);
                m_PopUpText.text = "\nThanks for\nwatching an ad!\n\n^_^";
                m_PopUpText.Commit();
                break;
        }

        CurrentState = State.ShowPopUp;
    }

    /// <summary>
    /// With m_LerpSpeed at 1, phase one moves the panel from start to target and grows it over 0.5
    /// s, at a rate of 2 per second. Phase two scales it to m_TargetScale in about 0.22 s, at a
    /// rate of 4.5. Mathf.Min clamps to exactly 1 and 2, which is what makes the equality checks
    /// hold.
    /// </summary>
    private void ShowPopUp()
    {
        // Timer 0 marks the first frame, so the panel is activated and snapped to its start
        // position.
        if (m_LerpTimer == 0f)
        {
            m_PopUp.SetActive(true);
            m_PopUp.transform.position = m_PopUpStartPos;
        }

        if (m_LerpTimer < 1f)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_LerpSpeed * 2f);
            m_PopUp.transform.position = Vector3.Lerp(m_PopUpStartPos, m_PopUpTargetPos, m_LerpTimer);
            m_PopUp.transform.localScale = Vector3.Lerp(m_StartScale, new Vector3(1.5f, 4f, 0f), m_LerpTimer);
        }

        if (m_LerpTimer == 1f)
        {
            // Nudging the timer past 1 hands over to phase two within the same frame.
            m_LerpTimer = 1.01f;
        }

        if (m_LerpTimer > 1f)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_LerpSpeed * 4.5f);
            m_PopUp.transform.localScale = Vector3.Lerp(new Vector3(1.5f, 4f, 1f), m_TargetScale, m_LerpTimer - 1f);
        }

        // The panel becomes clickable only here.
        if (m_LerpTimer == 2f)
        {
            Showing = true;
            CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Reverses the show animation. The panel moves back to its start position over 0.5 s, while
    /// the scale, driven at double speed, reaches m_StartScale after 0.25 s and holds there.
    /// </summary>
    private void HidePopUp()
    {
        if (m_LerpTimer == 0f)
        {
            Showing = false;
        }

        if (m_LerpTimer < 1f)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_LerpSpeed * 2f);
            m_PopUp.transform.position = Vector3.Lerp(m_PopUpTargetPos, m_PopUpStartPos, m_LerpTimer);
            m_PopUp.transform.localScale = Vector3.Lerp(m_TargetScale, m_StartScale, m_LerpTimer * 2f);
        }

        // Once the panel is hidden, the page index resets so the next multi-page pop-up starts on
        // its first page.
        if (m_LerpTimer == 1f)
        {
            m_TutorialIterator = 0;
            m_PopUp.transform.localScale = m_StartScale;
            m_PopUp.SetActive(false);
            CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Shrinks the panel, swaps the text at the midpoint, then grows it back. Example at speed 1:
    /// the scale reaches m_StartScale at timer 0.5 (0.25 s), the text changes at timer 1 (0.5 s),
    /// full size returns at timer 1.5 after another 0.33 s, and the state ends at timer 2.
    /// </summary>
    private void SwitchText()
    {
        if (m_LerpTimer < 1f)
        {
            m_LerpTimer = Mathf.Min(1f, m_LerpTimer + Time.deltaTime * m_LerpSpeed * 2f);
            m_PopUp.transform.localScale = Vector3.Lerp(m_TargetScale, m_StartScale, m_LerpTimer * 2f);
        }

        if (m_LerpTimer == 1f)
        {
            m_LerpTimer = 1.01f;
            // Picks the page matching the iterator that CheckInput has already advanced.
            if (m_CurrentType == Type.FinishedLevels)
            {
                m_PopUpText.text = m_CongratulationsText[m_TutorialIterator];
            }
            if (m_CurrentType == Type.Stars)
            {
                m_PopUpText.text = m_StarsText[m_TutorialIterator];
            }
            if (m_CurrentType == Type.Thunders)
            {
                m_PopUpText.text = m_ThunderText[m_TutorialIterator];
            }
        }

        if (m_LerpTimer > 1f)
        {
            m_LerpTimer = Mathf.Min(2f, m_LerpTimer + Time.deltaTime * m_LerpSpeed * 1.5f);
            m_PopUp.transform.localScale = Vector3.Lerp(m_StartScale, m_TargetScale, (m_LerpTimer - 1f) * 2f);
        }

        if (m_LerpTimer == 2f)
        {
            // Showing stays true, so the next click keeps paging.
            m_LerpTimer = 0f;
            CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Reacts only to a left-button press, and only in the frame the press occurs.
    /// </summary>
    private void CheckInput()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        // For the ad prompt, a click whose ray hits a collider within 100 units with PopUp in its
        // name hides the panel and requests the ad. A click anywhere else falls through to the
        // switch below and hides the panel without the ad.
        if (Showing && m_CurrentType == Type.WouldYouWatch)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f) && hit.collider.name.Contains("PopUp"))
            {
                m_LerpTimer = 0f;
                CurrentState = State.HidePopUp;
                AdsManager.Instance.ShowTrollAd();
                return;
            }
        }

        if (Showing)
        {
            switch (m_CurrentType)
            {
                case Type.WorldDiscovered:
                case Type.ReachBest:
                case Type.Generic:
                case Type.ThankYou:
                case Type.AllSpots:
                case Type.BoughtPro:
                case Type.BoughtCoins:
                case Type.WouldYouWatch:
                case Type.ThankForWatching:
                    m_LerpTimer = 0f;
                    CurrentState = State.HidePopUp;
                    break;
                // For multi-page types, each click advances the page. Reaching the array length
                // hides the panel; otherwise SwitchText shows the new page. For example,
                // FinishedLevels opens on page 0 from SetupPopUp, clicks 1 to 3 show pages 1 to 3,
                // and click 4 hides it.
                case Type.FinishedLevels:
                    m_TutorialIterator++;
                    if (m_TutorialIterator == m_CongratulationsText.Length)
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.HidePopUp;
                        // Closing the final FinishedLevels page also sets 3 extra lives and 1
                        // extra bomb on HUDManager, then calls AddLives.
                        HUDManager.Instance.ExtraLives = 3;
                        HUDManager.Instance.ExtraBombs = 1;
                        HUDManager.Instance.AddLives();
                    }
                    else
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.SwitchText;
                    }
                    break;
                case Type.Stars:
                    m_TutorialIterator++;
                    if (m_TutorialIterator == m_StarsText.Length)
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.HidePopUp;
                    }
                    else
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.SwitchText;
                    }
                    break;
                case Type.Thunders:
                    m_TutorialIterator++;
                    if (m_TutorialIterator == m_ThunderText.Length)
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.HidePopUp;
                    }
                    else
                    {
                        m_LerpTimer = 0f;
                        CurrentState = State.SwitchText;
                    }
                    break;
            }
        }
    }
}
