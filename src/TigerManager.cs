/*
 * Holds the state of one run of a shot-based ball game in a single lazily created instance: the
 * mode, stage, world and level, lives, bombs, the ball object and pause data. Init must run first,
 * because it creates the level pool and reads the stored scores and bonus. StartAgain then sets up
 * a run for the current mode, taking stage start values, shop purchases and bonuses into the HUD.
 * During play, SetNextLevel picks the next world and level from the score or from a shuffled pool,
 * Retry handles a miss in each mode, and PauseGame and ResumeGame freeze and restore the ball's
 * rigidbody. Ball objects are loaded from Resources by BallName and are replaced or reset through
 * ReloadBall.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;


/// <summary>
/// Plain class, not a Unity component; in this class Ball is created only by ReloadBall and
/// DestroyBall.
/// </summary>
public class TigerManager
{
    /// <summary>
    /// Backing field for Instance; it stays null until the first access.
    /// </summary>
    static TigerManager s_Instance = null;

    public GameObject Ball;

    /// <summary>
    /// Level inside the current world, kept in 0..4 by the % 5 in SetNextLevel and SetRandomLevels
    /// and by the wrap in SwitchLevel.
    /// </summary>
    public int CurrentLevel = 0;
    public int CurrentWorld = 0;
    public bool GameOver = false;

    public int Lives = 0;
    public int Bombs = 0;
    public int CoinsTotal = 0;

    /// <summary>
    /// Pending bonus read from Account in Init; StartAgain gives it to the HUD once and clears it
    /// in Account with SetBonus(0, 0).
    /// </summary>
    public int BonusLives = 0;
    public int BonusBombs = 0;

    public GameMode CurrentMode = GameMode.HighScore;
    public enum GameMode
    {
        HighScore = 0,
        FreeThrows,
        InGameChallenge,
        Survival
    };

    /// <summary>
    /// World ids compared against CurrentWorld in SetNextLevel; the values are ids, not positions.
    /// </summary>
    public enum World
    {
        Spider = 8,
        Arkanoid = 11,
        Eyeogilvy = 12,
        Nursery = 17
    };

    public RandomChallenge CurrentChallenge;
    public LevelSettings LevelSettings;
    /// <summary>
    /// Bonus for the in-game challenge, filled by GenerateRandomChallenge; Action holds one entry
    /// per bonus shot.
    /// </summary>
    public struct RandomChallenge
    {
        public int BonusShots;
        public int TargetScore;
        public BonusAction[] Action;
    };

    public enum BonusAction
    {
        Life = 0,
        Bomb
    };


    /// <summary>
    /// Rigidbody motion saved by PauseGame and applied again by ResumeGame; StartAgain zeroes both.
    /// </summary>
    Vector3 m_SavedVelocity = Vector3.zero;
    Vector3 m_SavedAngularVelocity = Vector3.zero;

    /// <summary>
    /// Set once the coin flip has been offered in a HighScore run; after that, Retry with no lives
    /// and no prompt left ends the game. StartAgain clears it.
    /// </summary>
    bool m_CoinFlipGiven = false;
    /// <summary>
    /// Each of these three flags lets Retry show its prompt only once per run; StartAgain clears
    /// all three.
    /// </summary>
    public bool AvailableBombShown = false;
    public bool AvailableGiftShown = false;
    public bool AvailableShopShown = false;
    public string BallName;
    public string PreviousName;
    public int Combo = 0;

    public bool Paused = false;

    public int PreviousHighscore = 0;
    public int PrevSurvivalScore = 0;

    public bool NewWorld = true;
    public bool NewStage = true;

    public int CurrentStage = 0;
    /// <summary>
    /// Stage and world before the last change, compared against the current values to set NewStage
    /// and NewWorld.
    /// </summary>
    int m_PreviousStage = 0;
    int m_PreviousWorld = 0;

   /// <summary>
   /// Time scale in effect when PauseGame ran. ResumeGame restores it, so PauseGame must be called
   /// first, because the field starts at 0.
   /// </summary>
   float m_CurrentTimeScale;
    //Shuffling of levels
    List<int> m_ListOfLevels;


    public bool SwitchedBall = false;

    GameObject m_Cursor = null;
    public int ShotsMissed = 0;
    public int ShotsThrown = 0;
    public int SurvivalShots = 0;

    public bool SwitchedLevel = false;

    public bool SelectedRandom = false;

    public int FreeRetries = 0;
    //==============================================================================
    // Summary :
    //        Gets the instance of TigerManager.
    //==============================================================================
    public static TigerManager Instance
    {
        // Creates the instance on the first access; every later caller gets that same object.
        get
        {
            if (s_Instance == null)
                s_Instance = new TigerManager();
            return s_Instance;
        }

    }

    //==============================================================================
    // Summary :
    //        Initiates all the data
    //==============================================================================
    public void Init()
    {
        PreviousHighscore = Account.Instance.Highscore;
        PrevSurvivalScore = Account.Instance.SurvivalScore;

        BallName = "Tiger";
        LevelSettings = new LevelSettings();
        // StartAgain and SetNextLevel call Clear on this list, so Init must run before them.
        m_ListOfLevels = new List<int>();
        GameManager.TigerDone = true;
        // GetBonus packs lives in x and bombs in y; the float parts are truncated to int.
        Vector2 bonus = Account.Instance.GetBonus();
        BonusLives = (int)(bonus.x);
        BonusBombs = (int)(bonus.y);

        
    }

    //==============================================================================
    // Summary :
    //        Retrying the current level
    //==============================================================================

    public void Retry()
    {
        Time.timeScale = 1.0f;

        switch (CurrentMode)
        {
            case GameMode.HighScore:
                ShotsMissed++;
                // A miss while the score is still at the stage's start score reloads the level
                // without costing a life.
                if (HUDManager.Instance.CurrentScore == StageManager.Instance.Stage[CurrentStage].StartScore)
                {
                    Combo = 0;
                    TransitionManager.Instance.Reload();
                }
                else
                {
                    // Otherwise a life is used if any remain; Lives is not changed here, and the
                    // removal is left to the HUD's RemoveLife state.
                    if (Lives > 0)
                    {
                        Combo = 0;
                        TransitionManager.Instance.Reload();
                        HUDManager.Instance.SetState(HUDManager.State.RemoveLife);
                    }
                    else
                    {
                        // With no lives left, each miss offers the next unused way out in a fixed
                        // order: a bomb if any remain, then the shop if something can be bought,
                        // then the gift if the bonus is showing, then a single coin flip. Only a
                        // miss after the coin flip ends the game.
                        if (Lives == 0)
                        {
                            if (!AvailableBombShown && Bombs > 0)
                            {
                                AudioManager.Instance.Play(AudioManager.GameAudio.BombLeft, 1.0f);
                                HUDManager.Instance.ScaleBomb();
                                AvailableBombShown = true;
                            }
                            else
                            {

                                if (!AvailableShopShown && ShopManager.Instance.CanBuy())
                                {
                                    AudioManager.Instance.Play(AudioManager.GameAudio.BombLeft, 1.0f);
                                    HUDManager.Instance.ScaleShop();
                                    AvailableShopShown = true;
                                }
                                else
                                {


                                    if (!AvailableGiftShown && HUDManager.Instance.BonusShowing)
                                    {
                                        Debug.Log("scale gift");
                                        AudioManager.Instance.Play(AudioManager.GameAudio.BombLeft, 1.0f);
                                        HUDManager.Instance.ScaleGift();
                                        AvailableGiftShown = true;

                                    }
                                    else
                                    {
                                        if (m_CoinFlipGiven)
                                        {
                                            TransitionManager.Instance.CurrentState = TransitionManager.State.GameOver;
                                        }
                                        else
                                        {
                                            Combo = 0;
                                            m_CoinFlipGiven = true;
                                            HUDManager.Instance.SetState(HUDManager.State.ShowCoin);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            // Free throws have no lives: the score is cleared and the level reloads.
            case GameMode.FreeThrows:
                HUDManager.Instance.CurrentScore = 0;
                TransitionManager.Instance.Reload();
                HUDManager.Instance.Reset();
               
                break;

            // A challenge miss is counted, hides the bonus and moves the transition to OpenFloor.
            case GameMode.InGameChallenge:
                ShotsMissed++;
                HUDManager.Instance.SetHideBonus();
                TransitionManager.Instance.CurrentState = TransitionManager.State.OpenFloor;
            break;

            // Survival ends on the first miss.
            case GameMode.Survival:
                SurvivalShots = 0;
                ShotsMissed++;

                Combo = 0;
                TransitionManager.Instance.CurrentState = TransitionManager.State.GameOver;
                
                break;
        }

    }

    //==============================================================================
    // Summary :
    //        Pauses the game
    //==============================================================================

    public void PauseGame()
    {
        Debug.Log("pause game");
        TransitionManager.Instance.Pause();
        // The velocities are read before isKinematic is set, so the saved values are the live
        // motion.
        m_SavedVelocity = Ball.GetComponent<Rigidbody>().velocity;
        m_SavedAngularVelocity = Ball.GetComponent<Rigidbody>().angularVelocity;
        Ball.GetComponent<Rigidbody>().isKinematic = true;

        Paused = true;
        // The current scale is stored before it is forced to 1 for the length of the pause.
        m_CurrentTimeScale = Time.timeScale;
        Time.timeScale = 1.0f;
    }

    //==============================================================================
    // Summary :
    //        Resumes the game
    //==============================================================================
    public void ResumeGame()
    {
        Time.timeScale = m_CurrentTimeScale;
        TransitionManager.Instance.Resume();

        // Motion is restored only for a ball in flight, that is launched or not yet landed. A ball
        // at rest stays kinematic.
        if (RubberScript.Launched || !RubberScript.Landed)
        {
            Ball.GetComponent<Rigidbody>().isKinematic = false;
            // VelocityChange applies the saved vectors as an instant change in velocity that
            // ignores mass.
            Ball.GetComponent<Rigidbody>().AddForce(m_SavedVelocity, ForceMode.VelocityChange);
            Ball.GetComponent<Rigidbody>().AddTorque(m_SavedAngularVelocity, ForceMode.VelocityChange);
        }

        GameManager.CurrentGameState = GameManager.GameState.MainGame;
        // Shop purchases made during the pause reach the HUD here, except in free throws, where
        // the counters are left as they are. If any lives were bought, lives and bombs both go
        // through AddLives; otherwise bombs alone go through AddBombs. The counters are then
        // zeroed so they are not added a second time.
        if (CurrentMode != GameMode.FreeThrows)
        {
            if (ShopManager.Instance.BoughtLives > 0 || ShopManager.Instance.ConsuLives > 0)
            {
                HUDManager.Instance.ExtraLives = ShopManager.Instance.BoughtLives + ShopManager.Instance.ConsuLives;
                HUDManager.Instance.ExtraBombs = ShopManager.Instance.BoughtBombs + ShopManager.Instance.ConsuBombs;
                HUDManager.Instance.AddLives();
                ShopManager.Instance.BoughtBombs = 0;
                ShopManager.Instance.BoughtLives = 0;
                ShopManager.Instance.ConsuLives = 0;
                ShopManager.Instance.ConsuBombs = 0;
            }
            else
                if (ShopManager.Instance.BoughtBombs > 0 || ShopManager.Instance.ConsuBombs > 0)
                {
                    HUDManager.Instance.ExtraBombs = ShopManager.Instance.BoughtBombs + ShopManager.Instance.ConsuBombs;
                    HUDManager.Instance.AddBombs();
                    ShopManager.Instance.BoughtBombs = 0;
                    ShopManager.Instance.ConsuBombs = 0;
                }
        }
        
		// A ball switched during the pause is swapped now, unless it has already been launched.
		if (SwitchedBall && !RubberScript.Launched)
		{
			ReloadBall();
		}

        // Set only after the check above, which reads Landed first.
        RubberScript.Landed = true;
        Paused = false;
    }


    //==============================================================================
    // Summary :
    //        Resets all the values to their default states
    //==============================================================================
    public void StartAgain()
    {
        // In random-ball mode a new name is drawn and flagged so that ReloadBall replaces the ball
        // object.
        if(SelectedRandom)
        {
            SwitchedBall = true;
            BallName = BallManager.Instance.GetRandomBall();
        }
        CurrentStage = MenuManager.Instance.SelectedCheckpoint;
        m_PreviousStage = CurrentStage;
        m_CoinFlipGiven = false;
        AvailableShopShown = false;
        AvailableBombShown = false;
        AvailableGiftShown = false;

       

        FreeRetries = 0;
        // HighScore and challenge runs take their start score, lives and bombs from the checkpoint
        // stage chosen in the menu.
        if (CurrentMode == GameMode.HighScore || CurrentMode == GameMode.InGameChallenge)
        {
            ShopManager.Instance.ResetConsumables();
            
            // Emptying the pool makes SetRandomLevels refill it with this stage's range.
            m_ListOfLevels.Clear();
            if (StageManager.Instance.Stage[CurrentStage].ExtraShuffled == true)
            {
                TransitionManager.Instance.ShowBackPrint(false);
                SetRandomLevels();
                TransitionManager.Instance.ChangeColours(CurrentWorld);
            }
            else
            {
                TransitionManager.Instance.ShowBackPrint(true);

                // An unshuffled stage starts at its first listed world, on level 0.
                CurrentWorld = StageManager.Instance.Stage[CurrentStage].Worlds[0];
                CurrentLevel = 0;

                TransitionManager.Instance.ChangeColours(CurrentWorld);
     

                m_PreviousWorld = CurrentWorld;
            }

            HUDManager.Instance.CurrentScore = StageManager.Instance.Stage[MenuManager.Instance.SelectedCheckpoint].StartScore;

            Lives = StageManager.Instance.Stage[MenuManager.Instance.SelectedCheckpoint].StartLives;
            Bombs = StageManager.Instance.Stage[MenuManager.Instance.SelectedCheckpoint].StartBombs;
            if (MenuManager.Instance.SelectedCheckpoint != 0)
            {
                Account.Instance.SendRunningEvent(Account.Instance.Playedfromcheckpoint);
            }
            else
            {
                Account.Instance.SendRunningEvent(Account.Instance.Playedfromstart);
            }
            if (ShopManager.Instance.BoughtLives == 0 && ShopManager.Instance.BoughtBombs == 0)
            {
                HUDManager.Instance.Reset();
            }
            // Bought counts are taken off Lives and Bombs and handed to the HUD as ExtraLives and
            // ExtraBombs for AddLives or AddBombs. The lives branch also zeroes ConsuLives and
            // ConsuBombs, so the consumables block below then adds nothing.
            if (ShopManager.Instance.BoughtLives > 0)
            {

                Lives -= ShopManager.Instance.BoughtLives;
                Bombs -= ShopManager.Instance.BoughtBombs;
                HUDManager.Instance.Reset();
                HUDManager.Instance.ExtraLives = ShopManager.Instance.BoughtLives;
                HUDManager.Instance.ExtraBombs = ShopManager.Instance.BoughtBombs;
                HUDManager.Instance.AddLives();

                ShopManager.Instance.BoughtBombs = 0;
                ShopManager.Instance.BoughtLives = 0;
                ShopManager.Instance.ConsuLives = 0;
                ShopManager.Instance.ConsuBombs = 0;
            }
            else if (ShopManager.Instance.BoughtBombs > 0)
            {
                Bombs -= ShopManager.Instance.BoughtBombs;
                HUDManager.Instance.Reset();
                HUDManager.Instance.ExtraBombs = ShopManager.Instance.BoughtBombs;
                HUDManager.Instance.AddBombs();
                ShopManager.Instance.BoughtBombs = 0;
            }

            //Consumables:
            if (ShopManager.Instance.ConsuLives > 0)
            {
               

                // Consumables are added with += on top of any bought extras set above.
                HUDManager.Instance.ExtraLives += ShopManager.Instance.ConsuLives;
                HUDManager.Instance.ExtraBombs += ShopManager.Instance.ConsuBombs;

                HUDManager.Instance.AddLives();
                ShopManager.Instance.ConsuLives = 0;
                ShopManager.Instance.ConsuBombs = 0;
            }
            else
            if (ShopManager.Instance.ConsuBombs > 0)
            {
                HUDManager.Instance.ExtraBombs += ShopManager.Instance.ConsuBombs;
                HUDManager.Instance.AddBombs();
                ShopManager.Instance.ConsuBombs = 0;
            }

            // The bonus from Init is used once: it is added to the extras and cleared both here
            // and in Account.
            if (BonusLives > 0)
            {
                HUDManager.Instance.ExtraLives += BonusLives;
                HUDManager.Instance.ExtraBombs += BonusBombs;
                HUDManager.Instance.AddLives();
				Account.Instance.SetBonus(0, 0);
				BonusLives = 0;
				BonusBombs = 0;
              
            }else if(BonusBombs>0)
            {
                HUDManager.Instance.ExtraBombs += BonusBombs;
                HUDManager.Instance.AddBombs();
                BonusBombs = 0;
                Account.Instance.SetBonus(0,0);
            }

            PreviousHighscore = Account.Instance.Highscore;
            // The cursor prefab is created only for a player with no stored highscore, and only if
            // no cursor exists yet.
            if ((PreviousHighscore == 0) && (!m_Cursor))
            {
                m_Cursor = Object.Instantiate(Resources.Load("Prefabs/CURSOR")) as GameObject;
            }

            // GenerateRandomChallenge also sets CurrentMode to HighScore, so a run started in
            // InGameChallenge continues in HighScore mode.
            GenerateRandomChallenge();
        }
        else if (CurrentMode == GameMode.FreeThrows)
        {
            HUDManager.Instance.TipBulbShowing = false;
            HUDManager.Instance.CurrentScore = 0;

            TransitionManager.Instance.ShowBackPrint(true);
            TransitionManager.Instance.ChangeColours(CurrentWorld);
    

            HUDManager.Instance.Reset();
            Account.Instance.SendRunningEvent(Account.Instance.PlayedFT);
        }
        else
        if(CurrentMode == GameMode.Survival)
        {
            SurvivalShots = 0;
            // Survival uses stage 10, which SetRandomLevels maps to the full pool 0..99.
            CurrentStage = 10;
            PrevSurvivalScore = Account.Instance.SurvivalScore;
            HUDManager.Instance.CurrentScore = 0;
            HUDManager.Instance.Reset();

            m_ListOfLevels.Clear();
            TransitionManager.Instance.ShowBackPrint(false);
            SetRandomLevels();
            TransitionManager.Instance.ChangeColours(CurrentWorld);

            m_PreviousWorld = CurrentWorld;

            Account.Instance.SendRunningEvent(Account.Instance.PlayedSurvival);
        }
            
        
        // Reset shared by every mode, followed by the transition restart and the switch to the
        // main game state.
        Paused = false;
        m_SavedVelocity = Vector3.zero;
        m_SavedAngularVelocity = Vector3.zero;
        GameOver = false;

        TransitionManager.Instance.Restart();
        GameManager.CurrentGameState = GameManager.GameState.MainGame;
    }


    //==============================================================================
    // Summary :
    //        If a ball type was switched, destroy the current ball and create new one
    //==============================================================================
    public void ReloadBall()
    {
        // Three cases: a switched ball is destroyed and loaded again under the new BallName, a
        // missing ball is created, and an existing ball is reset in place.
        if (SwitchedBall)
        {
            if (Ball != null)
            {
                // The trail is removed through the ball's script before the ball object is
                // destroyed.
                Ball.GetComponent<RubberScript>().DestroyTrail();
                UnityEngine.Object.Destroy(Ball);
                Debug.Log("switched ball, create " + BallName);
            }
            // BallName must match a prefab under Resources/Prefabs/RubberBalls.
            Ball = Object.Instantiate(Resources.Load("Prefabs/RubberBalls/" + BallName)) as GameObject;
            SwitchedBall = false;
            AudioManager.Instance.SetBallSound();
        }
        else
            if (Ball == null)
            {
                Ball = Object.Instantiate(Resources.Load("Prefabs/RubberBalls/" + BallName)) as GameObject;
                AudioManager.Instance.SetBallSound();
            }
            else
            {
                Ball.GetComponent<RubberScript>().Reset();
            }

        // Every path clears the goal flag and restores normal time.
        GoalScript.Goal = false;
        Time.timeScale = 1.0f;
    }

    //==============================================================================
    // Summary :
    //        Destroy the current ball and create new one
    //==============================================================================
    public void DestroyBall()
    {
        // Ball must already be set, because this path has no null check. Destroy takes effect at
        // the end of the frame, so the old ball and the new one exist together until then.
        Instance.BallName = BallManager.Instance.GetRandomBall();
        Ball.GetComponent<RubberScript>().DestroyTrail();
        UnityEngine.Object.Destroy(Ball);
        Ball = Object.Instantiate(Resources.Load("Prefabs/RubberBalls/" + BallName)) as GameObject;
        AudioManager.Instance.SetBallSound();
    }



    public Vector3 GetBallPosition()
    {
        // Without a ball the origin is returned.
        if (Ball == null)
            return new Vector3(0.0f, 0.0f, 0.0f);
        return Ball.transform.position;
    }

    //==============================================================================
    // Summary :
    //        Goes to next level
    //==============================================================================
    public void SetNextLevel()
    {
      

        switch (CurrentMode)
        {
            case GameMode.HighScore:
            case GameMode.InGameChallenge:



                m_PreviousStage = CurrentStage;
                m_PreviousWorld = CurrentWorld;


                HUDManager.Instance.UsedBomb = false;


                // The stage is the first one whose FinishScore is above the score. With finish
                // scores 100, 200 and 300, a score of 150 gives stage 1. If the score has reached
                // every FinishScore, CurrentStage keeps its previous value.
                for (int i = 0; i < StageManager.Instance.Stage.Length; i++)
                {
                    if (HUDManager.Instance.CurrentScore < StageManager.Instance.Stage[i].FinishScore)
                    {
                        CurrentStage = i;
                        break;
                    }
                }

				// On a stage change, consumables are reset, the checkpoint is checked, the shuffle
				// pool is emptied for the new range, lives and bombs are stored with Account, and
				// the new stage and new world are both marked.
				if ((CurrentStage != m_PreviousStage))
                {
                    ShopManager.Instance.ResetConsumables();
                    HUDManager.Instance.CheckpointCheck();
                    m_ListOfLevels.Clear();
                    Account.Instance.SetLivesAtStage(CurrentStage, Lives, Bombs);
                    NewStage = true;
                    NewWorld = true;
                }

                if (StageManager.Instance.Stage[CurrentStage].ExtraShuffled)
                {
                    SetRandomLevels();
                }
                else
                {
                    // Score past the stage start splits into blocks of 100 and then of 5 inside
                    // the block. Example: start 200, score 237 gives fullHundreds 0 and
                    // worldSlot 7, so Worlds[7] is used. Worlds must hold an entry for every 5
                    // points of the stage's range.
                    int fullHundreds = (HUDManager.Instance.CurrentScore - StageManager.Instance.Stage[CurrentStage].StartScore) / 100;
                    // Subtracting 100 * fullHundreds resets the index each 100 points, so a stage
                    // longer than 100 points reuses Worlds from index 0.
                    int worldSlot = (HUDManager.Instance.CurrentScore - StageManager.Instance.Stage[CurrentStage].StartScore - 100 * fullHundreds) / 5;

                    CurrentWorld = StageManager.Instance.Stage[CurrentStage].Worlds[worldSlot];
                    // The level uses the whole score rather than the offset from the stage start:
                    // a score of 237 gives level 2.
                    CurrentLevel = (HUDManager.Instance.CurrentScore) % 5;
                }

                if (m_PreviousWorld != CurrentWorld)
                {
                    NewWorld = true;
                    
                }



                // In random-ball mode the method returns here and skips the ball reload.
                if (Instance.SelectedRandom) return;


                // The ball is reloaded for every world except those listed; in the listed worlds
                // the current ball is left as it is.
                if ((CurrentWorld != (int)World.Arkanoid) && (CurrentWorld != (int)World.Eyeogilvy) && (CurrentWorld != (int)World.Nursery) && (CurrentWorld != 6) && (CurrentWorld != 13) && (CurrentWorld != 2) && (CurrentWorld != 19) && (CurrentWorld != 16))
                {
                   
                    ReloadBall();
                }



                break;

            // Free throws keep the same world and level and only reset the combo and the score.
            case GameMode.FreeThrows:
                Combo = 0;

                HUDManager.Instance.CurrentScore = 0;
                HUDManager.Instance.Reset();

                if (Instance.SelectedRandom) return;

                if ((CurrentWorld != (int)World.Arkanoid) && (CurrentWorld != (int)World.Eyeogilvy) && (CurrentWorld != (int)World.Nursery) && (CurrentWorld != 6) && (CurrentWorld != 13) && (CurrentWorld != 2) && (CurrentWorld != 19) && (CurrentWorld != 16))
                {
                    ReloadBall();
                }
                break;

            case GameMode.Survival:

                // Survival draws every level from the shuffled pool and marks a new world when the
                // draw changes it.
                m_PreviousWorld = CurrentWorld;
                SetRandomLevels();
                if (m_PreviousWorld != CurrentWorld)
                {
                    NewWorld = true;
                }
                if ((CurrentWorld != (int)World.Arkanoid) && (CurrentWorld != (int)World.Eyeogilvy) && (CurrentWorld != (int)World.Nursery) && (CurrentWorld != 6) && (CurrentWorld != 13) && (CurrentWorld != 2) && (CurrentWorld != 19) && (CurrentWorld != 16))
                {
                    ReloadBall();
                }
                break;
        }

    }

    //==============================================================================
    // Summary :
    //        Switch to the neighbouring level
    //==============================================================================
    public void SwitchLevel(int move)
    {
        // Wraps around five levels: a move of 1 from level 4 gives 0, and a move of -1 from 0
        // gives 4.
        SwitchedLevel = true;
        CurrentLevel = CurrentLevel + move;
        if (CurrentLevel == 5)
            CurrentLevel = 0;

        if (CurrentLevel < 0)
            CurrentLevel = 4;

        
        // In FreeThrows, StartAgain leaves CurrentLevel as it is, so the switched level is the one
        // that restarts.
        StartAgain();
    }

    //==============================================================================
    // Summary :
    //        Set the levels randomly
    //==============================================================================
    void SetRandomLevels()
    {
        int start = 0;
        int end = 0;


        // Stages 0 to 3 each cover a quarter of 0..99, stages 4 and 5 each cover a half, and
        // stages 6 to 10 cover all of it.
        switch (CurrentStage)
        {
            case 0:
                start = 0;
                end = 25;
                break;
            case 1:
                start = 25;
                end = 50;
                break;
            case 2:
                start = 50;
                end = 75;
                break;
            case 3:
                start = 75;
                end = 100;
                break;
            case 4:
                start = 0;
                end = 50;
                break;
            case 5:
                start = 50;
                end = 100;
                break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                start = 0;
                end = 100;
                break;
        }

        // The pool is refilled only when it is empty, so levels are drawn without repeats until it
        // runs out. StartAgain and a stage change empty it to switch to the new range.
        if (m_ListOfLevels.Count == 0)
        {
            for (int i = start; i < end; i++)
            {
                m_ListOfLevels.Add(i);
            }
        }
        
        int selected = Random.Range(0,m_ListOfLevels.Count);
       
        // Each pool value packs a world and a level: 37 gives world 7, level 2. So stage 0 covers
        // worlds 0 to 4 and stage 3 covers worlds 15 to 19.
        CurrentWorld = m_ListOfLevels[selected] / 5;
        CurrentLevel = m_ListOfLevels[selected] % 5;

		// The drawn value is removed so it is not picked again before the refill.
		m_ListOfLevels.RemoveAt(selected);
    }

    //==============================================================================
    // Summary :
    //        Enable/disable shadow
    //==============================================================================
    public void ActivateShadow(bool activate)
    {
        // Passes the flag to the ball's script; Ball must be set.
        Ball.GetComponent<RubberScript>().EnableShadow(activate);
    }



    //==============================================================================
    // Summary :
    //        Randomly generates the bonus for an in-game challenge
    //==============================================================================
    public void GenerateRandomChallenge()
    {
        // Resets the mode to HighScore and the combo before building the challenge.
        CurrentMode = GameMode.HighScore;
        Combo = 0;
        int fullHundreds = (HUDManager.Instance.CurrentScore) / 100;

        // Random.Range on ints excludes the upper bound, so the target is 4 or 5 plus 2 for every
        // full 100 points. Example: score 250 gives fullHundreds 2 and a target of 8 or 9.
        CurrentChallenge.TargetScore = Random.Range(4 + 2 * fullHundreds, 6 + 2 * fullHundreds);
        // BonusShots works out to 4 or 5, whatever the score: with score 0 the target and the
        // bonus shots are both 4 or both 5. From 400 points on, it is fixed at 5.
        CurrentChallenge.BonusShots = CurrentChallenge.TargetScore - 2 * fullHundreds;
        if (fullHundreds >= 4) CurrentChallenge.BonusShots = 5;

        CurrentChallenge.Action = new BonusAction[CurrentChallenge.BonusShots];

        for (int i = 0; i < CurrentChallenge.BonusShots; i++)
        {
            CurrentChallenge.Action[i] = BonusAction.Life;
        }

        // BonusShots is at least 4, so index 0 always exists: the first bonus is a bomb and the
        // rest are lives.
        CurrentChallenge.Action[0] = BonusAction.Bomb;
    }

    /// <summary>
    /// Does nothing when there is no ball.
    /// </summary>
    public void WakeUpBall()
    {
        if (Ball != null)
        {
            Rigidbody rd = Ball.GetComponent<Rigidbody>();
            rd.WakeUp();
            rd.drag = 0.5f;
            rd.isKinematic = false;

            // AddForce with no mode uses ForceMode.Force, so the push depends on the body's mass.
            rd.AddForce(100.0f, 100.0f, 0.0f);
            RubberScript.Landed = true;
        }
    }
}
