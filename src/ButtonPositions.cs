/*
 * Holds a fixed table of button positions for seven presets. For a given button type it returns a
 * point blended between two neighbouring presets. The constructor builds seven nodes of ten slots
 * and fills each one through Setup, where slot k holds the position for the Type whose value is k.
 * GetPosition reads CameraManager.RatioIndex and RatioPercent on every call, so the result follows
 * whatever those hold at that moment. Nothing is cached or changed after construction.
 */
using UnityEngine;

public class ButtonPositions {

	/// <summary>
	/// Each value doubles as the slot index into Node.Positions, so the numbers must stay 0 through
	/// 9 and match the indices used in Setup and GetPosition. Adding a value means growing the
	/// arrays past ten slots and adding a case to both methods.
	/// </summary>
	public enum Type {
		MenuMain = 0,
		MenuHeadline = 1,
		MenuSign = 2,
		MenuOptions = 3,
		MenuModes = 4,
		MenuShop = 5,

		SubMenu = 6,

		HudMain = 7,
		HudGear = 8,
		HudSign = 9
	};

	/// <summary>
	/// One slot of a node; Setup writes and GetPosition reads only Position.
	/// </summary>
	public struct Positions {
		public Type MyType;
		public Vector3 Position;

	};

	/// <summary>
	/// One preset: a ten-slot array indexed by Type value, filled in Setup.
	/// </summary>
	public struct Node {
		public Positions[] Positions;
	};

	/// <summary>
	/// Seven presets in the order GetPosition blends them. Node n and node n + 1 are treated as
	/// neighbours, so reordering the cases in Setup changes which positions get mixed.
	/// </summary>
	readonly Node[] m_Nodes;

	/// <summary>
	/// Allocates and fills every node up front, so GetPosition can index any node 0 through 6
	/// without null checks.
	/// </summary>
	public ButtonPositions () {

		m_Nodes = new Node[7];

		for (int i = 0; i < m_Nodes.Length; ++i)
        {
			// The array must exist before Setup runs, since Setup writes into its slots. Node is a
			// struct, and m_Nodes[i] is an array element, so the writes land in the stored node
			// rather than in a copy.
			m_Nodes[i].Positions = new Positions[10];
			Setup(i);
		}
	}

	/// <summary>
	/// Fills node i's ten slots with hand-tuned positions. Any i outside 0 through 6 matches no
	/// case and leaves every slot at the default zero vector, but the constructor only passes 0
	/// through 6.
	/// </summary>
	void Setup (int i)
    {
		// Within each case the slot writes are independent, so their order has no effect,
		// including slots 4, 3, 5 and 2 being written out of sequence.
		switch (i)
        {

		// 4.5
		case 0:

			m_Nodes [i] .Positions [0] .Position = new Vector3 (0.0f, 3.0f, 0.0f);      // MenuMain
			m_Nodes [i] .Positions [1] .Position = new Vector3 (0.0f, 6.0f, 0.0f);      // MenuHeadline
			m_Nodes [i] .Positions [4] .Position = new Vector3 (0.5f, 0.0f, 0.0f);      // MenuModes
			m_Nodes [i] .Positions [3] .Position = new Vector3 (-1.0f, 7.0f, 0.0f);     // MenuOptions
			m_Nodes [i] .Positions [5] .Position = new Vector3 (-0.5f, 0.0f, 0.0f);      // MenuShop
			m_Nodes [i] .Positions [2] .Position = new Vector3 (0.0f, 7.5f, 0.0f);      // MenuSign
			m_Nodes [i] .Positions [6] .Position = new Vector3 (0.0f, 5.0f, 0.0f);      // SubMenu

            // In every node HudMain and HudGear sit at z -7 while HudSign stays at 0. The x values
            // of the three HUD slots are also the same in all seven nodes, so blending between
            // nodes only moves the HUD buttons vertically.
            m_Nodes[i].Positions[7].Position = new Vector3 (0.0f, 11.0f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 9.4f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 11.5f, 0.0f);        // HudSign

            break;

		// 10
		case 1:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, 1.0f, 0.0f);      // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, 2.2f, 0.0f);      // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (0.5f, 0.0f, 0.0f);      // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-1.0f, 3.0f, 0.0f);     // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (-0.5f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (-0.5f, 3.5f, 0.0f);      // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, 2.0f, 0.0f);      // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 7.0f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 5.4f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 7.7f, 0.0f);        // HudSign

            break;

		// 16:9
		case 2:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, 0.5f, 0.0f);      // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-1.5f, 1.3f, 0.0f);     // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (0.0f, 1.5f, 0.0f);      // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, 1.0f, 0.0f);      // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 6.0f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 4.4f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 5.5f, 0.0f);       // HudSign

            break;

