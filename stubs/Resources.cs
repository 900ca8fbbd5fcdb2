// Stand-in for the Unity engine (Unity is not here): the assets are not here, so Load hands out
// blank ones, kept out of the scene and the same one for the same path.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public const float ClipSeconds = 3f;
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		/// <summary>A Material under Materials/, a silent AudioClip under Sounds/, else a GameObject
		/// named after the last segment.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (s_Loaded.TryGetValue(path, out asset))
			{
				return asset;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (path.StartsWith("Materials/"))
			{
				asset = new Material();
			}
			else if (path.StartsWith("Sounds/"))
			{
				asset = new AudioClip { length = ClipSeconds };
			}
			else
			{
				asset = new GameObject(name, false);
			}
			asset.name = name;
			s_Loaded[path] = asset;
			return asset;
		}
	}
}
