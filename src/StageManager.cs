/*
 * Runs the stage-select menu. It builds an ordered list of worlds for each stage, shows lives,
 * bombs and locks from the account's high score, and turns touches into drags, swipes, sign or
 * cover taps, and cover rearrangements. Init finds the scene objects by hierarchy path and must
 * run before Update or any other method reads Stage, the covers or the menus. Each frame, Update
 * handles input first; that input can set the flags that start the slide or rearrange animations,
 * which then run over the following frames. Each stage's Worlds list is shared state: its first
 * entry sets the colours, and for stages 0 to 3 each entry maps back to a cover slot as world
 * minus five times the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager
{
	private static StageManager s_Instance;
	
	/// <summary>
	/// Per-stage data. Stages 0 to 3 also hold five world covers each; stages 4 to 10 only use the
	/// score, lives and bombs fields and a Worlds list.
	/// </summary>
	public struct Stages
	{
		public int 		StartLives;
		public int 		StartBombs;
		
		public tk2dTextMesh 	LivesTextMesh;
		public tk2dTextMesh 	BombsTextMesh;
		
		public GameObject 		Lives;
		public GameObject 		Bombs;
		
		public int 				StartScore;
		public int 				FinishScore;
		
		public Renderer[] 		CoverTextures;
		public Collider[] 		CoverColliders;
		public Transform[] 		CoverTransforms;
		public GameObject[]		WorldStars;
		public List<int> 		Worlds;
		
		public bool 			Shuffled;
		public bool				ExtraShuffled;
	}
	/// <summary>
	/// Has eleven entries once Init runs. Stage i starts at the FinishScore of stage i-1, so stage
	/// 1 opens at 25 and stage 10 at 1000.
	/// </summary>
	public Stages[] 			Stage;

// Slide Variables
	private float m_SlideLerpTimer;
	/// <summary>
	/// Progress of the cover rearrange animation: 0 means it has not started, and it rises to 1 at
	/// 2.5 per second, so the animation lasts 0.4 seconds.
	/// </summary>
	private float m_LerpTimer;
//<SLIDE> Calcs
	private float 			m_SlideSpeed;
	/// <summary>
	/// While dragging, this is the drag distance in world units. After a swipe is released it
	/// becomes -1 or +1, which sets the side the slide overshoots to.
	/// </summary>
	private float 			m_DistanceX;
	private float 			m_TapPosX;
	private float 			m_MenuCurrentX;
	/// <summary>
	/// Grows by 7.5 per second while the button is held, and is used as the divisor for swipe
	/// speed.
	/// </summary>
	private float 			m_SlideTimer;
//<SELECT> Calcs
//Variables needed for select screen
	private GameObject 		m_StagesMenu;
	public GameObject 		CheckpointsMenu;
	private GameObject[] 	m_CheckpointSignsArray;
	
	/// <summary>
	/// Stage and Worlds index of the cover picked for rearranging; ArrangeWorlds reads both on its
	/// first frame.
	/// </summary>
	private int m_ClickedStage;
	private int m_ClickedWorld;
	/// <summary>
	/// Slide slot of the menu, 0 to 6; the menu's x position is slot times -15. Slots 5 and 6 stand
	/// for checkpoints 6 and 8.
	/// </summary>
	public int CheckpointPosition;
	
	private bool 			m_SwipedStages;
	private bool 			m_ArrangeWorlds;
	private bool 			m_Slide;
	/// <summary>
	/// True after a release with no movement at all. Only then can a tap on a cover that is not
	/// first start a rearrange.
	/// </summary>
	private bool			m_Stopped;

	/// <summary>
	/// The five cover slot positions, with x at -28.5, -25.5, -22.5, -19.5 and -16.5, set at the
	/// end of Init.
	/// </summary>
	private Vector3[] 		m_CoverStartPositions;
	/// <summary>
	/// Cover positions captured at the start of a rearrange, indexed by their new place in Worlds.
	/// </summary>
	private Vector3[]		m_CoverPositions; 
	private Vector3 		m_SlideTarget;
	
	private Material 		m_LockMaterial;
	
//<BUTTONS> Calcs
	private GameObject  			m_RestoreButton;
	public bool 					ClickedOnCover;
	public bool 					ClickedOnBall;
	
	/// <summary>
	/// Created on first use. The class is not a MonoBehaviour, so Unity does not call Update by
	/// itself; another object has to call it every frame.
	/// </summary>
	public static StageManager Instance
	{ 
		get 
		{
			if (s_Instance == null)
				s_Instance = new StageManager();
			return s_Instance; 
		}
	}
	
	public void Update() 
	{
		// Input goes first, so a swipe or cover tap that sets a flag this frame already animates
		// in the same Update.
		CheckpointsMenuInput();
		
		if (m_SwipedStages)
			Slide();
		if(m_ArrangeWorlds)
			ArrangeWorlds();
	}
	
	//This function is called at the start of the loading process, to link references to objects.
	public void Init()
	{
		// Five covers per stage for stages 0 to 3.
		m_CoverStartPositions = new Vector3[5];
		m_CoverPositions = new Vector3[5];
		Stage = new Stages[11];
				
		Stage[0].FinishScore = 25;
		Stage[1].FinishScore = 50;
		Stage[2].FinishScore = 75;
		Stage[3].FinishScore = 100;
		Stage[4].FinishScore = 150;
		Stage[5].FinishScore = 200;
		Stage[6].FinishScore = 300;		
		Stage[7].FinishScore = 500;
		Stage[8].FinishScore = 750;
		Stage[9].FinishScore = 1000;
		Stage[10].FinishScore = 100000;
		
		// Must come before the cover loop below, which reads Stage[i].Worlds to assign materials
		// and star objects.
		SetupStages();
	
		m_LockMaterial = Resources.Load("Materials/padlock") as Material;
		
		for(int i = 0; i < Stage.Length; i++)
		{
			Stage[i].Lives = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_"+i+"/STAGELIVES_"+i);
			Stage[i].Bombs = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_"+i+"/STAGEBOMBS_"+i);

			// GetComponent throws here if the path lookup above returned null, so every
			// CHECKPOINT_i node must exist in the scene.
			Stage[i].LivesTextMesh = Stage[i].Lives.GetComponent<tk2dTextMesh>();
			Stage[i].BombsTextMesh = Stage[i].Bombs.GetComponent<tk2dTextMesh>();
			
		}
		
		for(int i = 0; i < 4; i++)
		{
			Stage[i].CoverTransforms = new Transform[5];
			GameObject stageCovers = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_"+i+"/STAGE_COVERS_"+i);
			
			Stage[i].CoverTextures = stageCovers.GetComponentsInChildren<Renderer>();
			Stage[i].CoverColliders = stageCovers.GetComponentsInChildren<Collider>();
			// Index 0 of GetComponentsInChildren is the STAGE_COVERS object itself, so entries 1
			// to 5 are its five covers.
			Stage[i].CoverTransforms[0] = stageCovers.GetComponentsInChildren<Transform>()[1];
			Stage[i].CoverTransforms[1] = stageCovers.GetComponentsInChildren<Transform>()[2];
			Stage[i].CoverTransforms[2] = stageCovers.GetComponentsInChildren<Transform>()[3];
			Stage[i].CoverTransforms[3] = stageCovers.GetComponentsInChildren<Transform>()[4];
			Stage[i].CoverTransforms[4] = stageCovers.GetComponentsInChildren<Transform>()[5];
			
			Stage[i].WorldStars = new GameObject[5];
			
			for(int j = 0; j < Stage[i].Worlds.Count; j++)
			{
				// Worlds are still in ascending order from SetupStages, so cover j gets the
				// backprint of world j + 5i.
				Stage[i].CoverTextures[j].material = TransitionManager.Instance.Worlds[Stage[i].Worlds[j]].Backprint;
				Stage[i].CoverTransforms[j].localScale = new Vector3(2.6f, 2.6f, 0);
				
				Stage[i].WorldStars[j] = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_"+i+"/STAGE_STARS_"+i+"/"+j);
			}
		}
		
		CheckpointsMenu = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN");
		m_StagesMenu = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS");
		
		m_CheckpointSignsArray = new GameObject[11];
		
		for(int i = 0; i < m_CheckpointSignsArray.Length; i++)
		{
			m_CheckpointSignsArray[i] = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_SIGNS/SIGN" + i);
		}

		m_RestoreButton = GameObject.Find("/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/Reset_Order");
		
		m_RestoreButton.SetActive(false);
		
		// SetupCheckpoints is called after the menu is hidden, so the signs, texts and covers are
		// ready for the first ActivateCheckpoints.
		CheckpointsMenu.SetActive(false);
		SetupCheckpoints();
		
		int next = 0;
		// next grows by 3 each time, so slot c sits at x = -28.5 + 3c and y = -2.
		for(int c = 0; c < m_CoverStartPositions.Length; c++)
		{
			m_CoverStartPositions[c] = new Vector3(-28.5f + next, -2.0f, 0);
			next += 3;
		}
		
		GameManager.StageDone = true;
	}
	
	public void SetupStages()
	{
		for(int i = 0; i < Stage.Length; i++)
		{
			// Fresh lists for every stage, so stages 0 to 3 drop any earlier shuffle or rearrange.
			Stage[i].Worlds = new List<int>();
		}
		
		int base_num = 0;
		
		// Stages 0 to 3 get worlds 0-4, 5-9, 10-14 and 15-19 in ascending order.
		for(int i = 0; i < 4; i++)
		{
			for(int j = base_num; j < base_num + 5; j++)
			{
				Stage[i].Worlds.Add(j);
			}
			base_num += 5;
		}
		
		// Only stages 4 to 10 are shuffled here; ShuffleStage also places covers for stages 0 to
		// 3, and it is not called for them from this method.
		for(int i = 4; i < Stage.Length; i++)
		{
			ShuffleStage(i);
		}
	}
	
	public void ShuffleStage(int stage)
	{
		// Builds a new random order of this stage's worlds from scratch; for stages 0 to 3 it
		// includes only unlocked worlds, then appends the locked ones.
		Stage[stage].Worlds.Clear();
		
		// One world unlocks per 5 points of high score; world w needs a score of at least 5(w+1).
		int unlockedWorlds = Account.Instance.Highscore/5;
		
		if(stage < 4)
		{
			// Example: stage 1 with a high score of 37 gives unlockedWorlds 7, so the loop adds
			// worlds 5 and 6.
			for(int i = 5*(stage); i < Mathf.Min(5 + 5*(stage), unlockedWorlds); i++)
			{
				Stage[stage].Worlds.Add(i);
			}
		}
		else
		{
			switch(stage)
			{
				// Stage 4 draws from worlds 0-9, stage 5 from 10-19, and stages 6 to 10 from all
				// twenty worlds.
				case(4):
				{
					for(int i = 0; i < 10; i++)
					{
						Stage[stage].Worlds.Add(i);
					}
					break;
				}
				case(5):
				{
					for(int i = 10; i < 20; i++)
					{
						Stage[stage].Worlds.Add(i);
					}
					break;
				}
				case(6):
				case(7):
				case(8):
				case(9):
				case(10):
				{
					for(int i = 0; i < 20; i++)
					{
						Stage[stage].Worlds.Add(i);
					}
					break;
				}
			}	
		}
		
		List<int> shuffledWorlds = new List<int>();
		
		int largest = Stage[stage].Worlds.Count;
		
		// Fewer than five entries happens for a partly unlocked stage. The first pick skips index
		// 0, so the lowest unlocked world is never placed first.
		if(largest < 5)
		{
			int rand = Random.Range(1, Stage[stage].Worlds.Count);
			shuffledWorlds.Add(Stage[stage].Worlds[rand]);
			// Remove deletes the first matching value; world numbers in a list are distinct, so
			// this removes exactly the chosen entry.
			Stage[stage].Worlds.Remove(Stage[stage].Worlds[rand]);
			
			// largest-1 more draws empty the remaining list after the first pick.
			for(int i = 0; i < largest-1; i++)
			{
				rand = Random.Range(0, Stage[stage].Worlds.Count);
				shuffledWorlds.Add(Stage[stage].Worlds[rand]);
				Stage[stage].Worlds.Remove(Stage[stage].Worlds[rand]);	
			}
		}
		else
		{
			for(int i = 0; i < largest; i++)
			{
				int rand = Random.Range(0, Stage[stage].Worlds.Count);
				shuffledWorlds.Add(Stage[stage].Worlds[rand]);
				Stage[stage].Worlds.Remove(Stage[stage].Worlds[rand]);
			}
		}
		
		// The drained original list is replaced by the shuffled one.
		Stage[stage].Worlds = shuffledWorlds;
		
		if(stage < 4)
		{
			// Turns the unlocked count into the first locked world number. In the stage 1 example,
			// 2 + 5 gives 7, and the loop appends 7, 8 and 9, keeping five entries for
			// ShuffleWorldOrder.
			largest += 5*(stage);
			
			for(int i = 5*(stage + 1), j = largest; i > largest; i--, j++)
				Stage[stage].Worlds.Add(j);
			
			ShuffleWorldOrder(stage);
		}

	}
	
	public void ActivateCheckpoints(bool activate)
	{
		// Showing the menu resets any slide in progress and reloads the per-stage texts and signs.
		CheckpointsMenu.SetActive(activate);
		
		if(activate)
		{
			m_SwipedStages = false;
			m_Slide = false;
			
			m_SlideLerpTimer = 0;
			
			MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.Checkpoints;
			MenuManager.Instance.ActivateBackButton(true);
			
			SetupCheckpoints();
			
			// When the player left a paused game for this menu, the stage being played becomes the
			// selection.
			if(TigerManager.Instance.Paused && HUDManager.Instance.WentToCheckpoints)
				MenuManager.Instance.SelectedCheckpoint = TigerManager.Instance.CurrentStage;
			
			CheckpointPosition = MenuManager.Instance.SelectedCheckpoint;
				
			if(TigerManager.Instance.CurrentMode != TigerManager.GameMode.FreeThrows)
			{
				if(!MenuManager.Instance.StageMapSeen)
				{
					Account.Instance.SetStageMapViewed();
					MenuManager.Instance.StageMapSeen = true;
				}
				
				for(int i = 0; i < Stage.Length; i++)
				{
					Stage[i].LivesTextMesh.color = TransitionManager.Instance.GetColor();
					Instance.Stage[i].BombsTextMesh.color = Stage[i].LivesTextMesh.color;
				}
				
				// Maps the checkpoint to a slide slot: 5 goes to slot 4, 6 and 7 to slot 5, and 8
				// or more to slot 6. Swipe release uses the reverse mapping.
				if(MenuManager.Instance.SelectedCheckpoint == 5)
					CheckpointPosition = 4;
				if(MenuManager.Instance.SelectedCheckpoint >= 6)
					CheckpointPosition = 5;
				if(MenuManager.Instance.SelectedCheckpoint >= 8) 
					CheckpointPosition = 6;
				
				m_RestoreButton.transform.localPosition = new Vector3(m_RestoreButton.transform.position.x,
																	 -GameManager.ButtonPosition.GetPosition(ButtonPositions.Type.SubMenu).y,
																	  m_RestoreButton.transform.position.z);
			}
			else
			{
				m_RestoreButton.SetActive(false);
			}
			
			// Snaps the strip straight to the slot without animating.
			m_StagesMenu.transform.localPosition = new Vector3(CheckpointPosition * -15.0f, 0, 0);
		}
	}
	
	public void SetupCheckpoints()
	{
		if(TigerManager.Instance.CurrentMode != TigerManager.GameMode.FreeThrows)
		{
			for(int i = 0; i < Stage.Length; i++)
			{
				if(i < 4)
				{
					m_CheckpointSignsArray[i].SetActive(true);
				}
				else
				{
					// Sign i from 4 on appears once CheckpointsAvailable is at least i-1; for
					// example, sign 6 needs 5.
					m_CheckpointSignsArray[i].SetActive(MenuManager.Instance.CheckpointsAvailable >= i - 1);
				}
				
				if(i == 0)
				{
					Stage[i].StartScore = 0;
					Stage[i].StartLives = Account.Instance.PermanentLives();
					Stage[i].StartBombs = Account.Instance.PermanentBombs();
				}
				else
				{
					Stage[i].StartScore = Stage[i-1].FinishScore;
					Stage[i].StartLives = Account.Instance.GetLivesAtStage(i);
					Stage[i].StartBombs = Account.Instance.GetBombsAtStage(i);
				}
				
				// A count of zero or less shows as X.
				Stage[i].BombsTextMesh.text = (Stage[i].StartBombs > 0) ? "" + Stage[i].StartBombs : "X";
				Stage[i].LivesTextMesh.text = (Stage[i].StartLives > 0) ? "" + Stage[i].StartLives : "X";
				
				Stage[i].LivesTextMesh.color = TransitionManager.Instance.GetColor();
				Stage[i].BombsTextMesh.color = Stage[i].LivesTextMesh.color;
				
				// Lives and bombs only show for stages whose start score the high score has
				// reached.
				Stage[i].Lives.SetActive(Account.Instance.Highscore >= Stage[i].StartScore);
				Stage[i].Bombs.SetActive(Account.Instance.Highscore >= Stage[i].StartScore);
			}
		}
		
		for(int i = 0; i < Stage.Length; i++)
		{
			// In free-throws mode every sign and lives/bombs label is hidden, but the covers below
			// are still set up.
			if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows) 
			{
				m_CheckpointSignsArray[i].SetActive(false);
				Stage[i].Lives.SetActive(false);
				Stage[i].Bombs.SetActive(false);
			}
			
			if(i < 4)
			{
				// Each threshold starts 5 above the stage's start score and moves up 5 after every
				// cover that passes. For stage 1, which starts at 25, a high score of 37 unlocks
				// covers 0 and 1 (30 and 35) and locks the rest.
				int requiredScore = 5;
				int worldRequiredScore = 5;
				
				//Setup Stage stuffs
				for(int j = 0; j < Stage[i].CoverTextures.Length; j++)
				{					
					// Stars start hidden and are shown again only for unlocked covers in
					// free-throws mode.
					Stage[i].WorldStars[j].SetActive(false);
					
					if(Account.Instance.Highscore >= Stage[i].StartScore + requiredScore)
					{
						requiredScore += 5;
						Stage[i].CoverColliders[j].enabled = true;
					}
					else
						Stage[i].CoverColliders[j].enabled = false;
					
					if(Account.Instance.Highscore >= Stage[i].StartScore + worldRequiredScore)
					{
						worldRequiredScore += 5;
						Stage[i].CoverTransforms[Stage[i].Worlds[j]-(5*i)].localScale = new Vector3(2.6f, 2.6f, 0f); 
						Stage[i].CoverTextures[j].enabled = true;
						Stage[i].CoverTextures[j].material = TransitionManager.Instance.Worlds[j + (i*5)].Backprint;
						
						if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows)
						{
							Stage[i].CoverColliders[j].enabled = true;
							
							Stage[i].WorldStars[j].SetActive(true);
							Renderer[] stars = Stage[i].WorldStars[j].GetComponentsInChildren<Renderer>();
							// Star k takes min(2, max(0, halfStars - 2k)), so each star shows
							// material 0, 1 or 2. A world score of 2.5 gives halfStars 5 and star
							// values 2, 2 and 1.
							int halfStars = (int)(Account.Instance.GetWorldScore(Stage[i].Worlds[j]) * 2);
							
							if(stars.Length > 0)
							{
								stars[0].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, halfStars)];
								stars[1].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, Mathf.Max(0, halfStars - 2))];
								stars[2].material = MenuManager.Instance.StarsMaterials[Mathf.Min(2, Mathf.Max(0, halfStars - 4))];
								// The fourth child renderer shows only when the account reports
								// thunder for that world.
								stars[3].enabled = Account.Instance.GetThunder(Stage[i].Worlds[j]);
							}
						}
					}
					else
					{
						// Locked covers get the padlock material and a smaller 2x scale instead of
						// 2.6.
						Stage[i].CoverTextures[j].material = m_LockMaterial;
						Stage[i].CoverTransforms[j].localScale = new Vector3(2, 2, 0);
					}
				}
			}
		}
	}
	
	private void Slide()
	{
		// Runs once at the start of each slide. SelectedCheckpoint was already set on release, so
		// the colours follow the target stage's first world.
		if(m_SlideLerpTimer == 0)
		{
			TransitionManager.Instance.ChangeColours(Stage[MenuManager.Instance.SelectedCheckpoint].Worlds[0]);
		}
		
		if(m_SlideLerpTimer < 1)
		{
			// Phase one, timer 0 to 1. The growth rate drops as the timer rises, from m_SlideSpeed
			// down to its fractional part, so the strip slows near the overshoot point. That point
			// is half a unit past the target slot on the swipe side and slightly forward in z.
			m_SlideLerpTimer = Mathf.Min(1.0f, m_SlideLerpTimer + Time.deltaTime * (m_SlideSpeed - m_SlideLerpTimer * (int)m_SlideSpeed));
			
			m_StagesMenu.transform.localPosition = Vector3.Lerp(new Vector3(m_MenuCurrentX, 0, 0),
																new Vector3((m_SlideTarget.x - 0.5f*m_DistanceX), 0, -0.2f),
																m_SlideLerpTimer);
		}
		
		// Bumping the timer past 1 lets phase two start in the same frame.
		if(m_SlideLerpTimer == 1)
			m_SlideLerpTimer = 1.01f;
		
		if(m_SlideLerpTimer > 1)
		{
			// Phase two, timer 1 to 2, runs at a steady rate and eases from the overshoot point
			// back to the exact slot at z 0.
			m_SlideLerpTimer = Mathf.Min(2.0f, m_SlideLerpTimer + Time.deltaTime * m_SlideSpeed);
			
			m_StagesMenu.transform.localPosition = Vector3.Lerp(new Vector3((m_SlideTarget.x - 0.5f*m_DistanceX), 0, -0.2f),
																new Vector3(m_SlideTarget.x, 0, 0),
																m_SlideLerpTimer - 1.0f);
		}
		
		if(m_SlideLerpTimer == 2)
		{
			// Clearing both flags ends the slide; the next press can drag again.
			m_SlideLerpTimer = 0;
			m_SwipedStages = false;
			m_Slide = false;
		}
	}

	public void RestoreWorldOrder()
	{
		m_RestoreButton.SetActive(false);
		TigerManager.Instance.Paused = false;
		// Puts cover j in slot j. The RESTORE handler calls SetupStages first, so the Worlds lists
		// are ascending again and match these positions.
		for(int i = 0; i < 4; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				Stage[i].CoverTransforms[j].localPosition = m_CoverStartPositions[j];
			}
		}
	}
	
	private void ArrangeWorlds()
	{
		// First frame only: moves the clicked world to the front, records where each cover stands
		// in the new order, and clears every shuffle flag and the saved shuffle preference.
		if(m_LerpTimer == 0)
		{
			Debug.Log("Unpause");
			TigerManager.Instance.Paused = false;
			
			List<int> reorderedWorlds = new List<int>();
			
			// Example: Worlds [5, 6, 7, 8, 9] with m_ClickedWorld 2 becomes [7, 5, 6, 8, 9].
			reorderedWorlds.Add(Stage[m_ClickedStage].Worlds[m_ClickedWorld]);
			Stage[m_ClickedStage].Worlds.Remove(Stage[m_ClickedStage].Worlds[m_ClickedWorld]);
			reorderedWorlds.AddRange(Stage[m_ClickedStage].Worlds);
			
			Stage[m_ClickedStage].Worlds = reorderedWorlds;
			
			for(int i = 0; i < 5; i++)
			{
				// Cover index is world minus five times the stage, so world 7 in stage 1 is cover
				// 2.
				m_CoverPositions[i] = Stage[m_ClickedStage].CoverTransforms[Stage[m_ClickedStage].Worlds[i] - (m_ClickedStage*5)].localPosition;
			}
			
			TransitionManager.Instance.ChangeColours(Stage[m_ClickedStage].Worlds[0]);
			
			MenuManager.Instance.Shuffled = false;
			MenuManager.Instance.ExtraShuffled = false;
			
			Account.Instance.SetShufflePref(0);
			
			for(int i = 0; i < Stage.Length; i++)
			{
				Stage[i].Shuffled = false;
				Stage[i].ExtraShuffled = false;
			}
		}
		
		if(m_LerpTimer < 1)
		{
			m_LerpTimer = Mathf.Min(1.0f, m_LerpTimer + Time.deltaTime * 2.5f);
			
			// Each cover slides from its recorded position to the slot matching its new place, so
			// the clicked world ends up at x -28.5.
			for(int i = 0; i < Stage[m_ClickedStage].Worlds.Count; i++)
			{
				int j = Stage[m_ClickedStage].Worlds[i] - (m_ClickedStage*5);
				Stage[m_ClickedStage].CoverTransforms[j].localPosition = Vector3.Lerp(m_CoverPositions[i],
																					  m_CoverStartPositions[i],
																					  m_LerpTimer);
			}
		}
		
		if(m_LerpTimer == 1)
		{
			// The stage is selected only for the ProVersion lock type; otherwise selection falls
			// back to checkpoint 0.
			if(MenuManager.Instance.Lock == MenuManager.LockType.ProVersion)
				MenuManager.Instance.SelectedCheckpoint = m_ClickedStage;
			else
				MenuManager.Instance.SelectedCheckpoint = 0;
			
			m_LerpTimer = 0;
			m_ArrangeWorlds = false;
		}
	}
	
	public void ShuffleWorldOrder(int stage)
	{
		m_RestoreButton.SetActive(false);
		
		// Needs at least five Worlds entries. ShuffleStage pads stages 0 to 3 with locked worlds
		// to meet this before calling here.
		for(int i = 0; i < 5; i++)
		{
			int j = Stage[stage].Worlds[i] - (stage*5);
			Stage[stage].CoverTransforms[j].localPosition = m_CoverStartPositions[i];
		}
	}
	
	private void SendBackToMain()
	{
		AudioManager.Instance.PlayClick();
		
		// Sets the menu action and flag that the menu system reads to leave this screen; nothing
		// here starts that transition.
		MenuManager.Instance.CurrentAction = MenuManager.MenuAction.ReturnFromCheckpoints;
		ClickedOnCover = true;
		
		TransitionManager.Instance.ChangeColours(Stage[MenuManager.Instance.SelectedCheckpoint].Worlds[0]);
	}
	
	private void CheckpointsMenuInput()
	{
		// A new press cancels any running slide and resets the swipe timers.
		if(Input.GetMouseButtonDown(0))
		{	
			m_SlideTimer = 0;
			m_SlideLerpTimer = 0;
			m_SwipedStages = false;
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Hits farther than 100 units away are ignored.
			if(Physics.Raycast(ray, out hit, 100))
			{
				if(hit.collider.name == "RESTORE")
				{
					AudioManager.Instance.PlayClick();
					SetupStages();
					RestoreWorldOrder();
				}

				// Only the slider, a cover collider or the floor start a drag; anything else turns
				// dragging off for this press.
				if(hit.collider.name == "SLIDER" || 
				   hit.collider.name.Contains("COVERCOL_") || 
				   hit.collider.name == "Floor")
				{
					m_Slide = true;
					
					m_TapPosX = hit.point.x;
					m_MenuCurrentX = m_StagesMenu.transform.localPosition.x;
				}
				else
				{
					m_Slide = false;
				}
			}
		}
		
		if(Input.GetMouseButton(0))
		{
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 100))
			{
				if(m_Slide)
				{
					m_SlideTimer += Time.deltaTime * 7.5f;
					
					m_DistanceX = hit.point.x - m_TapPosX;
					
					float Goal = m_MenuCurrentX + m_DistanceX;
					
					// The strip's x is clamped between Bound minus 2 and 2. Free throws only has
					// slots 0 to 3, so its limit is -45 instead of -92.
					float Bound = -92;
					
					if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows)
						Bound = -45;
						
					Goal = Mathf.Max(Bound - 2, Goal);
					Goal = Mathf.Min(2, Goal);
					if(!m_SwipedStages)
						m_StagesMenu.transform.localPosition = new Vector3(Goal, 0, 0);
				}
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			
			// Moving more than 0.1 counts as a swipe. No movement at all counts as a tap and sets
			// m_Stopped. A move of 0.1 or less leaves m_Stopped as it was.
			if(Mathf.Abs(m_StagesMenu.transform.localPosition.x - m_MenuCurrentX) > 0.1f && m_Slide)
			{
				m_Stopped = false;
				m_SwipedStages = true;
			}
			else if(m_StagesMenu.transform.localPosition.x == m_MenuCurrentX)
			{
				m_Stopped = true;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 100))
			{
				if(m_SwipedStages && m_Slide)
				{
					m_MenuCurrentX = m_StagesMenu.transform.localPosition.x;
					
					m_DistanceX = hit.point.x - m_TapPosX;
					
					// Example: a 6-unit drag held for 0.4 s gives m_SlideTimer 3 and a speed of 2.
					m_SlideSpeed = Mathf.Abs(m_DistanceX / m_SlideTimer);
					m_SlideTimer = 0;
					
					// Dragging right goes to the previous slot and dragging left to the next, one
					// slot per swipe however long the drag.
					if(m_DistanceX > 0)
					{
						CheckpointPosition--;
						m_DistanceX = -1;
					}
					else
					{
						CheckpointPosition++;
						m_DistanceX = +1;
					}
					
					CheckpointPosition = Mathf.Max(0, CheckpointPosition);
					
					if(TigerManager.Instance.CurrentMode == TigerManager.GameMode.FreeThrows)
						CheckpointPosition = Mathf.Min(3, CheckpointPosition);
					else
						CheckpointPosition = Mathf.Min(6, CheckpointPosition);
					
					
					m_SlideTarget = new Vector3(CheckpointPosition * -15.0f, 0, 0);
					
					MenuManager.Instance.SelectedCheckpoint = CheckpointPosition;
					
					if(CheckpointPosition == 5)
						MenuManager.Instance.SelectedCheckpoint = 6;
					if(CheckpointPosition == 6) 
						MenuManager.Instance.SelectedCheckpoint = 8;
					// Steps back to the nearest checkpoint whose start score the high score has
					// reached, so a swipe never selects a locked stage.
					while(Account.Instance.Highscore < Stage[MenuManager.Instance.SelectedCheckpoint].StartScore)
						MenuManager.Instance.SelectedCheckpoint--;

				}
				else
				{
					//Swap to Ball Select Menu
					if(hit.collider.tag == "MenuBalls")
					{
						AudioManager.Instance.PlayClick();
						
						ActivateCheckpoints(false);
						ClickedOnBall = true;
						MenuManager.Instance.CurrentAction = MenuManager.MenuAction.GoToBalls;
						return;
					}
					
					//Select the Checkpoint whose sign was pressed
					for(int i = 0; i < 11; i++)
					{
						
						// Signs of locked stages do nothing when tapped.
						if(hit.collider.name == "SIGN" + i && Account.Instance.Highscore >= Stage[i].StartScore)
						{
							AudioManager.Instance.PlayClick();
							MenuManager.Instance.SelectedCheckpoint = i;
							SendBackToMain();
						}
					}
					
					//Deal with which Cover is pressed and what that means for the menu state
					for(int a = 0; a < 5; a++)
					{
						if(hit.collider.name == "COVERCOL_" + a)
						{
							// The parent's name tells which of the four stages the tapped cover
							// belongs to.
							for(int i = 0; i < 4; i++)
							{
								if(hit.collider.transform.parent.name == "STAGE_COVERS_" + i)
								{
									switch(TigerManager.Instance.CurrentMode)
									{
										case(TigerManager.GameMode.HighScore):
										case(TigerManager.GameMode.InGameChallenge):
										{
											m_ClickedStage = i;
											// Cover a shows world a + 5i; its place in the order
											// is where that world stands in Worlds.
											m_ClickedWorld = Stage[i].Worlds.IndexOf(a + (5 * i));
											
											// Tapping the world that is already first selects the
											// stage and returns to the main menu, without
											// rearranging.
											if(m_ClickedWorld == 0)
											{
												AudioManager.Instance.PlayClick();
												MenuManager.Instance.SelectedCheckpoint = i;
												SendBackToMain(); 
											}
											else if(m_Stopped)
											{
												AudioManager.Instance.PlayClick();
												
												m_ArrangeWorlds = true;
												
												m_RestoreButton.SetActive(true);
											}
											
											break;
										}
										case(TigerManager.GameMode.FreeThrows):
										{
											AudioManager.Instance.PlayClick();
											AudioManager.Instance.Play(AudioManager.GameAudio.Reload, 0);
											
											TigerManager.Instance.Paused = false;
											// Free throws starts the game directly at world a + 5i
											// from level 0 and stops any slide.
											TigerManager.Instance.CurrentWorld = a + (5 * i);
											MenuManager.Instance.SelectedCheckpoint = i;
											TigerManager.Instance.CurrentLevel = 0;
											
											m_SwipedStages = false;
											m_Slide = false;
											
											CameraManager.Instance.SetState(CameraManager.State.GoToGame);
											
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
