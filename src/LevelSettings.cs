/*
 * Builds static lookup tables for a 20-by-5 grid indexed by world and level: basket positions,
 * per-level Vector4 values in AutoGoal, and four ball-start spot tables. The constructor fills the
 * tables in a fixed order, then marks alternate spots as discovered by matching their names
 * against the account's comma-separated list. GetBallPosition picks a spot on each call according
 * to the game mode. In high-score mode it chooses at random among spots unlocked by the current
 * score, and it reports a newly reached alternate spot to the account and the HUD. All of this
 * lives in static fields, so every caller shares one state and each new construction rebuilds it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The tables are static but are filled by the instance constructor, so at least one LevelSettings
/// must be created before any member below is read; until then the arrays are null.
/// </summary>
public class LevelSettings {

	/// <summary>
	/// Basket coordinates indexed [world, level], 20 worlds by 5 levels, replaced wholesale each
	/// time a LevelSettings is constructed.
	/// </summary>
	public static Vector2[,] BasketPosition;
	/// <summary>
	/// Per-level values stored as Vector4; SetAutoGoals shows which components are set for each
	/// entry.
	/// </summary>
	public static Vector4[,] AutoGoal;
	/// <summary>
	/// Four spot tables: index 0 is the default ball start, and 1 to 3 are the alternates
	/// GetBallPosition can switch to.
	/// </summary>
	public static Spots[] Spot;
	 
	#region Constructor
	
	/// <summary>
	/// Each call rebuilds every table, which resets all Discovered flags to false before they are
	/// reloaded from the account below.
	/// </summary>
	public LevelSettings()
	{
		// Order matters: SetBallPositions allocates Spot and copies spot 0 into spots 1-3,
		// SetSecondBallPositions overrides some copies and assigns names from the differences, and
		// the discovery loop needs those names. Baskets and auto goals do not depend on the
		// others.
		SetBasketPositions();
		SetBallPositions();
		SetSecondBallPositions();
		SetAutoGoals();

		// RemoveEmptyEntries drops blanks caused by leading, trailing or doubled commas, so an
		// empty account string yields an empty array and nothing is marked.
		string[] NewSpots = Account.Instance.GetSpotsDiscovered().Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		
		// Spot 0 is skipped because it has no Name or Discovered arrays. Each stored entry is
		// compared with all 300 named slots. A repeated entry just sets the same flag again.
		for (int s = 1; s <= 3; s++)
		{
			for (int i = 0; i < 20; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					for (int p = 0; p < NewSpots.Length; p++)
					{
						// A slot whose Name is null, because its position equals spot 0, can never
						// match, since empty entries were removed.
						if (NewSpots[p] == Spot[s].Name[i,j])
						{
							Spot[s].Discovered[i,j] = true;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only informs the account; the in-memory Discovered flag is set separately by GetBallPosition
	/// right after this call.
	/// </summary>
	private static void DiscoverSpot (string name)
	{
		Account.Instance.SetSpotDiscovered(name);
	}
	
	/// <summary>
	/// Spot index picked by the most recent GetBallPosition call in any mode; InGameChallenge mode
	/// reuses it. Starts at the default 0.
	/// </summary>
	private static int m_CachedPos;
	private static int m_Iterator;

	/// <summary>
	/// Each array is [world, level]. Spot 0 allocates only Pos, while spots 1 to 3 also get
	/// Discovered and Name.
	/// </summary>
	public struct Spots
	{
		public Vector2[,] Pos;
		public bool[,] Discovered;
		/// <summary>
		/// Set to "world.level.spot", for example "4.4.2", only where the slot's position differs
		/// from spot 0; otherwise null.
		/// </summary>
		public string[,] Name;
	}
	
	/// <summary>
	/// Valid for world 0-19 and level 0-4; other indices throw IndexOutOfRangeException. The call
	/// has side effects: it overwrites m_CachedPos and in high-score mode may record a discovery,
	/// so two calls for one placement can roll different spots.
	/// </summary>
	public static Vector2 GetBallPosition(int world, int level)
	{
		int spotIndex;
		// Spot 0 = original position
		if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.HighScore)
		{	
			// Score tier: each full 100 points unlocks one more alternate spot, so 250 gives tier
			// 2 because integer division truncates.
			int currentNewSpot = HUDManager.Instance.CurrentScore / 100;
			
			// Unity's integer Random.Range excludes its max, so the pick is 0 to min(3, tier). For
			// example, score 50 gives Range(0,1), always 0; score 250 gives Range(0,3), so 0, 1 or
			// 2; at 300 and above the cap of 4 allows 0 to 3.
			spotIndex = Random.Range(0, Mathf.Min(4, currentNewSpot + 1));
			// At exactly 100 the draw between 0 and 1 is overridden, so that throw always uses
			// spot 1.
			if (HUDManager.Instance.CurrentScore == 100) spotIndex = 1;

			if (spotIndex != 0)
			{
				// An alternate spot above the current tier is kept only if it was discovered
				// earlier; otherwise the ball falls back to spot 0.
				if (currentNewSpot < spotIndex)
				{
					if (!Spot[spotIndex].Discovered[world, level]) spotIndex = 0;
				}
				else
				{
					// The flag limits discovery to once per slot, and slots whose position equals
					// spot 0 are never counted, which also keeps their null Name from reaching
					// DiscoverSpot. Such a slot is still used and simply returns spot 0's
					// position.
					if(!Spot[spotIndex].Discovered[world, level] && Spot[spotIndex].Pos[world, level] != Spot[0].Pos[world, level])
					{
						// The account entry is written before the local flag is set, and AddSpot
						// and NewSpot fire only once for each newly found slot.
						DiscoverSpot(Spot[spotIndex].Name[world, level]);
						Spot[spotIndex].Discovered[world, level] = true;
						Account.Instance.AddSpot();
						HUDManager.Instance.NewSpot = true;
					}
				}
			}
		}
		else if (TigerManager.Instance.CurrentMode == TigerManager.GameMode.InGameChallenge)
		{
			// Returns to whichever index the previous call chose, possibly one picked in
			// high-score mode; on first use it is 0.
			spotIndex = m_CachedPos;
		}
		else spotIndex = 0;
		
		// Cached in every mode, including the default 0 for other modes, and before the
		// level-editor shortcut below.
		m_CachedPos = spotIndex;
		
		// The level editor always gets this fixed start, but spot selection, caching and any
		// discovery above have already run.
		if (GameManager.LevelEditor) return new Vector2(-3.0f,-4.0f);
		
		// Slots that SetSecondBallPositions did not override hold the same Vector2 as spot 0,
		// because SetBallPositions copied it.
		return Spot[spotIndex].Pos[world,level];
	}
	
	/// <summary>
	/// Rows are worlds and columns are levels, the same [world, level] layout as the spot tables
	/// and AutoGoal.
	/// </summary>
	private void SetBasketPositions()
	{
		// A fresh array, so any earlier edits to BasketPosition are discarded when a new
		// LevelSettings is built.
		BasketPosition = new Vector2[20,5];
		BasketPosition[0,0] = new Vector2(8f, -5.2f);
		BasketPosition[0,1] = new Vector2(8f, -1.5f);
		BasketPosition[0,2] = new Vector2(7.8f, -5.2f);
		BasketPosition[0,3] = new Vector2(7.8f, -5.2f);
		BasketPosition[0,4] = new Vector2(0f, -5.2f);
		
		BasketPosition[1,0] = new Vector2(8f, -5.2f);
		BasketPosition[1,1] = new Vector2(8f, -5.2f);
		BasketPosition[1,2] = new Vector2(-1.0f, -5.2f);
		BasketPosition[1,3] = new Vector2(7.8f, -5.2f);
		BasketPosition[1,4] = new Vector2(-4f, -5.2f);
		
		BasketPosition[2,0] = new Vector2(7.5f, -6.2f);
		BasketPosition[2,1] = new Vector2(4f, -1.5f);
		BasketPosition[2,2] = new Vector2(4f, -1.5f);
		BasketPosition[2,3] = new Vector2(5f, -6.2f);
		BasketPosition[2,4] = new Vector2(7.3f, -2.6f);
		
		BasketPosition[3,0] = new Vector2(2.5f, -5.2f);
		BasketPosition[3,1] = new Vector2(3.8f, -5.2f);
		BasketPosition[3,2] = new Vector2(4f, -5.2f);
		BasketPosition[3,3] = new Vector2(-2.2f, -5.2f);
		BasketPosition[3,4] = new Vector2(7.7f, -5.2f);
		
		BasketPosition[4,0] = new Vector2(6f, -7f);
		BasketPosition[4,1] = new Vector2(7.8f, -7f);
		BasketPosition[4,2] = new Vector2(1f, -7f);
		BasketPosition[4,3] = new Vector2(7.8f, -7f);
		BasketPosition[4,4] = new Vector2(1f, -7f);

		BasketPosition[5,0] = new Vector2(-6.5f, -5.2f);
		BasketPosition[5,1] = new Vector2(-6.5f, -2.2f);
		BasketPosition[5,2] = new Vector2(0f, -5.2f);
		BasketPosition[5,3] = new Vector2(7.6f, -5.2f);
		BasketPosition[5,4] = new Vector2(3.5f, -5.2f);
		
		BasketPosition[6,0] = new Vector2(7.9f, -5.2f);
		BasketPosition[6,1] = new Vector2(7.8f, -5.2f);
		BasketPosition[6,2] = new Vector2(7.8f, -5.2f);
		BasketPosition[6,3] = new Vector2(7.8f, -5.2f);
		BasketPosition[6,4] = new Vector2(5f, -5.2f);

		BasketPosition[7,0] = new Vector2(7.8f, -5.2f);
		BasketPosition[7,1] = new Vector2(5.5f, -5.2f);
		BasketPosition[7,2] = new Vector2(8f, -5.2f);
		BasketPosition[7,3] = new Vector2(4f, -5.2f);
		BasketPosition[7,4] = new Vector2(5.7f, -5.2f);

		BasketPosition[8,0] = new Vector2(5f, -7.2f);
		BasketPosition[8,1] = new Vector2(-4f, -7.2f);
		BasketPosition[8,2] = new Vector2(8f, -7.2f);
		BasketPosition[8,3] = new Vector2(-7f, -7.2f);
		BasketPosition[8,4] = new Vector2(0f, -7.2f);

		BasketPosition[9,0] = new Vector2(5f, -3.5f);
		BasketPosition[9,1] = new Vector2(6.5f, -2.5f);
		BasketPosition[9,2] = new Vector2(7.3f, -3.5f);
		BasketPosition[9,3] = new Vector2(-1.7f, -3f);
		BasketPosition[9,4] = new Vector2(6f, -4f);
		
		BasketPosition[10,0] = new Vector2(0f, -7f);
		BasketPosition[10,1] = new Vector2(-4f, -7f);
		BasketPosition[10,2] = new Vector2(8f, -7f);
		BasketPosition[10,3] = new Vector2(8f, -7f);
		BasketPosition[10,4] = new Vector2(0f, -7f);

		BasketPosition[11,0] = new Vector2(0f, 0f);
		BasketPosition[11,1] = new Vector2(0f, 0f);
		BasketPosition[11,2] = new Vector2(0f, 0f);
		BasketPosition[11,3] = new Vector2(0f, 0f);
		BasketPosition[11,4] = new Vector2(0f, 0f);
			
		BasketPosition[12,0] = new Vector2(8f, -5f);
		BasketPosition[12,1] = new Vector2(8f, -1f);
		BasketPosition[12,2] = new Vector2(-7.5f, -2f);
		BasketPosition[12,3] = new Vector2(8f, -5f);
		BasketPosition[12,4] = new Vector2(8f, -1f);
		
		BasketPosition[13,0] = new Vector2(8.8f, -7.7f);
		BasketPosition[13,1] = new Vector2(-4.8f, -7.7f);
		BasketPosition[13,2] = new Vector2(0.756f, -7.7f);
		BasketPosition[13,3] = new Vector2(0f, -7.7f);
		BasketPosition[13,4] = new Vector2(9f, -7.7f);

		BasketPosition[14,0] = new Vector2(8f, -5.2f);
		BasketPosition[14,1] = new Vector2(8f, -5.2f);
		BasketPosition[14,2] = new Vector2(5f, -5.2f);
		BasketPosition[14,3] = new Vector2(8f, -5.2f);
		BasketPosition[14,4] = new Vector2(0f, -5.2f);
		
		BasketPosition[15,0] = new Vector2(8f, -5.2f);
		BasketPosition[15,1] = new Vector2(0f, -5.2f);
		BasketPosition[15,2] = new Vector2(8f, -5.2f);
		BasketPosition[15,3] = new Vector2(8f, -5.2f);
		BasketPosition[15,4] = new Vector2(8f, -5.2f);
		
		BasketPosition[16,0] = new Vector2(7.8f, -7.2f);
		BasketPosition[16,1] = new Vector2(7.8f, -7.2f);
		BasketPosition[16,2] = new Vector2(4.6f, -7.2f);
		BasketPosition[16,3] = new Vector2(7.8f, -7.2f);
		BasketPosition[16,4] = new Vector2(2.75f, -5f);
		
		BasketPosition[17,0] = new Vector2(-7f, -8.5f);
		BasketPosition[17,1] = new Vector2(8.2f, -8.5f);
		BasketPosition[17,2] = new Vector2(0f, -8.5f);
		BasketPosition[17,3] = new Vector2(4f, -8.5f);
		BasketPosition[17,4] = new Vector2(-7.2f, -8.5f);
		
		BasketPosition[18,0] = new Vector2(7.5f, -7.2f);
		BasketPosition[18,1] = new Vector2(7.5f, -7.2f);
		BasketPosition[18,2] = new Vector2(7.5f, -7.2f);
		BasketPosition[18,3] = new Vector2(7.5f, -7.2f);
		BasketPosition[18,4] = new Vector2(7.5f, -7.2f);

		BasketPosition[19,0] = new Vector2(7.5f, -6f);
		BasketPosition[19,1] = new Vector2(5.5f, -6f);
		BasketPosition[19,2] = new Vector2(-6.5f, -6f);
		BasketPosition[19,3] = new Vector2(-4f, -6f);
		BasketPosition[19,4] = new Vector2(8f, -6f);
	}
	#endregion
	
	#region Set positions
	/// <summary>
	/// Fills spot 0, the default start for each [world, level], then starts spots 1-3 as copies so
	/// that SetSecondBallPositions only has to write the slots that differ.
	/// </summary>
	private void SetBallPositions()
	{
		// Spots is a struct held in an array, so Spot[n].Pos = ... writes into the array element
		// itself; doing the same through a local copy of the struct would not update Spot.
		Spot = new Spots[4];
		Spot[0].Pos = new Vector2[20,5];
		Spot[1].Pos = new Vector2[20,5];
		Spot[1].Name = new string[20,5];
		Spot[1].Discovered = new bool[20,5];
		
		Spot[2].Pos = new Vector2[20,5];
		Spot[2].Name = new string[20,5];
		Spot[2].Discovered = new bool[20,5];
		
		Spot[3].Pos = new Vector2[20,5];
		Spot[3].Name = new string[20,5];
		Spot[3].Discovered = new bool[20,5];
		// World 0
		Spot[0].Pos[0,0] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[0,1] = new Vector2(-5.45f, -4f);
		Spot[0].Pos[0,2] = new Vector2(-2.5f, -4f);
		Spot[0].Pos[0,3] = new Vector2(-5f, -4f);
		Spot[0].Pos[0,4] = new Vector2(5f, -4f);
		
		// World 1
		Spot[0].Pos[1,0] = new Vector2(-6.25f, -4f);
		Spot[0].Pos[1,1] = new Vector2(1f, -4f);
		Spot[0].Pos[1,2] = new Vector2(5.8f, -4f);
		Spot[0].Pos[1,3] = new Vector2(-3f, -4f);
		Spot[0].Pos[1,4] = new Vector2(0.7f, -4f);
		// World 2
		Spot[0].Pos[2,0] = new Vector2(-7.4f, -4f);
		Spot[0].Pos[2,1] = new Vector2(-1f, -4f);
		Spot[0].Pos[2,2] = new Vector2(-5.57f, -4f);
		Spot[0].Pos[2,3] = new Vector2(-7.7f, -4f);
		Spot[0].Pos[2,4] = new Vector2(-5f, -4f);
		
		// World 3
		Spot[0].Pos[3,0] = new Vector2(-2.5f, -4f);
		Spot[0].Pos[3,1] = new Vector2(7.5f, -4f);
		Spot[0].Pos[3,2] = new Vector2(-5f, -4f);
		Spot[0].Pos[3,3] = new Vector2(1.5f, -4f);
		Spot[0].Pos[3,4] = new Vector2(-2.3f, -4f);
		
		// World 4
		Spot[0].Pos[4,0] = new Vector2(-6.5f, -4f);
		Spot[0].Pos[4,1] = new Vector2(-6f, -4f);
		Spot[0].Pos[4,2] = new Vector2(-6f, -4f);
		Spot[0].Pos[4,3] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[4,4] = new Vector2(-6f, -4f);
		
		// World 5
		Spot[0].Pos[5,0] = new Vector2(1f, -4f);
		Spot[0].Pos[5,1] = new Vector2(-4.5f, -4f);
		Spot[0].Pos[5,2] = new Vector2(-5f, -4f);
		Spot[0].Pos[5,3] = new Vector2(-4.5f, -4f);
		Spot[0].Pos[5,4] = new Vector2(-2f, -4f);

		// World 6
		Spot[0].Pos[6,0] = new Vector2(-4f, -4f);
		Spot[0].Pos[6,1] = new Vector2(-4f, -4f);
		Spot[0].Pos[6,2] = new Vector2(-1.5f, -4f);
		Spot[0].Pos[6,3] = new Vector2(0f, -4f);
		Spot[0].Pos[6,4] = new Vector2(0.5f, -4f);
		
		// World 7
		Spot[0].Pos[7,0] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[7,1] = new Vector2(-5.6f, -4f);
		Spot[0].Pos[7,2] = new Vector2(-2f, -4f);
		Spot[0].Pos[7,3] = new Vector2(8f, -4f);
		Spot[0].Pos[7,4] = new Vector2(-7.8f, -4f);
		
		// World 8
		Spot[0].Pos[8,0] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[8,1] = new Vector2(5.5f, -4f);
		Spot[0].Pos[8,2] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[8,3] = new Vector2(5.5f, -4f);
		Spot[0].Pos[8,4] = new Vector2(-5.5f, -4f);
		
		// World 9
		Spot[0].Pos[9,0] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[9,1] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[9,2] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[9,3] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[9,4] = new Vector2(-5.5f, -4f);
		
		// World 10
		Spot[0].Pos[10,0] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[10,1] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[10,2] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[10,3] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[10,4] = new Vector2(-7.5f, -4f);

		// World 11
		Spot[0].Pos[11,0] = new Vector2(-7.5f, -1f);
		Spot[0].Pos[11,1] = new Vector2(-7.5f, -1f);
		Spot[0].Pos[11,2] = new Vector2(-7.5f, -1f);
		Spot[0].Pos[11,3] = new Vector2(-7.5f, -1f);
		Spot[0].Pos[11,4] = new Vector2(-7.5f, -1f);
		
		// World 12
		Spot[0].Pos[12,0] = new Vector2(-6.85f, -0.5f);
		Spot[0].Pos[12,1] = new Vector2(8f, -0.5f);
		Spot[0].Pos[12,2] = new Vector2(0f, -0.5f);
		Spot[0].Pos[12,3] = new Vector2(-7f, -0.5f);
		Spot[0].Pos[12,4] = new Vector2(-6.85f, -0.5f);

		// World 13
		Spot[0].Pos[13,0] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[13,1] = new Vector2(4f, -4f);
		Spot[0].Pos[13,2] = new Vector2(-7.8f, -4.4f);
		Spot[0].Pos[13,3] = new Vector2(-3.5f, -4f);
		Spot[0].Pos[13,4] = new Vector2(-6f, -4f);
		
		// World 14
		Spot[0].Pos[14,0] = new Vector2(2.5f, -4f);
		Spot[0].Pos[14,1] = new Vector2(-5.5f, -4f);
		Spot[0].Pos[14,2] = new Vector2(-4.5f, -4f);
		Spot[0].Pos[14,3] = new Vector2(-5f, -4f);
		Spot[0].Pos[14,4] = new Vector2(-7.5f, -4f);

		// World 15
		Spot[0].Pos[15,0] = new Vector2(-6.5f, -4f);
		Spot[0].Pos[15,1] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[15,2] = new Vector2(-7f, -4f);
		Spot[0].Pos[15,3] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[15,4] = new Vector2(-7.5f, -4f);
		
		// World 16
		Spot[0].Pos[16,0] = new Vector2(-0.3f, -4f);
		Spot[0].Pos[16,1] = new Vector2(-2f, -4.5f);
		Spot[0].Pos[16,2] = new Vector2(0f, -4f);
		Spot[0].Pos[16,3] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[16,4] = new Vector2(-3.5f, -4f);
		
		// World 17
		Spot[0].Pos[17,0] = new Vector2(-4.5f, 2f);
		Spot[0].Pos[17,1] = new Vector2(-6f, 2.2f);
		Spot[0].Pos[17,2] = new Vector2(-6.5f, 2.2f);
		Spot[0].Pos[17,3] = new Vector2(-6.5f, 2.2f);
		Spot[0].Pos[17,4] = new Vector2(-6.5f, -1f);
		
		// World 18
		Spot[0].Pos[18,0] = new Vector2(-7.5f, -2f);
		Spot[0].Pos[18,1] = new Vector2(-7.5f, -2f);
		Spot[0].Pos[18,2] = new Vector2(-7.5f, -2f);
		Spot[0].Pos[18,3] = new Vector2(-7.5f, -2f);
		Spot[0].Pos[18,4] = new Vector2(-7.5f, -2f);

		// World 19
		Spot[0].Pos[19,0] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[19,1] = new Vector2(-7.5f, -4f);
		Spot[0].Pos[19,2] = new Vector2(6f, -4f);
		Spot[0].Pos[19,3] = new Vector2(5.75f, -4f);
		Spot[0].Pos[19,4] = new Vector2(-7.5f, -4f);
		
		// Same positions
		for (int i = 0; i < 20; i++)
		{
			// Vector2 is a struct, so each copy is an independent value, and later overrides of
			// one spot leave spot 0 and the other spots unchanged.
			for (int j = 0; j < 5; j++)
			{
				Spot[1].Pos[i,j] = Spot[0].Pos[i,j];
				Spot[2].Pos[i,j] = Spot[0].Pos[i,j];
				Spot[3].Pos[i,j] = Spot[0].Pos[i,j];
			}
		}
	}
	#endregion
	#region Set second ball positions
	/// <summary>
	/// Must run after SetBallPositions. It overrides selected slots of spots 1-3 with alternate
	/// starts, then names the slots that now differ from spot 0; untouched slots stay nameless and
	/// undiscoverable.
	/// </summary>
	private void SetSecondBallPositions()
	{
		// World 0
		Spot[1].Pos[0,3] = new Vector2(2f, -4f);
		
		// World 1
		Spot[1].Pos[1,1] = new Vector2(-6f, -4f);
		Spot[1].Pos[1,2] = new Vector2(8.5f, -4f);
		
		// World 2
		Spot[1].Pos[2,1] = new Vector2(7.4f, -2.5f);
		Spot[1].Pos[2,2] = new Vector2(5.6f, 1f);
		
		// World 3
		Spot[1].Pos[3,0] = new Vector2(6f, -4f);
		Spot[1].Pos[3,1] = new Vector2(0f, -4f);
		Spot[1].Pos[3,2] = new Vector2(0f, -4f);
		Spot[1].Pos[3,3] = new Vector2(-7f, -4f);
		Spot[1].Pos[3,4] = new Vector2(-7.5f, -4f);

		// World 4
		Spot[1].Pos[4,2] = new Vector2(7f, -4f);
		Spot[1].Pos[4,3] = new Vector2(2f, -4f);
		Spot[1].Pos[4,4] = new Vector2(5f, -4f);
		
		// For [4,4], spots 1 and 2 differ from spot 0 while spot 3 keeps the default.
		Spot[2].Pos[4,4] = new Vector2(-2f, -4f);
		
		// World 5
		Spot[1].Pos[5,0] = new Vector2(-4f, -4f);
		Spot[1].Pos[5,2] = new Vector2(7f, -4f);
		Spot[1].Pos[5,3] = new Vector2(0f, -4f);
		Spot[1].Pos[5,4] = new Vector2(6f, -4f);

		// World 6
		Spot[2].Pos[6,0] = new Vector2(-7.7f, -4f);
		Spot[2].Pos[6,1] = new Vector2(1f, -4f);
		Spot[2].Pos[6,3] = new Vector2(-5f, -4f);
		Spot[2].Pos[6,4] = new Vector2(-7f, -4f);
		
		Spot[1].Pos[6,0] = new Vector2(0f, -4f);
		Spot[1].Pos[6,1] = new Vector2(-7.9f, -4f);
		Spot[1].Pos[6,2] = new Vector2(-3f, 2f);
		Spot[1].Pos[6,3] = new Vector2(-5f, 2f);
		Spot[1].Pos[6,4] = new Vector2(-1.5f, 2f);
		
		// World 7
		Spot[2].Pos[7,3] = new Vector2(-7f, -4f);
		Spot[2].Pos[7,4] = new Vector2(7.5f, -4f);
		
		Spot[1].Pos[7,0] = new Vector2(5f, -4f);
		Spot[1].Pos[7,1] = new Vector2(1f, -4f);
		Spot[1].Pos[7,2] = new Vector2(-7f, -4f);
		Spot[1].Pos[7,3] = new Vector2(6f, -4f);
		Spot[1].Pos[7,4] = new Vector2(0f, -4f);
		
		// World 8
		Spot[2].Pos[8,4] = new Vector2(7.5f, -4f);
		
		Spot[1].Pos[8,0] = new Vector2(0, -4f);
		Spot[1].Pos[8,1] = new Vector2(0f, -4f);
		Spot[1].Pos[8,2] = new Vector2(0f, -4f);
		Spot[1].Pos[8,3] = new Vector2(0f, -4f);
		Spot[1].Pos[8,4] = new Vector2(-7.5f, -4f);

		// World 9
		Spot[1].Pos[9,0] = new Vector2(7f, -4f);
		Spot[2].Pos[9,0] = new Vector2(1f, -4f);
		Spot[1].Pos[9,1] = new Vector2(-2f, -4f);
		Spot[2].Pos[9,1] = new Vector2(4f, -4f);
		Spot[1].Pos[9,2] = new Vector2(0f, -4f);
		Spot[2].Pos[9,2] = new Vector2(7f, -4f);
		Spot[1].Pos[9,3] = new Vector2(8f, -4f);
		Spot[1].Pos[9,4] = new Vector2(0f, -4f);

		// World 10
		Spot[1].Pos[10,0] = new Vector2(4f, -4f);
		Spot[2].Pos[10,0] = new Vector2(7.5f, -4f);
		
		Spot[1].Pos[10,1] = new Vector2(0f, -4f);
		Spot[2].Pos[10,1] = new Vector2(4f, -4f);
		
		Spot[1].Pos[10,2] = new Vector2(0f, -4f);
		Spot[2].Pos[10,2] = new Vector2(4f, -4f);
		
		Spot[1].Pos[10,3] = new Vector2(0f, -4f);
		// For [10,3], spot 3 is set while spot 2 keeps spot 0's value, so only a pick of 1 or 3
		// moves the ball here.
		Spot[3].Pos[10,3] = new Vector2(4f, -4f);

		Spot[1].Pos[10,4] = new Vector2(-4f, -4f);
		Spot[2].Pos[10,4] = new Vector2(4f, -4f);

		// World 12
		Spot[1].Pos[12,3] = new Vector2(0f, 2f);
		Spot[2].Pos[12,3] = new Vector2(-6.8f, 2f);
		// For [12,4], only spot 3 differs; a pick of 1 or 2 returns spot 0's position and is never
		// recorded as a discovery.
		Spot[3].Pos[12,4] = new Vector2(-6.8f, 2f);
		
		// World 13
		Spot[1].Pos[13,1] = new Vector2(8f, -4f);
		Spot[1].Pos[13,2] = new Vector2(-4f, 1f);
		Spot[1].Pos[13,3] = new Vector2(3.5f, -4f);
		
		// World 14
		Spot[1].Pos[14,4] = new Vector2(5f, -4f);

		// World 15
		Spot[1].Pos[15,0] = new Vector2(-3f, -4f);
		Spot[1].Pos[15,1] = new Vector2(-3f, -4f);
		Spot[2].Pos[15,1] = new Vector2(3f, -4f);
		Spot[1].Pos[15,2] = new Vector2(-2f, -4f);
		Spot[1].Pos[15,3] = new Vector2(-3.5f, -4f);

		// World 16
		Spot[1].Pos[16,0] = new Vector2(7.5f, -1f);
		Spot[1].Pos[16,1] = new Vector2(-7.5f, -4.5f);
		Spot[1].Pos[16,2] = new Vector2(8f, -1f);
		Spot[2].Pos[16,2] = new Vector2(7f, -4f);
		Spot[1].Pos[16,3] = new Vector2(-7.5f, -1f);
		Spot[1].Pos[16,4] = new Vector2(-7f, -4f);
		Spot[2].Pos[16,4] = new Vector2(6f, -4f);
		
		// World 17
		Spot[1].Pos[17,0] = new Vector2(3f, 2f);
		Spot[1].Pos[17,1] = new Vector2(-2f, 2.2f);
		Spot[2].Pos[17,1] = new Vector2(4f, 2.2f);
		Spot[1].Pos[17,2] = new Vector2(-2f, 2.2f);
		Spot[2].Pos[17,2] = new Vector2(2f, 2.2f);
		Spot[1].Pos[17,3] = new Vector2(-2f, 2.2f);
		Spot[2].Pos[17,3] = new Vector2(6f, 2.2f);
		Spot[3].Pos[17,3] = new Vector2(2f, 2.2f);
		
		// World 18
		Spot[1].Pos[18,0] = new Vector2(4.9f, -2f);
		Spot[1].Pos[18,1] = new Vector2(4.7f, -2f);
		Spot[1].Pos[18,2] = new Vector2(4f, -2f);
		Spot[1].Pos[18,3] = new Vector2(-4f, -2f);
		Spot[2].Pos[18,3] = new Vector2(3f, -2f);
		Spot[1].Pos[18,4] = new Vector2(4f, -2f);
		Spot[2].Pos[18,4] = new Vector2(-4f, -2f);

		// World 19
		Spot[1].Pos[19,0] = new Vector2(-4f, -4f);
		Spot[2].Pos[19,0] = new Vector2(-4f, 0f);
		Spot[1].Pos[19,1] = new Vector2(-5.5f, -4f);
		Spot[2].Pos[19,1] = new Vector2(8f, -4f);
		Spot[1].Pos[19,2] = new Vector2(4f, -2f);
		Spot[1].Pos[19,3] = new Vector2(-1.5f, 3.5f);
		Spot[2].Pos[19,3] = new Vector2(-7.5f, -4f);
		Spot[1].Pos[19,4] = new Vector2(0f, -4f);
		
		// Example: Spot[2].Pos[4,4] is (-2,-4) against spot 0's (-6,-4), so it becomes "4.4.2",
		// while Spot[3].Pos[4,4] was never overridden and keeps a null name.
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				for (int s = 1; s < 4; s++)
				{
					// This is the same Vector2 inequality test GetBallPosition uses before
					// discovering, so a slot has a name exactly when it can be discovered.
					if (Spot[s].Pos[i,j] != Spot[0].Pos[i,j])
					{
						// The leading empty string turns the + chain into string concatenation of
						// the ints. The format must match the entries stored in the account, or
						// the constructor's lookup finds nothing.
						Spot[s].Name[i,j] = "" + i + "." + j + "." + s;
					}
				}
			}
		}
	}
	#endregion
	
	#region AutoGoals
	/// <summary>
	/// Each entry is converted implicitly to Vector4. A Vector2 leaves z and w at 0, and a Vector3
	/// sets z and leaves w at 0, so w is 0 in every entry.
	/// </summary>
	private void SetAutoGoals() 
	{
		// A fresh 20x5 array; every [world, level] slot below is written, so none keeps the
		// default all-zero value.
		AutoGoal = new Vector4[20,5];
		// World 0
		AutoGoal[0,0] = new Vector2(1245.9f, 2671.8f);
		AutoGoal[0,1] = new Vector2(1355.7f, 3044.9f);
		AutoGoal[0,2] = new Vector2(1402.9f, 3008.5f);
		AutoGoal[0,3] = new Vector2(1158.176f, 3182.061f);
		AutoGoal[0,4] = new Vector2(1207.281f, 2711.598f);

		// World 1
		AutoGoal[1,0] = new Vector2(2491.064f, 1214.973f);
		AutoGoal[1,1] = new Vector2(1041.3f, 3024.2f);
		AutoGoal[1,2] = new Vector2(-900.2f, 3359.7f);
		AutoGoal[1,3] = new Vector2(1940.178f, 3648.944f);
		AutoGoal[1,4] = new Vector2(2301.5f, 2383.2f);
		
		// World 2
		AutoGoal[2,0] = new Vector2(1713.9f, 3514f);
		AutoGoal[2,1] = new Vector2(589.2f, 3341.2f);
		AutoGoal[2,2] = new Vector2(1037.9f, 3873.5f);
		AutoGoal[2,3] = new Vector2(1588.6f, 2268.7f);
		AutoGoal[2,4] = new Vector2(63.9f, 3659.3f);

		// World 3
		AutoGoal[3,0] = new Vector2(356.7567f, 2905.551f);
		AutoGoal[3,1] = new Vector2(782.1841f, 2558.408f);
		AutoGoal[3,2] = new Vector2(-1145.121f, 3745.521f);
		AutoGoal[3,3] = new Vector2(2054.915f, 3864.733f);
		AutoGoal[3,4] = new Vector2(-2129.065f, 3687.648f);
		
		// World 4
		AutoGoal[4,0] = new Vector2(1611.281f, 2301.148f);
		// Written as a Vector3, so its third value is stored in z, unlike the Vector2 entries
		// around it.
		AutoGoal[4,1] = new Vector3(2049.415f, 2049.415f, 0.860f);
		AutoGoal[4,2] = new Vector2(783.0895f, 2561.369f);
		AutoGoal[4,3] = new Vector3(1095.666f, 2854.306f, 1.3467f);
		AutoGoal[4,4] = new Vector3(2315.479f, 1744.839f, 0.495f);
		
		
		// World 5
		AutoGoal[5,0] = new Vector2(1620.87f, 2807.43f);
		AutoGoal[5,1] = new Vector2(1687.023f, 3172.829f);
		AutoGoal[5,2] = new Vector2(-1582.119f, 2345.589f);
		AutoGoal[5,3] = new Vector2(-2435.25f, 2902.217f);
		AutoGoal[5,4] = new Vector2(-1782.835f, 2201.619f);

		// World 6 
		AutoGoal[6,0] = new Vector2(1449.956f, 2845.7f);
		AutoGoal[6,1] = new Vector2(2207.918f, 2930.007f);
		AutoGoal[6,2] = new Vector2(1225.862f, 2887.949f);
		AutoGoal[6,3] = new Vector2(-1811.95f, 3407.782f);
		AutoGoal[6,4] = new Vector2(-674.754f, 3174.469f);
		
		// World 7
		AutoGoal[7,0] = new Vector2(1291.134f, 3195.668f);
		AutoGoal[7,1] = new Vector3(1119.822f, 2638.134f, 1.756f);
		AutoGoal[7,2] = new Vector3(1165.54f, 2287.501f, 1.55f);
		AutoGoal[7,3] = new Vector3(-1066.487f, 3282.312f, 0.580f);
		AutoGoal[7,4] = new Vector3(1201.675f, 3489.917f, 0.70f);
		
		// World 8
		AutoGoal[8,0] = new Vector2(2330.782f, 2098.646f);
		AutoGoal[8,1] = new Vector2(-2284.804f, 1721.724f);
		AutoGoal[8,2] = new Vector2(2755.146f, 2152.556f);
		AutoGoal[8,3] = new Vector2(-2750.16f, 1718.491f);
		AutoGoal[8,4] = new Vector2(-1674.451f, 1926.236f);
		
		// World 9
		AutoGoal[9,0] = new Vector2(1413.966f, 2775.065f);
		AutoGoal[9,1] = new Vector2(1451.787f, 3113.369f);
		AutoGoal[9,2] = new Vector2(1688.304f, 3461.535f);
		AutoGoal[9,3] = new Vector2(708.1364f, 3331.52f);
		AutoGoal[9,4] = new Vector3(2393.033f, 2566.214f, 0.53f);
		
		// World 10
		AutoGoal[10,0] = new Vector2(1427.846f, 2473.102f);
		AutoGoal[10,1] = new Vector2(1078.822f, 2423.074f);
		AutoGoal[10,2] = new Vector2(2328.237f, 3585.17f);
		AutoGoal[10,3] = new Vector2(1827.63f, 4305.626f);
		AutoGoal[10,4] = new Vector2(1576.541f, 3094.135f);

		// World 11
		AutoGoal[11,0] = new Vector3(1396.149f, 4566.595f, 1.5f);
		AutoGoal[11,1] = new Vector3(715.0434f, 5087.798f, 1.68f);
		AutoGoal[11,2] = new Vector3(456.4889f, 5217.688f, 1.74f);
		AutoGoal[11,3] = new Vector3(1312.68f, 4293.582f, 1.89f);
		AutoGoal[11,4] = new Vector3(184.2099f, 5275.083f, 1.6f);

		// World 12 
		AutoGoal[12,0] = new Vector2(5521.174f, 483.0401f);
		AutoGoal[12,1] = new Vector2(-2195.867f, 1842.552f);
		AutoGoal[12,2] = new Vector2(4143.848f, 2021.09f);
		AutoGoal[12,3] = new Vector2(5792.694f, 608.8367f);
		AutoGoal[12,4] = new Vector2(4808.799f, 847.9211f);

		// World 13
		AutoGoal[13,0] = new Vector2(1609.77f, 2679.107f);
		AutoGoal[13,1] = new Vector2(2391.008f, 2078.472f);
		AutoGoal[13,2] = new Vector2(1944.685f, 2883.114f);
		AutoGoal[13,3] = new Vector2(332.7739f, 3166.134f);
		AutoGoal[13,4] = new Vector2(1679.53f, 2795.208f);
		
		// World 14
		AutoGoal[14,0] = new Vector2(1412.166f, 2016.783f);
		AutoGoal[14,1] = new Vector2(2240.141f, 2319.733f);
		AutoGoal[14,2] = new Vector2(1655.835f, 2364.778f);
		AutoGoal[14,3] = new Vector2(2589.913f, 2097.271f);
		AutoGoal[14,4] = new Vector2(1981.647f, 2830.085f);
		
		// World 15
		AutoGoal[15,0] = new Vector3(2022.081f, 2409.823f, 0.4587425f);
		AutoGoal[15,1] = new Vector2(916.5674f, 2820.905f);
		AutoGoal[15,2] = new Vector2(1774.563f, 2442.476f);
		AutoGoal[15,3] = new Vector3(1906.608f, 3909.126f, 0.97f);
		AutoGoal[15,4] = new Vector3(1982.73f, 3299.816f, 0.4448628f);

		// World 16
		AutoGoal[16,0] = new Vector2(1243.864f, 2339.368f);
		AutoGoal[16,1] = new Vector2(2296.087f, 2835.431f);
		AutoGoal[16,2] = new Vector2(1783.698f, 5180.234f);
		AutoGoal[16,3] = new Vector2(2727.491f, 3250.497f);
		AutoGoal[16,4] = new Vector3(1313.161f, 3813.695f, 0.5f);

		// World 17
		AutoGoal[17,0] = new Vector2(3618.152f, 769.062f);
		AutoGoal[17,1] = new Vector2(6605.311f, 346.1697f);
		AutoGoal[17,2] = new Vector2(2834.534f, 448.946f);
		AutoGoal[17,3] = new Vector2(3950.141f, 345.5925f);
		AutoGoal[17,4] = new Vector2(1832.445f, 2262.881f);

		// World 18
		AutoGoal[18,0] = new Vector3(1546.8f, 2574.307f, 0.8460962f);
		AutoGoal[18,1] = new Vector3(1962.363f, 3021.773f, 0.7377626f);
		AutoGoal[18,2] = new Vector3(1005.096f, 2618.364f, 0.834666f);
		AutoGoal[18,3] = new Vector2(3018.703f, 4005.954f);
		AutoGoal[18,4] = new Vector3(758.1234f, 2829.354f, 1.226089f);

		// World 19 
		AutoGoal[19,0] = new Vector2(1437.318f, 3082.338f);
		AutoGoal[19,1] = new Vector2(1772.224f, 3069.583f);
		AutoGoal[19,2] = new Vector2(1284.061f, 3345.092f);
		AutoGoal[19,3] = new Vector2(-1820.656f, 2913.658f);
		AutoGoal[19,4] = new Vector2(1378.984f, 3788.727f);
	}
	#endregion
}