		// 16:10
		case 3:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, -0.5f, 0.0f);     // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, -0.5f, 0.0f);     // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-1.5f, 0.0f, 0.0f);     // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (0.0f, 0.5f, 0.0f);      // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 5.0f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 3.4f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 4.5f, 0.0f);       // HudSign

            break;

		// 3:2
		case 4:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, -0.75f, 0.0f);    // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, -1.0f, 0.0f);     // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-1.5f, -0.5f, 0.0f);    // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 4.5f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 2.9f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 4.0f, 0.0f);       // HudSign

            break;

		// 4:3
		case 5:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, -1.0f, 0.0f);     // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, -1.5f, 0.0f);     // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-1.7f, -1.0f, 0.0f);    // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (0.0f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (0.5f, -0.5f, 0.0f);     // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, -1.0f, 0.0f);     // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 4.0f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 2.4f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 3.5f, 0.0f);       // HudSign

            break;

		// 5:4 ipad
		case 6:

			m_Nodes[i].Positions[0].Position = new Vector3 (0.0f, -1.0f, 0.0f);     // MenuMain
			m_Nodes[i].Positions[1].Position = new Vector3 (0.0f, -1.5f, 0.0f);     // MenuHeadline
			m_Nodes[i].Positions[4].Position = new Vector3 (-1.5f, 0.0f, 0.0f);     // MenuModes
			m_Nodes[i].Positions[3].Position = new Vector3 (-3.5f, -0.8f, 0.0f);    // MenuOptions
			m_Nodes[i].Positions[5].Position = new Vector3 (1.5f, 0.0f, 0.0f);      // MenuShop
			m_Nodes[i].Positions[2].Position = new Vector3 (2.0f, -0.3f, 0.0f);     // MenuSign
			m_Nodes[i].Positions[6].Position = new Vector3 (0.0f, -1.0f, 0.0f);     // SubMenu

            m_Nodes [i].Positions [7].Position = new Vector3 (0.0f, 4.2f, -7.0f);        // HudMain
            m_Nodes[i].Positions[8].Position = new Vector3(-6.7f, 2.6f, -7.0f);        // HudGear
            m_Nodes[i].Positions[9].Position = new Vector3(8.5f, 3.7f, 0.0f);       // HudSign

                break;

		}

	}

	/// <summary>
	/// Returns the position for type by linear interpolation between node RatioIndex and node
	/// RatioIndex + 1, weighted by RatioPercent. RatioIndex must be 0 through 5, because 6 would
	/// read node 7 and a negative value would also throw IndexOutOfRangeException. Vector3.Lerp
	/// clamps the weight to 0..1, so 0 gives the lower node exactly and 1 the upper one. For
	/// example, MenuMain with RatioIndex 0 and RatioPercent 0.5 blends (0, 3, 0) and (0, 1, 0) into
	/// (0, 2, 0).
	/// </summary>
	public Vector3 GetPosition (Type type)
    {
		// Every case reads the slot whose index equals the Type's value; the cases differ only in
		// that index.
		switch (type)
        {

		case Type.MenuMain:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [0] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [0] .Position,
                                 CameraManager.RatioPercent);
		case Type.MenuHeadline:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [1] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [1] .Position,
                                 CameraManager.RatioPercent);
		case Type.MenuSign:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [2] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [2] .Position,
                                 CameraManager.RatioPercent);
		case Type.MenuOptions:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [3] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [3] .Position,
                                 CameraManager.RatioPercent);
		case Type.MenuModes:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [4] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [4] .Position,
                                 CameraManager.RatioPercent);
		case Type.MenuShop:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [5] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [5] .Position,
                                 CameraManager.RatioPercent);

		case Type.SubMenu:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [6] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [6] .Position,
                                 CameraManager.RatioPercent);

		// HUD buttons
		case Type.HudMain:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [7] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [7] .Position,
                                 CameraManager.RatioPercent);
        case Type.HudGear:
            // For example, HudGear with RatioIndex 2 and RatioPercent 0.25 blends (-6.7, 4.4, -7)
            // toward (-6.7, 3.4, -7), giving y = 4.4 - 0.25 × 1.0 = 4.15.
            return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [8] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [8] .Position,
                                 CameraManager.RatioPercent);
		case Type.HudSign:
			return Vector3.Lerp (m_Nodes [CameraManager.RatioIndex] .Positions [9] .Position,
                                 m_Nodes [CameraManager.RatioIndex + 1] .Positions [9] .Position,
                                 CameraManager.RatioPercent);

		// Reached only by a Type value outside 0 through 9, such as a cast integer; the caller
		// then gets the origin instead of an exception.
		default:
			return new Vector3 (0.0f, 0.0f, 0.0f);

		}
	}

};
