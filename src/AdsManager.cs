using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager
{
    private static AdsManager s_Instance;

    public static AdsManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new AdsManager();
            }
            return s_Instance;
        }
    }

    public enum AdType
    {
        Ingame,
        Key,
        MiniGame
    }

    private const string REWARDED_VIDEO = "rewardedVideo";
    private const string VIDEO = "video";
    private const int TARGET_TIME = 1800;   // the gift box comes back 1800 seconds after its ad

    private GameObject m_Box;               // the shop's gift box
    private AdType m_CurrentAd;

    /// <summary>
    /// Like the HUD's aid kit: pro players get the plain gift box and everyone else the video box.
    /// </summary>
    public void Init()
    {
        if (Account.Instance.ProUser)
        {
            m_Box = Object.Instantiate(Resources.Load("Prefabs/GiftBoxPro")) as GameObject;
        }
        else
        {
            m_Box = Object.Instantiate(Resources.Load("Prefabs/GiftBoxVid")) as GameObject;
        }
        m_Box.SetActive(false);
    }

    /// <summary>
    /// Called by ShopManager while the shop is open: a tap on the gift box opens the mini game,
    /// after its ad.
    /// </summary>
    public void Update()
    {
        if (Input.GetMouseButtonDown(0) && m_Box.activeSelf)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f) && hit.collider.gameObject == m_Box)
            {
                AudioManager.Instance.PlayClick();
                ShowRewardedAd(AdType.MiniGame);
            }
        }
    }

    public bool VideoIsReady()
    {
        return Advertisement.IsReady(REWARDED_VIDEO);
    }

    /// <summary>
    /// The box shows only while the mini game is available and, for a player who needs an ad, the
    /// video is ready.
    /// </summary>
    public void ActivateBox(bool activate)
    {
        m_Box.SetActive(activate && MiniGameAvailable() && (Account.Instance.ProUser || VideoIsReady()));
    }

    /// <summary>
    /// Available once the ad timer has run out. Same clock as KeyManager's refill times.
    /// </summary>
    public bool MiniGameAvailable()
    {
        return KeyManager.Instance.GetCurrentTime() >= Account.Instance.GetAdTargetTime();
    }

    /// <summary>
    /// A pro player sees no ads and gets the reward straight away. Everyone else gets it when the
    /// video has finished.
    /// </summary>
    public void ShowRewardedAd(AdType type)
    {
        m_CurrentAd = type;
        if (Account.Instance.ProUser)
        {
            GiveReward();
            return;
        }
        Advertisement.Show(REWARDED_VIDEO, new ShowOptions { resultCallback = HandleRewardedAd });
    }

    private void HandleRewardedAd(ShowResult result)
    {
        if (result != ShowResult.Finished)
        {
            return;
        }
        switch (m_CurrentAd)
        {
            case AdType.Ingame:
                Account.Instance.SendRunningEvent(Account.Instance.InGameAd);
                break;
            case AdType.Key:
                Account.Instance.SendRunningEvent(Account.Instance.KeyAd);
                break;
            case AdType.MiniGame:
                Account.Instance.SendRunningEvent(Account.Instance.MiniGameAd);
                // The screen is black when the video closes, so the mini game skips its fade out.
                CameraManager.Instance.SetBlackScreen();
                break;
        }
        GiveReward();
    }

    private void GiveReward()
    {
        switch (m_CurrentAd)
        {
            case AdType.Ingame:
                HUDManager.Instance.GiveReward();
                break;
            case AdType.Key:
                KeyManager.Instance.RefillKeys();
                break;
            case AdType.MiniGame:
                Account.Instance.SetAdTargetTime(KeyManager.Instance.GetCurrentTime() + TARGET_TIME);
                ActivateBox(false);
                MenuManager.Instance.OpenMiniGame();
                break;
        }
    }

    /// <summary>
    /// The tip video: once per world, never for a pro player. It gives nothing but a thank-you.
    /// </summary>
    public void ShowTrollAd()
    {
        if (Account.Instance.ProUser || Account.Instance.TipAdShown() || !Advertisement.IsReady(VIDEO))
        {
            return;
        }
        Account.Instance.AddTipAdShown();
        Advertisement.Show(VIDEO, new ShowOptions { resultCallback = HandleTrollAd });
    }

    private void HandleTrollAd(ShowResult result)
    {
        if (result != ShowResult.Finished)
        {
            return;
        }
        Account.Instance.SendRunningEvent(Account.Instance.TrollAd);
        TutorialManager.Instance.SetupPopUp(TutorialManager.Type.ThankForWatching, string.Empty);
        // The video icon goes; the bulb stays while the tips show.
        if (HUDManager.Instance.TipBulbShowing)
        {
            HUDManager.Instance.ShowTipIcons(true, false);
        }
    }

    /// <summary>
    /// Account.UnlockPro: the video box becomes the plain one, as the HUD's aid kit does.
    /// </summary>
    public void ReplaceWithPro()
    {
        bool showing = m_Box.activeSelf;
        Object.Destroy(m_Box);
        m_Box = Object.Instantiate(Resources.Load("Prefabs/GiftBoxPro")) as GameObject;
        m_Box.SetActive(showing);
    }
}
