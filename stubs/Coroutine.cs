// Stand-in for the Unity engine (Unity is not here): what a coroutine may yield.
namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>True once a coroutine that yielded this may go on.</summary>
		internal virtual bool Ready
		{
			get { return true; }
		}
	}

	/// <summary>Waits in game (scaled) time.</summary>
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		internal float m_Until = -1f;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}

		internal override bool Ready
		{
			get
			{
				if (m_Until < 0f)
				{
					m_Until = Time.time + m_Seconds;
				}
				return Time.time >= m_Until;
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool m_Done;

		internal override bool Ready
		{
			get { return m_Done; }
		}
	}
}
