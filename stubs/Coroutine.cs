// Stand-in for the Unity engine (Unity is not here): what a coroutine may yield.
namespace UnityEngine
{
	/// <summary>Waits in game (scaled) time.</summary>
	public class WaitForSeconds
	{
		internal readonly float m_Seconds;
		internal float m_Until;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}
