/*
 * Runs a 30-ball collection menu: shelves the player swipes between and taps to pick a ball, plus
 * a factory where 500 coins buys a random draw by rarity. Init must run first; it loads the
 * unlocked list and names through SetupBalls, finds the scene objects, builds the rarity lists and
 * places a colored box over each locked ball. After that, Update runs each frame and runs only one
 * of the box reveal, a fade into the factory, a fade back out, or input handling. Each animation
 * is a timer stepped through phases by marker values such as 1.01, 2 and 3, and m_UnlockedBalls is
 * the state they all read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that is not a MonoBehaviour, so its owner has to call Init once and
/// then call Update every frame.
/// </summary>
public class BallManager
{
	//Balls have a normal, rare and epic rarity
	//Normal: 90% drop chance
	//Rare: 8% drop chance
	//Epic: 2% drop chance

	private static BallManager s_Instance = null;
	/// <summary>
	/// Root of the whole menu; Init moves it to the origin and deactivates it when setup ends.
	/// </summary>
	public GameObject BallMenu;

	//ball rarity
	public enum Class
		{
			Normal,
			Rare,
			Epic
		}

		/// <summary>
		/// Parent of the shelf balls and boxes; swiping moves its local x, clamped to the range -18
		/// to 1.
		/// </summary>
		private GameObject m_Balls;

		/// <summary>
		/// Shelf page, clamped to 0 or 1; the slide target x is -17 * m_Index, so either 0 or -17.
		/// </summary>
		private int m_Index;
		/// <summary>
		/// Slide phase timer: 0 to 1 is the overshoot, 1.01 to 2 the settle, and reaching 2 resets
		/// it to 0.
		/// </summary>
		private float m_SlideLerpTimer;
		/// <summary>
		/// Set on release to |distance / m_SlideTimer|; it drives how fast both slide phases
		/// advance.
		/// </summary>
		private float m_SlideSpeed;
		/// <summary>
		/// World-x drag offset from the tap point; its sign picks the page direction and the
		/// overshoot side.
		/// </summary>
		private float m_DistanceX;
		private float m_TapPosX;
		/// <summary>
		/// Grows by deltaTime * 10 per held frame, so one second of holding gives 10.
		/// </summary>
		private float m_SlideTimer;
		/// <summary>
		/// Shelf x when a drag starts, later reset to the start point of each slide phase.
		/// </summary>
		private float m_CurrentPos;
		/// <summary>
		/// Shared by GoToFactory and GoBack, which never run in the same frame because Update picks
		/// one.
		/// </summary>
		private float m_LerpTimer;
		/// <summary>
		/// Set on release when the shelf moved more than 0.1; while true, Slide animates the shelf
		/// and dragging does not move it.
		/// </summary>
		private bool m_SwipedShelf;
		private Vector3 m_SlideTarget;
		private bool m_Slide;
		/// <summary>
		/// A ball was tapped on press; the selection is applied on release.
		/// </summary>
		private bool m_ChoseBall;
		/// <summary>
		/// Decides whether the Button opens the factory or buys a draw.
		/// </summary>
		private bool m_InBallFactory;

		private Vector3[] m_BallPositions;
		private GameObject[] m_DisplayBalls;
		private GameObject[] m_Boxes;
		/// <summary>
		/// Ball number to name; the same names are used to find display objects and to match tapped
		/// colliders.
		/// </summary>
		private string[] m_BallNames;

		/// <summary>
		/// m_DoubleRake is the text on the DoubleBall object and shows the rakeback amount.
		/// </summary>
		private tk2dTextMesh m_BallClass,m_BallName,m_BallNew,m_DoubleRake;

		public bool WentToCoins = false;
		private GameObject m_ButtonCylinder;
		/// <summary>
		/// Result of the last draw, read by BringBox, CheckIfNewBall and DiscoverBall.
		/// </summary>
		private int m_DrawnBallIndex;
		/// <summary>
		/// Last tapped shelf ball; it stays 0 until a tap, and every release rescales
		/// m_DisplayBalls[m_BallIndex].
		/// </summary>
		private int m_BallIndex;
		/// <summary>
		/// Last accepted draw; it starts at 0, which is in no rarity list.
		/// </summary>
		private int m_PreviousBallIndex;

		private GameObject m_BallFactory, m_ButtonHud, m_Shelves, m_MainButton;
		private ParticleSystem m_BallParticles;

		//lists
		private List<int> m_UnlockedBalls; //indices of all the unlocked balls
		private List<int> m_RareBalls;
		private List<int> m_EpicBalls;
		private List<int> m_NormalBalls;

		/// <summary>
		/// While either flag is set, Update runs the matching fade instead of CheckInput.
		/// </summary>
		private bool m_GoToFactory,m_GoBack;
		/// <summary>
		/// CurrentName and CurrentBallNum are written by DrawBall only when the factory menu is not
		/// the current menu.
		/// </summary>
		public string CurrentName;
		public int CurrentBallNum;

		private GameObject m_DoubleBalls;
		/// <summary>
		/// Coins owed for drawing an owned ball; paid and cleared when the box animation ends.
		/// </summary>
		private int m_Rakeback;

		/// <summary>
		/// Creates the instance on first access.
		/// </summary>
		public static BallManager Instance
		{
			get
			{
				if(s_Instance == null)
				{
					s_Instance = new BallManager();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// SetupBalls must come first because m_BallNames and m_UnlockedBalls are used below.
		/// </summary>
		public void Init()
		{

			BallMenu = GameObject.Find("CONSTANTS/BALL_MENU");
			BallMenu.transform.position = Vector3.zero;


			// Fills the unlocked list from the account and sets the name table.
			SetupBalls();

			//Add normals

			m_NormalBalls = new List<int>();
			m_RareBalls = new List<int>();
			m_EpicBalls = new List<int>();
			
			//balls
			//0 default ball
			//1-3 epic (3 balls)
			//4-11 normal (8 balls)
			//12 rare (1 ball)
			//13-15 normal (3 balls)
			//16 rare (1 ball)
			//17-23 normal (7 balls)
			//24-26 rare (3 balls)
			//27-29 normal (3 balls)
			
			for (int i = 1; i < 4; i++) {
				// Epic indices 1 to 3. The loops give 21 normal balls, 12 and 16 plus 24 to 26 are
				// the 5 rares, and 0 is in no list, so DrawBall never yields it.
				m_EpicBalls.Add(i);
			}
			for (int i = 4; i < 12; i++) {
				m_NormalBalls.Add(i);
			}
			for (int i = 13; i < 16; i++) {
				m_NormalBalls.Add(i);
			}
			for (int i = 17; i < 24; i++) {
				m_NormalBalls.Add(i);
			}
			for (int i = 27; i < 30; i++) {
				m_NormalBalls.Add(i);
			}
			
			m_RareBalls.Add(12);
			m_RareBalls.Add(16);
			m_RareBalls.Add(24);
			m_RareBalls.Add(25);
			m_RareBalls.Add(26);

			
			//Get Elements

			m_BallClass = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/Class").GetComponent<tk2dTextMesh>();
			m_BallName = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/Name").GetComponent<tk2dTextMesh>();
			m_BallNew = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/New").GetComponent<tk2dTextMesh>();

			m_Shelves = GameObject.Find("CONSTANTS/BALL_MENU/Selves/");
			m_Balls = GameObject.Find("CONSTANTS/BALL_MENU/Selves/Balls");
			m_BallParticles = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/BallParticles").GetComponent<ParticleSystem>();
			m_ButtonCylinder = GameObject.Find("CONSTANTS/BALL_MENU/Button/ButtonCylinder");

			m_BallFactory = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory");
			m_ButtonHud = GameObject.Find("CONSTANTS/BALL_MENU/Button/coins");
			m_MainButton = GameObject.Find("CONSTANTS/BALL_MENU/Button/");
			m_DoubleBalls = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/DoubleBall");
			// The DoubleBall label and factory panels stay hidden until the factory opens.
			m_DoubleRake = m_DoubleBalls.GetComponent<tk2dTextMesh>();
			m_DoubleBalls.SetActive(false);
			m_BallFactory.SetActive(false);
			m_ButtonHud.SetActive(false);



			//Initialise Arrays
			m_DisplayBalls = new GameObject[30];
			m_Boxes = new GameObject[30];

			for (int i = 0; i < m_DisplayBalls.Length; i++) {
				// m_DisplayBalls[i] ends up as the scene object named m_BallNames[i].
				m_DisplayBalls[i] = GameObject.Find(m_BallNames[i]);
			}
			
			//Position all balls

			m_BallPositions = new Vector3[30];

			// Balls 0 to 3 sit in a 2x2 block at x -25 and -23, y 2.2 and -0.8, each under a
			// yellow box.
			m_BallPositions[0] = new Vector3(-25f,2.2f,-4.5f);
			m_BallPositions[1] = new Vector3(-25f,-0.8f,-4.5f);
			m_BallPositions[2] = new Vector3(-23f,-0.8f,-4.5f);
			m_BallPositions[3] = new Vector3(-23f,2.2f,-4.5f);

			for (int i = 0; i < 4; i++) {
				m_Boxes[i] = Object.Instantiate(Resources.Load("Prefabs/BoxYellow")) as GameObject;
				m_Boxes[i].transform.parent = m_Balls.transform;
				m_Boxes[i].transform.position = m_BallPositions[i];
			}

			// Top row holds balls 4 to 16 from x -20 in steps of 2, so ball 16 lands at -20 + 12 *
			// 2 = 4; 12 and 16 get blue boxes.
			float ballX = -20f;
			for (int i = 4; i < 17; i++) {
				m_BallPositions[i] = new Vector3(ballX,2.2f,-4.5f);
				ballX += 2f;

				if(i == 12 || i == 16) {
					m_Boxes[i] = Object.Instantiate(Resources.Load("Prefabs/BoxBlue")) as GameObject;
					m_Boxes[i].transform.parent = m_Balls.transform;
					m_Boxes[i].transform.position = m_BallPositions[i];
				}
				else {
					m_Boxes[i] = Object.Instantiate(Resources.Load("Prefabs/BoxGreen")) as GameObject;
					m_Boxes[i].transform.parent = m_Balls.transform;
					m_Boxes[i].transform.position = m_BallPositions[i];
				}
			}
			
			// Bottom row holds balls 17 to 29 on the same x steps at y -0.8; 24 to 26 get blue
			// boxes.
			ballX = -20f;
			for (int i = 17; i < 30; i++) {
				m_BallPositions[i] = new Vector3(ballX,-0.8f,-4.5f);
				ballX += 2f;

				if(i == 24 || i == 25 || i == 26) {
					m_Boxes[i] = Object.Instantiate(Resources.Load("Prefabs/BoxBlue")) as GameObject;
					m_Boxes[i].transform.parent = m_Balls.transform;
					m_Boxes[i].transform.position = m_BallPositions[i];
				}
				else {
					m_Boxes[i] = Object.Instantiate(Resources.Load("Prefabs/BoxGreen")) as GameObject;
					m_Boxes[i].transform.parent = m_Balls.transform;
					m_Boxes[i].transform.position = m_BallPositions[i];
				}
			}

			//deactivate part of ball display depending on what balls are unlocked

			for (int i = 0; i < m_UnlockedBalls.Count; i++) 
			{
				// Hiding the box reveals an owned ball; a duplicate index just hides the same box
				// again.
				m_Boxes[m_UnlockedBalls[i]].SetActive(false);
			}

			// With all 30 owned, the draw button is hidden.
			if(m_UnlockedBalls.Count == 30) {
				m_MainButton.SetActive(false);
			}


			//factory box
			m_FactoryBoxes = new GameObject[3];

			// Order is green, blue, yellow, matching the Normal, Rare and Epic slots DrawBall
			// reads at 0, 1 and 2.
			m_FactoryBoxes[0] = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/BoxGreen");
			m_FactoryBoxes[1] = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/BoxBlue");
			m_FactoryBoxes[2] = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/BoxYellow");

			for (int i = 0; i < m_FactoryBoxes.Length; i++) {
				m_FactoryBoxes[i].SetActive(false);
			}

			BallMenu.SetActive(false);
			// Signals GameManager that ball setup finished.
			GameManager.BallsDone = true;
		}

		public void SetupBalls()
		{
			m_UnlockedBalls = new List<int>();
			// Ball 0 is unlocked every time, whatever the account holds.
			m_UnlockedBalls.Add(0);
			
			
			//store balls unlocked in a string
			string balls = Account.Instance.GetBallsDiscovered();

			// For example "5,12," gives 5 and 12; RemoveEmptyEntries drops the empty piece after
			// the trailing comma, and a non-numeric entry makes int.Parse throw.
			string[] entries = balls.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < entries.Length; i++) {
				m_UnlockedBalls.Add(int.Parse(entries[i]));
			}
			
			//create balls in each specific order
			m_BallNames = new string[30] {"Tiger","Cosmic","Alien","Bouncy",
				"FootBall","BeachBall","BasketBall","TennisBall",
				"YinYang","WoodBall","Watermelon","Smiley",
				"BabyMonster","GrassBall","RedStripes","10-Ball",
				"BlueMonkey","9-Ball","Candy","StarBall",
				"Pumpkin","Checkers","BaseBall","StoneBall",
				"Pirate","EyeBall","DiscoBall","8-Ball","TennisBallDirty","GolfBall"};
		}

		/// <summary>
		/// Adds any missing index from 0 to 29 to the in-memory list only; boxes and the account
		/// are left unchanged.
		/// </summary>
		public void UnlockAll()
		{
			for (int i = 0; i < 30; i++) {
				if (!m_UnlockedBalls.Contains(i)) {
					m_UnlockedBalls.Add(i);
				}
			}
		}

		/// <summary>
		/// Persists through Account, then records m_DrawnBallIndex in memory.
		/// </summary>
		private void DiscoverBall(string ballIndexText)
		{
			Account.Instance.SetBallDiscovered(ballIndexText);
			m_UnlockedBalls.Add(m_DrawnBallIndex);
			Account.Instance.UncoverBall();
		}
		
		/// <summary>
		/// Slide and the shop update run alongside whichever single branch below is taken.
		/// </summary>
		public void Update()
		{

			//Sliding code
			if(BallMenu.activeSelf)
			{
				if(m_SwipedShelf) {
					Slide();
				}
			}

			if(m_BallFactory.activeSelf) {
				ShopManager.Instance.Update();
			}

			// Priority runs box reveal, then the fade in, then the fade out, so input is ignored
			// during any of them.
			if(BringingBox) {
				BringBox();
			}
			else if(m_GoToFactory) {
				GoToFactory();
			}
			else if(m_GoBack) {
				GoBack();
			}
			else {
				CheckInput();
			}
		}

		/// <summary>
		/// Swaps the shelves for the factory view, moves the main ball and moves the coin total
		/// under the visible menu.
		/// </summary>
		public void OpenFactory(bool open)
		{
			m_InBallFactory = open;


			m_ButtonHud.SetActive(open);
			m_Shelves.SetActive(!open);
			m_BallFactory.SetActive(open);

			if(open)
			{
				MenuManager.Instance.MainBall.transform.position = new Vector3(-21f, 0.75f,-4.5f);
				MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.BallFactory;
				ShopManager.Instance.TotalCoins.transform.parent = BallManager.Instance.BallMenu.transform;
				ShopManager.Instance.RefreshMoney();
				m_DoubleBalls.SetActive(false);
			}
			else {
				// Closing cancels a running box reveal partway through.
				m_BoxTimer = 0f;
				BringingBox = false;
				MenuManager.Instance.MainBall.transform.position = new Vector3(-21f, -4.6f,-4.5f);
				MenuManager.Instance.CurrentMenu = MenuManager.OpenMenu.Balls;
				ShopManager.Instance.TotalCoins.transform.parent = ShopManager.Instance.Store.transform;
			}

			// Clears the reveal texts in both directions.
			m_BallClass.text = string.Empty;
			m_BallName.text = string.Empty;
			m_BallNew.text = string.Empty;
		}
		
		/// <summary>
		/// Handles press, hold and release separately; a swipe, a ball tap and a button tap are
		/// told apart on release.
		/// </summary>
		private void CheckInput()
		{
			//Sliding
			if(Input.GetMouseButtonDown(0))
			{
				// Each press resets the slide state, cutting off any running Slide.
				m_SlideTimer = 0f;
				m_SlideLerpTimer = 0f;
				m_SwipedShelf = false;
				
				Ray tempRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				if(Physics.Raycast(tempRay, out hit, 100f)) {
					
					if(hit.collider.name == "Button") {
						// Pushes the button cylinder down to -5.15; the release restores it to -5.
						m_ButtonCylinder.transform.localPosition = new Vector3(m_ButtonCylinder.transform.localPosition.x,-5.15f,m_ButtonCylinder.transform.localPosition.z);
					}

					// Slider, balls and boxes all start a drag; any other hit clears m_Slide.
					if(hit.collider.name == "Slider" || hit.collider.tag == "Ball" || hit.collider.name.Contains("Box")) 
					{      
						m_Slide = true;
						m_TapPosX = hit.point.x;
						m_CurrentPos = m_Balls.transform.localPosition.x;
						
						if(hit.collider.tag == "Ball") 
						{
							TigerManager.Instance.SelectedRandom = false;
							AudioManager.Instance.Play(AudioManager.GameAudio.Bubble,1f);
							// Tap feedback scale; the release sets 1.15 on
							// m_DisplayBalls[m_BallIndex].
							hit.collider.transform.localScale = new Vector3(1.3f,1.3f,1.3f);

							//get index


							for (int i = 0; i < m_BallNames.Length; i++) {	
								// Finds the index by name; with no match m_BallIndex keeps its old
								// value.
								if(hit.collider.name == m_BallNames[i]) {
									m_BallIndex = i;
									break;
								}
							}

							m_ChoseBall = true;
						}	
						
					}
					else
					{
						m_Slide = false;
					}
				}
			}
			
			if(Input.GetMouseButton(0))
			{
				Ray tempRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				if(Physics.Raycast(tempRay, out hit, 100f) && m_Slide == true) 
				{
					m_SlideTimer += Time.deltaTime*10f;
					m_DistanceX = hit.point.x - m_TapPosX;
					
					// Example: tap at x 3 with the shelf at -5, pointer now at 1, so distance -2
					// and target -7, then clamped to the range -18 to 1.
					float targetPos = m_CurrentPos + m_DistanceX;
					
					targetPos = Mathf.Max(-18f, targetPos);
					targetPos = Mathf.Min(1f, targetPos);
					
					if(!m_SwipedShelf) {
						m_Balls.transform.localPosition = new Vector3(targetPos, 0,0);
					}
				}
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				// Movement of 0.1 or less counts as a tap, not a swipe.
				if(Mathf.Abs(m_Balls.transform.localPosition.x - m_CurrentPos) > 0.1f && m_Slide == true) {
					m_SwipedShelf = true;
				}

				m_DisplayBalls[m_BallIndex].transform.localScale = new Vector3(1.15f,1.15f,1.15f);
				
				m_ButtonCylinder.transform.localPosition = new Vector3(m_ButtonCylinder.transform.localPosition.x,-5f,m_ButtonCylinder.transform.localPosition.z);
				
				//Switch to the chosen ball and set colours depending on its class
				if(m_ChoseBall)
				{
					m_ChoseBall = false;
					AudioManager.Instance.Play(AudioManager.GameAudio.Bubble,1.5f);
					TigerManager.Instance.BallName = m_BallNames[m_BallIndex];
					TigerManager.Instance.SwitchedBall = true;
					MenuManager.Instance.SwitchMenuBall(TigerManager.Instance.BallName);

					// Balls 0 to 3 get gold text and palette 8, the rares get blue and palette 1,
					// and the rest get palette 0 with the class color left as it was.
					if(m_BallIndex == 0 || m_BallIndex == 1 || m_BallIndex == 2 || m_BallIndex == 3) {
						m_BallClass.color = new Color(1f,0.75f,0f,1f);
						TransitionManager.Instance.ChangeColours(8);
					}
					else if(m_BallIndex == 12 || m_BallIndex == 16 || m_BallIndex == 24 || m_BallIndex == 25 || m_BallIndex == 26) {
						m_BallClass.color = Color.blue;
						TransitionManager.Instance.ChangeColours(1);
					}
					else {
						TransitionManager.Instance.ChangeColours(0);
					}
				}
				
				//Resetting slide values
				Ray tempRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				if(Physics.Raycast(tempRay, out hit, 100f))
				{
					// Example: distance -6 with m_SlideTimer 3 gives speed 2 and moves to page 1
					// (target -17); a positive distance moves back toward page 0.
					if(m_SwipedShelf && m_Slide == true) {
						m_CurrentPos = m_Balls.transform.localPosition.x;
						
						m_DistanceX = hit.point.x - m_TapPosX;
						m_SlideSpeed = Mathf.Abs(m_DistanceX/m_SlideTimer);
						m_SlideTimer = 0f;
						
						
						if(m_DistanceX > 0) {
							m_Index--;
							m_Index = Mathf.Max(0,m_Index);
							
						}
						else {
							m_Index++;
							m_Index = Mathf.Min(1,m_Index);
						}
						
						m_SlideTarget = new Vector3(-17*m_Index,0f,0f);
					}
					else if(hit.collider.name == "TOTALCOINS") {		
						AudioManager.Instance.PlayClick();
						WentToCoins = true;
						ShopManager.Instance.GoToCoinShop = true;
					}
					else if(hit.collider.name == "Random") {				
						// Random mode is flagged only when more than ball 0 is owned, but the menu
						// ball switches to "Random" in every case.
						if(m_UnlockedBalls.Count > 1) {
							TigerManager.Instance.SelectedRandom = true;
							TigerManager.Instance.SwitchedBall = true;
							Debug.Log("RANDOM");
						}

						m_BallClass.text = string.Empty;
						TransitionManager.Instance.ChangeColours(0);

						MenuManager.Instance.SwitchMenuBall("Random");
					}
					else if(hit.collider.name == "Button") {

						AudioManager.Instance.PlayClick();
						
						if(!m_InBallFactory) {
							m_GoToFactory = true;
						}
						else {
							// A draw costs 500; short of that, the coin display zooms and nothing
							// else happens.
							if(Account.Instance.Money < 500) {
								ShopManager.Instance.ZoomMoney();
								return;
							}
							else {
								// Money is taken before the draw.
								AudioManager.Instance.Play(AudioManager.GameAudio.BallDrums,0f);
								Account.Instance.RemoveMoney(500);							
								DrawBall();
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Also sets CurrentClass as a side effect.
		/// </summary>
		public string GetBallName(int ball)
		{
			CurrentClass = GetBallClass(ball);
			return m_BallNames[ball];
		}

		/// <summary>
		/// Linear search of each list; unlisted numbers such as 0 fall through to Normal.
		/// </summary>
		public Class GetBallClass(int ball) {

			for (int i = 0; i < m_NormalBalls.Count; i++) {
				if(m_NormalBalls[i] == ball) {
					Debug.Log("normal");
					return Class.Normal;
				}
			}

			for (int i = 0; i < m_RareBalls.Count; i++) {
				if(m_RareBalls[i] == ball) {
					Debug.Log("rare");
					return Class.Rare;
				}
			}

			for (int i = 0; i < m_EpicBalls.Count; i++) {
				if(m_EpicBalls[i] == ball) {
					Debug.Log("epic");
					return Class.Epic;
				}
			}

			return Class.Normal;
		}

		//Determine chance (100 - 90 - 8 - 2)
		//Draw the ball
		
		public void DrawBall()
		{

			// Random.Range with ints excludes the top, giving 0 to 99: 98 and 99 are Epic (2%), 90
			// to 97 Rare (8%) and 0 to 89 Normal (90%), then a uniform pick within the tier.
			int rand = Random.Range(0,100);
			int ind = 0;

			//EPIC
			if(rand >= 98) 
			{
				ind = Random.Range(0,m_EpicBalls.Count);
				m_DrawnBallIndex = m_EpicBalls[ind];
				m_CurrentBox = m_FactoryBoxes[2];
				CurrentClass = Class.Epic;
			}
			else if(rand >= 90 && rand < 98) 
			{
				ind = Random.Range(0,m_RareBalls.Count);
				m_DrawnBallIndex = m_RareBalls[ind];
				m_CurrentBox = m_FactoryBoxes[1];
				CurrentClass = Class.Rare;
			} 
			else if(rand < 90) 
			{
				ind = Random.Range(0,m_NormalBalls.Count);
				m_DrawnBallIndex = m_NormalBalls[ind];
				m_CurrentBox = m_FactoryBoxes[0];
				CurrentClass = Class.Normal;
			}


			// Repeating the previous draw triggers a fresh recursive draw.
			if(m_DrawnBallIndex == m_PreviousBallIndex) {
				DrawBall();
				return;
			}

			// While fewer than 7 entries are owned (ball 0 included), owned balls are redrawn, so
			// early draws are all new.
			if(m_UnlockedBalls.Count  < 7) {
				for (int i = 0; i < m_UnlockedBalls.Count; i++) {				
					if(m_UnlockedBalls[i] == m_DrawnBallIndex) {			
						DrawBall();
						return;
					}
				}
			}
			

			m_PreviousBallIndex = m_DrawnBallIndex;

			//Going to the ball factory then switch 
			if(MenuManager.Instance.CurrentMenu == MenuManager.OpenMenu.BallFactory) {
				switch (CurrentClass) {
				case Class.Normal:
					TransitionManager.Instance.ChangeColours(0);
					break;
				case Class.Rare:
					TransitionManager.Instance.ChangeColours(1);
					break;
				case Class.Epic:
					TransitionManager.Instance.ChangeColours(8);
					break;
				}
				BringingBox = true;
			}
			else {
				CurrentName = m_BallNames[m_DrawnBallIndex];
				CurrentBallNum = m_DrawnBallIndex;
			}
		}
		
		/// <summary>
		/// The display object's name equals m_BallNames[ball], so this selects the drawn ball.
		/// </summary>
		private void SwitchBall(int ball)
		{
			TigerManager.Instance.SwitchedBall = true;
			TigerManager.Instance.BallName = m_DisplayBalls[ball].name;
			
			MenuManager.Instance.SwitchMenuBall(TigerManager.Instance.BallName);
			
			MenuManager.Instance.MainBall.transform.position = new Vector3(-21f, 0.75f,-4.5f);
			TigerManager.Instance.SelectedRandom = false;
		}
		
		//Animation stuff
		
		private void Slide()
		{
			//The initial snap to the left or right
			if(m_SlideLerpTimer == 0)
			{
				// When the shelf is already outside 0 to -17, the overshoot is skipped and the
				// settle starts from m_CurrentPos.
				if(m_Balls.transform.localPosition.x > 0f || m_Balls.transform.localPosition.x < -17) 
				{
					m_SlideLerpTimer = 1.01f;
				}
			}
			
			if(m_SlideLerpTimer < 1f)
			{
				// The rate slows as the timer grows: with speed 2.5 it is 2.5 at the start and 2.5
				// - 0.5 * 2 = 1.5 at the halfway point, since (int) truncates 2.5 to 2.
				m_SlideLerpTimer = Mathf.Min(1f,m_SlideLerpTimer + Time.deltaTime * (m_SlideSpeed - (m_SlideLerpTimer * (int)m_SlideSpeed)));
				
				if(m_DistanceX > 0) {
					// Overshoots one unit past the target on the swipe side, then the settle phase
					// pulls back.
					m_Balls.transform.localPosition = Vector3.Lerp(new Vector3(m_CurrentPos, 0,0), new Vector3(m_SlideTarget.x + 1f,0,0), m_SlideLerpTimer);
				}
				else {
					m_Balls.transform.localPosition = Vector3.Lerp(new Vector3(m_CurrentPos, 0,0), new Vector3(m_SlideTarget.x - 1f,0,0), m_SlideLerpTimer);
				}
			}
			
			// Mathf.Min makes exactly 1 reachable; the new m_CurrentPos makes the settle start
			// from the overshoot point.
			if(m_SlideLerpTimer == 1f) 
			{
				m_SlideLerpTimer = 1.01f;
				m_CurrentPos = m_Balls.transform.localPosition.x;
			}
			
			if(m_SlideLerpTimer > 1f) 
			{
				m_SlideLerpTimer = Mathf.Min(2f,m_SlideLerpTimer + Time.deltaTime * m_SlideSpeed);
				m_Balls.transform.localPosition = Vector3.Lerp(new Vector3(m_CurrentPos, 0,0), new Vector3(m_SlideTarget.x,0,0), m_SlideLerpTimer - 1f);
			}
			
			// Done, so the next press can drag the shelf freely again.
			if(m_SlideLerpTimer == 2f) 
			{
				m_SlideLerpTimer = 0f;
				m_SwipedShelf = false;
				m_Slide = false;
			}
		}
		
		/// <summary>
		/// Reveal timer: 0 to 1 the box enters, 1.01 to 2 a pause, 2 the reveal, 2.01 to 3 the
		/// pop-in, and 3 the finish.
		/// </summary>
		private float m_BoxTimer;
		/// <summary>
		/// Set by DrawBall and cleared at the finish or by OpenFactory(false).
		/// </summary>
		public bool BringingBox;
		/// <summary>
		/// Green, blue and yellow boxes inside the factory, picked by rarity.
		/// </summary>
		private GameObject[] m_FactoryBoxes;
		private GameObject m_CurrentBox;
		public Class CurrentClass;
		
		private void BringBox()
		{
			// First frame only: show the box at double size.
			if(m_BoxTimer == 0) {
				m_CurrentBox.SetActive(true);
				m_CurrentBox.transform.localScale = new Vector3(2f,2f,2f);
			}
			
			if(m_BoxTimer < 1f) 
			{
				m_BoxTimer = Mathf.Min(1f,m_BoxTimer + Time.deltaTime * 2f);

				// Rate 2 makes this take about 0.5 s: the box moves from x -35 to -21 while the
				// main ball leaves toward x -5.
				m_CurrentBox.transform.position = Vector3.Lerp(new Vector3(-35f, 1f,-4.5f), new Vector3(-21f, 1f,-4.5f),m_BoxTimer);
				MenuManager.Instance.MainBall.transform.position = Vector3.Lerp(new Vector3(-21f, 0.75f,-4.5f), new Vector3(-5f, 0.75f,-4.5f),m_BoxTimer);

				m_BallClass.scale = Vector3.Lerp(Vector3.one, Vector3.zero, m_BoxTimer);
				m_BallName.scale = Vector3.Lerp(Vector3.one, Vector3.zero, m_BoxTimer);
				m_BallNew.scale = Vector3.Lerp(Vector3.one, Vector3.zero, m_BoxTimer);
				// The HUD shrinks 1.5 times faster and hits zero near timer 0.67, since Lerp
				// clamps t above 1.
				m_ButtonHud.transform.localScale = Vector3.Lerp(new Vector3(1.6f,1.6f,1f), Vector3.zero, m_BoxTimer * 1.5f);

				m_DoubleBalls.transform.localScale = Vector3.Lerp(   Vector3.one * 1.5f, Vector3.zero, m_BoxTimer);

			}
			
			if(m_BoxTimer == 1f) 
			{
				// The main ball is hidden and moved back to its spot for the reveal.
				m_BoxTimer = 1.01f;
				
				MenuManager.Instance.MainBall.SetActive(false);
				MenuManager.Instance.MainBall.transform.position = new Vector3(-21f, 0.75f,-4.5f);
			}
			
			if(m_BoxTimer > 1f && m_BoxTimer < 2f)
			{
				// A pause of about 0.66 s at rate 1.5.
				m_BoxTimer = Mathf.Min(2f,m_BoxTimer + Time.deltaTime * 1.5f);
			}
			
			if(m_BoxTimer == 2f) 
			{
				m_BallName.text = m_BallNames[m_DrawnBallIndex];
				switch (CurrentClass) {
				case Class.Normal:
					m_BallClass.text = string.Empty;
					m_BallParticles.startColor = new Color(0f,1f,0.5f,1f);
					break;
				case Class.Rare:
					m_BallClass.text = "Rare!";
					m_BallClass.color = Color.blue;
					m_BallParticles.startColor = new Color(0f,1f,1f,1f);
					break;
				case Class.Epic:
					m_BallClass.text = "EPIC!";
					m_BallClass.color = new Color(1f,0.75f,0f,1f);
					m_BallParticles.startColor = new Color(1f,0.75f,0f,1f);
					break;
				}
				

				m_BallParticles.Play();

				SwitchBall(m_DrawnBallIndex);
				
				// The timer is advanced before CheckIfNewBall, which sets the New text and
				// rakeback the pop-in then shows.
				m_BoxTimer = 2.01f;
				CheckIfNewBall(m_DrawnBallIndex);
			}
			
			if(m_BoxTimer > 2f) 
			{
				// The pop-in takes about 0.33 s at rate 3 while the box shrinks away.
				m_BoxTimer = Mathf.Min(3f,m_BoxTimer + Time.deltaTime * 3f);

				m_BallClass.scale = Vector3.Lerp(Vector3.zero, Vector3.one, m_BoxTimer - 2f);
				m_BallName.scale = Vector3.Lerp(Vector3.zero, Vector3.one, m_BoxTimer - 2f);
				m_BallNew.scale = Vector3.Lerp(Vector3.zero, Vector3.one, m_BoxTimer - 2f);

				m_CurrentBox.transform.localScale = Vector3.Lerp(new Vector3(2f,2f,2f), Vector3.zero, m_BoxTimer - 2f);
				m_ButtonHud.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1.6f,1.6f,1f), m_BoxTimer - 2f);

				m_DoubleBalls.transform.localScale = Vector3.Lerp(Vector3.zero,   Vector3.one * 1.5f,  m_BoxTimer - 2f);
			}
			
			if(m_BoxTimer == 3f) 
			{
				m_BoxTimer = 0f;
				BringingBox = false;
				m_CurrentBox.SetActive(false);

				if(m_UnlockedBalls.Count == 30) {
					m_MainButton.SetActive(false);
				}

				// Rakeback is paid only after the animation ends.
				if(m_Rakeback > 0) {
					Account.Instance.AddMoney(m_Rakeback);
					ShopManager.Instance.HandleTransactionHud(m_Rakeback);
					m_Rakeback = 0;
				}

			}
		}
		
		/// <summary>
		/// Returns false for an owned ball and sets the rakeback label; otherwise marks the ball
		/// new, saves it and uncovers its shelf slot.
		/// </summary>
		public bool CheckIfNewBall(int ballNum) 
		{
			for (int i = 0; i < m_UnlockedBalls.Count; i++) 
			{
				if(m_UnlockedBalls[i] == ballNum) {
					m_BallNew.text = string.Empty;
					
					GiveRakeBack();
					m_DoubleBalls.SetActive(true);

					return false;
				}
			}

			m_BallNew.text = "New!";

			// DiscoverBall adds m_DrawnBallIndex, not ballNum, to the unlocked list. BringBox passes
			// m_DrawnBallIndex here, so the two are the same value.
			DiscoverBall(string.Empty + ballNum);
			// The shelf box for the new ball disappears at once.
			m_Boxes[ballNum].SetActive(false);

			m_DoubleBalls.SetActive(false);

			return true;
			
		}

		/// <summary>
		/// The rakeback is 100, 500 or 2000 coins by CurrentClass.
		/// </summary>
		private void GiveRakeBack() {
			switch (CurrentClass) {
			case Class.Normal:
				m_DoubleRake.text = "+100";
				m_Rakeback = 100;
				break;
			case Class.Rare:
				m_DoubleRake.text = "+500";
				m_Rakeback = 500;
				break;
			case Class.Epic:
				m_DoubleRake.text = "+2000";
				m_Rakeback = 2000;
				break;
			}
		}

		/// <summary>
		/// Fades to black in about 0.14 s at rate 7, swaps to the factory while hidden, then fades
		/// back in.
		/// </summary>
		private void GoToFactory() {

			if(m_LerpTimer < 1f) 
			{
				m_LerpTimer = Mathf.Min(1f,m_LerpTimer + Time.deltaTime * 7f);
				CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0f,0f,0f,0),Color.black, m_LerpTimer);
			}
			
			if(m_LerpTimer == 1f) 
			{
				// Moving to 1.1 marks the fade-in half so OpenFactory runs once.
				m_LerpTimer = 1.1f;
				OpenFactory(true);
				
			}
			
			if(m_LerpTimer > 1f) 
			{
				m_LerpTimer = Mathf.Min(2f,m_LerpTimer + Time.deltaTime * 7f);
				CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black,new Color(0f,0f,0f,0), m_LerpTimer - 1f);
			}
			
			if(m_LerpTimer == 2f) {
				m_GoToFactory = false;
				m_LerpTimer = 0f;
			}
		}

		/// <summary>
		/// Mirror of GoToFactory that closes the factory at full black.
		/// </summary>
		private void GoBack() {
			

			if(m_LerpTimer < 1f) 
			{
				m_LerpTimer = Mathf.Min(1f,m_LerpTimer + Time.deltaTime * 7f);
				CameraManager.Instance.CameraTexture.color = Color.Lerp(new Color(0f,0f,0f,0),Color.black, m_LerpTimer);
			}
			
			if(m_LerpTimer == 1f) 
			{
				OpenFactory(false);
				m_LerpTimer = 1.1f;
			}
			
			if(m_LerpTimer > 1f) 
			{
				m_LerpTimer = Mathf.Min(2f,m_LerpTimer + Time.deltaTime * 7f);
				CameraManager.Instance.CameraTexture.color = Color.Lerp(Color.black,new Color(0f,0f,0f,0), m_LerpTimer - 1f);
			}
			
			if(m_LerpTimer == 2f) {
				m_GoBack = false;
				m_LerpTimer = 0f;
			}
		}

		/// <summary>
		/// Picks uniformly from the unlocked entries, ball 0 included; a duplicated index is picked
		/// more often.
		/// </summary>
		public string GetRandomBall() {
			int rand = UnityEngine.Random.Range(0,m_UnlockedBalls.Count);
			rand = m_UnlockedBalls[rand];
			return m_BallNames[rand];
		}

		/// <summary>
		/// The count includes the default ball 0.
		/// </summary>
		public int GetNumOfBalls() {
			return m_UnlockedBalls.Count;
		}

		/// <summary>
		/// From the next frame Update runs GoBack, and input waits until it ends.
		/// </summary>
		public void ReturnFromFactory() {
			m_GoBack = true;
		}
	}
