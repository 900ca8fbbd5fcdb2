// Stand-in for the Unity engine (Unity is not here): the pointer and keys, set by the host
// through Engine for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static bool s_Held, s_Down, s_Up;
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_Held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_Down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_Up;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}
	}
}
