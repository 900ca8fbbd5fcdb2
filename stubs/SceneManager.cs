// Stand-in for the Unity engine (Unity is not here): scene loading. A load takes about a second
// of game time; then, with allowSceneActivation, the old scene goes and the scene that the host
// registered under that name is built (see Engine).
namespace UnityEngine
{
	public class AsyncOperation
	{
		internal string m_Scene;
		internal float m_Elapsed;
		internal bool m_Done;

		public bool allowSceneActivation { get; set; }

		/// <summary>Rises to 0.9 while loading, as Unity's does, and is 1 once the scene is in.</summary>
		public float progress
		{
			get { return m_Done ? 1f : Mathf.Min(0.9f, 0.9f * m_Elapsed / Engine.SceneLoadSeconds); }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.LoadSceneAsync(sceneName);
		}
	}
}
