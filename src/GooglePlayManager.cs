using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Created lazily on first use of Instance, not tied to any scene object.
/// </summary>
public class GooglePlayManager 
{
	private static GooglePlayManager s_Instance;

	public static GooglePlayManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GooglePlayManager();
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
		// Only a player who signed out is left signed out at start; the first start signs in.
		if (Account.Instance.HasLoggedIn() == 0 && Account.Instance.GetFirstLogin() == 1)
		{
			return;
		}
		Account.Instance.SetFirstLogin(1);
		// Authenticate user to Game Center
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	public void Login()
	{
		// Authenticate user to Game Center
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	public void SignOut()
	{
		Social.SignOut();
		Account.Instance.SetLoggedIn(0);
		LoggedIn = false;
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
	public void ShowLeaderboard()
	{
		GameCenterPlatform.ShowLeaderboardUI(LEADERBOARD, TimeScope.AllTime);
	}


	public void ShowSurvivalLeaderboard()
	{
		GameCenterPlatform.ShowLeaderboardUI(SURVIVAL_LEADERBOARD, TimeScope.AllTime);
	}

	public void UnlockAchievement(string id)
	{
		Social.ReportProgress(id, 100.0, (bool success) => {
		});
	}

	public void IncrementAchievement(string id, int steps)
	{
		Social.IncrementProgress(id, steps, (bool success) => {
		});
	}

	/// <summary>
	/// The options' "Save": the account's progress goes to the service as the saved game.
	/// </summary>
	public void Save()
	{
		Social.SaveGame(Account.Instance.SaveAllData(), (bool success) => {
		});
	}

	/// <summary>
	/// The options' "Load": the saved game the player picks is put where ReadAllData reads it.
	/// </summary>
	public void ShowSaves()
	{
		Social.ShowSavedGamesUI((string data) => {
			PlayerPrefs.SetString("DATA", data);
			Account.Instance.ReadAllData();
		});
	}

}
