// Stand-in for the games service behind Unity's Social API (Unity is not here): the local player's
// sign-in succeeds; scores, achievement progress and one saved game are kept in memory while the
// player is signed in; the board, achievement and saved-game screens print what is kept.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static readonly LocalUser s_LocalUser = new LocalUser();
		internal static readonly Dictionary<string, long> s_Scores = new Dictionary<string, long>();
		private static readonly Dictionary<string, double> s_Progress = new Dictionary<string, double>();
		private static string s_SavedGame;

		public static ILocalUser localUser
		{
			get { return s_LocalUser; }
		}

		public static void SignOut()
		{
			s_LocalUser.m_Authenticated = false;
			Debug.Log("Social: signed out");
		}

		/// <summary>The board keeps the best score reported to it.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!s_LocalUser.m_Authenticated)
			{
				callback(false);
				return;
			}
			long best;
			if (!s_Scores.TryGetValue(board, out best) || score > best)
			{
				s_Scores[board] = score;
			}
			Debug.Log("Social: score " + score + " reported to " + board);
			callback(true);
		}

		/// <summary>Progress in percent; 100 unlocks. The achievement keeps the highest reported.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!s_LocalUser.m_Authenticated)
			{
				callback(false);
				return;
			}
			double kept;
			if (!s_Progress.TryGetValue(achievementID, out kept) || progress > kept)
			{
				s_Progress[achievementID] = progress;
			}
			Debug.Log("Social: achievement " + achievementID + " progress " + progress);
			callback(true);
		}

		/// <summary>Adds steps to an achievement counted in steps; no steps is no report.</summary>
		public static void IncrementProgress(string achievementID, int steps, Action<bool> callback)
		{
			if (!s_LocalUser.m_Authenticated || steps <= 0)
			{
				callback(false);
				return;
			}
			double kept;
			s_Progress.TryGetValue(achievementID, out kept);
			s_Progress[achievementID] = kept + steps;
			Debug.Log("Social: achievement " + achievementID + " +" + steps + " steps");
			callback(true);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Achievements:" + (s_Progress.Count == 0 ? " none" : string.Empty));
			foreach (KeyValuePair<string, double> achievement in s_Progress)
			{
				Debug.Log("  " + achievement.Key + ": " + achievement.Value);
			}
		}

		public static void SaveGame(string data, Action<bool> callback)
		{
			if (!s_LocalUser.m_Authenticated)
			{
				callback(false);
				return;
			}
			s_SavedGame = data;
			Debug.Log("Social: game saved: " + data);
			callback(true);
		}

		/// <summary>Prints the saved game and hands it over as the one the player picks.</summary>
		public static void ShowSavedGamesUI(Action<string> picked)
		{
			if (!s_LocalUser.m_Authenticated)
			{
				Debug.Log("Saved games: not signed in");
				return;
			}
			if (s_SavedGame == null)
			{
				Debug.Log("Saved games: none");
				return;
			}
			Debug.Log("Saved games: " + s_SavedGame);
			picked(s_SavedGame);
		}

		private class LocalUser : ILocalUser
		{
			internal bool m_Authenticated;

			public void Authenticate(Action<bool> callback)
			{
				m_Authenticated = true;
				Debug.Log("Social: signed in");
				callback(true);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public enum TimeScope
	{
		AllTime
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			long best;
			if (Social.s_Scores.TryGetValue(leaderboardID, out best))
			{
				Debug.Log("Leaderboard " + leaderboardID + ": " + best);
			}
			else
			{
				Debug.Log("Leaderboard " + leaderboardID + ": no score");
			}
		}
	}
}
