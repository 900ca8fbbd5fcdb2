using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Created lazily on first use of Instance, not tied to any scene object.
/// </summary>
public class GameCenterManager 
{
	private static GameCenterManager s_Instance;

	public static GameCenterManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameCenterManager();
			}
			return s_Instance;
		}
	}

	public bool LoggedIn = false;

	public const string LEADERBOARD = "Main_01";
	public const string SURVIVAL_LEADERBOARD = "Survival";

	/// <summary>
	/// Initialize GameCenter features of the game
	/// </summary>
	public void Init()
	{
		// Authenticate user to Game Center
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	public void Login()
	{
		// Authenticate user to Game Center
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	/// <summary>
	/// Method invoked once the authentication request has been processed
	/// </summary>
	/// <param name="success">true, if the authentication succeeded, else false.</param>
	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated");
			Account.Instance.SetLoggedIn(1);
			LoggedIn = true;
			// Reports the stored high score as soon as sign-in succeeds, so a score earned while
			// offline still reaches the leaderboard.
			PostScore ();
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}

	public void PostScore () {
		// Reporting is skipped until authentication has succeeded at least once.
		if (!LoggedIn) {
			return;
		}

		// Scores of 999 or more go up only if, at stage 8, lives plus bombs is non-zero, at least
		// 1500 shots were fired and at least 500 missed; failing any check skips the report
		// silently.
		if (Account.Instance.Highscore >= 999) {
			if (Account.Instance.GetLivesAtStage(8) + Account.Instance.GetBombsAtStage(8) == 0) {
				return;
			}
			if (Account.Instance.GetShots() < 1500) {
				return;
			}
			if (Account.Instance.GetShotsMissed() < 500) {
				return;
			}
		}

		// The result of the report is ignored; a failed upload is not retried.
		Social.ReportScore(Account.Instance.Highscore, LEADERBOARD, (bool success) => {
		});
	}

	public void PostSurvivalScore () {
		if (!LoggedIn) {
			return;
		}
		Social.ReportScore(Account.Instance.SurvivalScore, SURVIVAL_LEADERBOARD, (bool success) => {
		});
	}

	/// <summary>
	/// Shows the leaderboard UI
	/// </summary>
	public void ShowLb()
	{
		GameCenterPlatform.ShowLeaderboardUI(LEADERBOARD, TimeScope.AllTime);
	}


	public void ShowSurvivalLb()
	{
		GameCenterPlatform.ShowLeaderboardUI(SURVIVAL_LEADERBOARD, TimeScope.AllTime);
	}

}
