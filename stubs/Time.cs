// Stand-in for the Unity engine (Unity is not here): game time, advanced by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>Stored only: no physics runs here.</summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}
}
