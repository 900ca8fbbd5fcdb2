/*
 * Drives the scene: Start fixes the initial game state, frame rate and sleep setting and then
 * initializes the managers in a set order. Each frame, Update steps the camera and transitions and
 * then only the managers that belong to the current GameState. The static state and flags here are
 * shared with those managers, which read and set them.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Selects which managers Update runs; GlobalPause runs none beyond the camera and transitions.
    /// </summary>
    public enum GameState
    {
        Menu,
        Checkpoints,
        MainGame,
        GlobalPause,
        Balls,
        MiniGame
    }

    /// <summary>
    /// Being static, a value set before Start survives into it; Start keeps GlobalPause so that a
    /// too-narrow screen stays paused.
    /// </summary>
    public static GameState CurrentGameState;
    /// <summary>
    /// CameraManager reads MenuDone, HudDone, TigerDone and LevelsLoaded to decide which layouts to
    /// refit and which setups to run.
    /// </summary>
    public static bool HudDone;
    public static bool ShopDone;
    public static bool MenuDone;
    public static bool CameraDone;
    public static bool StageDone;
    public static bool TigerDone;
    public static bool LevelsLoaded;
    public static bool BallsDone;

    public static ButtonPositions ButtonPosition;
    public static bool LevelEditor;

    private void Start()
    {
        if (CurrentGameState != GameState.GlobalPause)
        {
            CurrentGameState = GameState.Menu;
        }
        // The level editor starts straight in play with the level marked as landed, and its ball
        // is reloaded after all setup.
        if (LevelEditor)
        {
            CurrentGameState = GameState.MainGame;
            TransitionManager.Instance.LevelLanded = true;
        }
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Must exist before CameraManager.Init, whose ratio fit reads a button position from it.
        ButtonPosition = new ButtonPositions();

        AudioManager.Instance.Init();
        Account.Instance.Init();
        TransitionManager.Instance.Init();
        StageManager.Instance.Init();
        TigerManager.Instance.Init();
        AdsManager.Instance.Init();
        KeyManager.Instance.Init();
        MenuManager.Instance.Init();
        TutorialManager.Instance.Init();
        ShopManager.Instance.Init();
        // Runs after MenuManager.Init, and its fit refits the menu layout only when MenuDone is
        // set.
        CameraManager.Instance.Init();
        BallManager.Instance.Init();
        MinigameManager.Instance.Init();
        GooglePlayManager.Instance.Init();

        if (LevelEditor)
        {
            TigerManager.Instance.ReloadBall();
        }
    }

    /// <summary>
    /// Camera and transitions update in every state, which lets CameraManager move out of
    /// GlobalPause when the screen widens.
    /// </summary>
    private void Update()
    {
        CameraManager.Instance.Update();
        TransitionManager.Instance.Update();
        switch (CurrentGameState)
        {
            case GameState.MainGame:
                CheckInput();
                AudioManager.Instance.Update();
                TutorialManager.Instance.Update();
                HUDManager.Instance.Update();
                LerpButtonManager.Instance.Update();
                break;
            case GameState.Menu:
                TutorialManager.Instance.Update();
                MenuManager.Instance.Update();
                LerpButtonManager.Instance.Update();
                ShopManager.Instance.Update();
                KeyManager.Instance.Update();
                break;
            case GameState.Checkpoints:
                StageManager.Instance.Update();
                MenuManager.Instance.Update();
                break;
            case GameState.GlobalPause:
                break;
            case GameState.Balls:
                BallManager.Instance.Update();
                MenuManager.Instance.Update();
                ShopManager.Instance.Update();
                break;
            case GameState.MiniGame:
                TutorialManager.Instance.Update();
                MinigameManager.Instance.Update();
                MenuManager.Instance.Update();
                if (MinigameManager.UpdateShop)
                {
                    ShopManager.Instance.Update();
                }
                break;
        }
    }

    private void CheckInput()
    {
        // Escape is ignored while a transition is running; otherwise play is paused and the camera
        // fades to the menu.
        if (Input.GetKeyDown(KeyCode.Escape) && !TransitionManager.Instance.Running())
        {
            AudioManager.Instance.PlayClick();
            TigerManager.Instance.PauseGame();
            CameraManager.Instance.SetState(CameraManager.State.GoToMenu);
        }
    }

}
