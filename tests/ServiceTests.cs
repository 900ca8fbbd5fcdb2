/*
 * Plays the game from its start through Host scripts and checks the store, the games service,
 * saved games and rewarded ads through the log and the saved prefs. The script pieces Throw, Miss
 * and Goal land the ball and drag it. A goal then fires the basket trigger, while a miss taps
 * /Front. Shop, ChangeMode and Top100 open their menus. Purchases are tested two ways: unpaid
 * through the UI, and by calling StoreEvents.OnItemPurchased directly after loading the main
 * scene. The timer prefs AD_TARGET_TIME and KEY_TARGET_TIME are compared as seconds counted from
 * the same fixed epoch the tests compute.
 */
using System;
using System.IO;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

/// <summary>The services seen from the start: the store (unpaid), the games service and the ads.</summary>
public class ServiceTests
{
	const string Throw = "set Tiger(Clone) tag Ball; collide Tiger(Clone) Floor; drag Tiger(Clone) 3 6; wait 1; ";
	/// <summary>
	/// A miss taps /Front after the throw, then waits 3 seconds before the next command.
	/// </summary>
	const string Miss = Throw + "tap /Front; wait 3; ";
	/// <summary>
	/// A goal fires the basket trigger, then waits 5 seconds before the next throw.
	/// </summary>
	const string Goal = Throw + "trigger stay Basket Tiger(Clone); wait 5; ";
	const string Shop = "tap /CONSTANTS/MENU/MAIN_SHOP/SHOP; wait 2; ";
	const string ChangeMode = "tap /CONSTANTS/MENU/MAIN/ChangeMode; wait 2; ";
	const string Top100 = "tap /CONSTANTS/MENU/MAIN_HEADLINE/LeaderboardIcon; wait 2; ";
	/// <summary>
	/// A digit appended to this prefix picks a cover column. For example, Cover + "0" is used for
	/// world 0.
	/// </summary>
	const string Cover = "/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_0/STAGE_COVERS_0/COVERCOL_";

	/// <summary>The output without the sounds.</summary>
	static string Said(string output)
	{
		// Removes every line that starts with "Audio: " and ends in a newline, then trims the end,
		// so non-sound lines can be matched as one run of text. A final Audio line with no newline
		// after it is kept.
		return System.Text.RegularExpressions.Regex.Replace(output, "^Audio: .*\n", "", System.Text.RegularExpressions.RegexOptions.Multiline).TrimEnd();
	}

	static string Repeat(string commands, int times)
	{
		return string.Concat(System.Linq.Enumerable.Repeat(commands, times));
	}

	[Fact]
	public void CoinShopProScreenAndRestoreBuyNothing()
	{
		var host = new Host();
		// The 1000 seeded coins must be unchanged at the end.
		File.WriteAllText(host.PrefsFile, "TOTAL_MONEY\ti\t1000\n");
		// Taps each of the four coin packs, backs out twice, opens the pro menu, then tries Get
		// Pro and Restore.
		string output = host.Run("wait 3; " + Shop + "tap TOTALCOINS; wait 2; tap SuperPack; tap MegaPack; tap UltraPack; "
			+ "tap /CONSTANTS/SUBMENU/IN_APP_STORE/TeraPack; wait 1; key escape; wait 2; key escape; wait 2; tap /CONSTANTS/MENU/MAIN/UNLOCK; wait 2; "
			+ "tap /CONSTANTS/SUBMENU/PROMENU/GET_PRO; wait 1; tap /CONSTANTS/SUBMENU/PROMENU/RESTORE_PURCHASE; wait 1");
		Assert.DoesNotContain("Exception:", output);
		foreach (string item in new[] { "Super_Coin_Pack", "Mega_Coin_Pack", "Ultra_Coin_Pack", "Tera_Coin_Pack", "Pro_Upgrade" })
		{
			Assert.Contains("Store: " + item + " not bought (unpaid)", output);
		}
		// The restore attempt logs "nothing to restore" right after the line that ends in
		// "started".
		Assert.Contains("started\nStore: nothing to restore", output);
		Assert.Equal(1000, host.Pref("TOTAL_MONEY"));
		Assert.Equal(0, host.Pref("HAS_PRO"));
	}

	[Fact]
	public void BoughtPacksAddCoinsAndProUnlocks()
	{
		// The main scene's GameManager starts every manager, the shop's purchase handler among them.
		StoreEvents.OnItemPurchased = null;
		PlayerPrefs.SetInt("HAS_PRO", 0);
		Host.LoadMain();
		Assert.False(Account.Instance.ProUser);
		int coins = Account.Instance.Money;
		// Each pack adds its fixed amount to TOTAL_MONEY. For example, starting from 1000,
		// SUPER_PACK gives 6000 and MEGA_PACK then gives 26000.
		foreach (var pack in new[] { (StoreItems.SUPER_PACK, 5000), (StoreItems.MEGA_PACK, 20000), (StoreItems.ULTRA_PACK, 50000), (StoreItems.TERA_PACK, 100000) })
		{
			StoreEvents.OnItemPurchased(pack.Item1, "");
			coins += pack.Item2;
			Assert.Equal(coins, PlayerPrefs.GetInt("TOTAL_MONEY"));
		}
		StoreEvents.OnItemPurchased(StoreItems.PRO_UPGRADE, "");
		Assert.True(Account.Instance.ProUser);
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_PRO"));
		// The pro upgrade sets HAS_PRO to 1 but adds no coins.
		Assert.Equal(coins, Account.Instance.Money);
		// LockPro and the switch to the empty "None" scene leave no pro flag and no main scene
		// behind for later tests.
		Account.Instance.LockPro();
		Engine.RegisterScene("None", () => { });
		Engine.LoadScene("None");
	}

	[Fact]
	public void ShopGiftBoxVideoOpensTheMiniGameOnceAndKeepsTheWinnings()
	{
		var host = new Host();
		// Watches the gift-box video, then opens three gifts in the mini game.
		string output = host.Run("wait 3; " + Shop + "tap GiftBoxVid(Clone); "
			+ "wait 4; tap Gift_0; wait 4; tap Gift_1; wait 5; tap Gift_2; wait 5; show /CONSTANTS/MINIGAME");
		Assert.DoesNotContain("Exception:", output);
		// The rewarded video is followed directly by its analytics event.
		Assert.Contains("Ad shown: rewardedVideo\nAnalytics event: MiniGameAd", output);
		Assert.Contains("Audio: Drumroll", output);
		int lives = host.Pref("BONUS_LIVES"), bombs = host.Pref("BONUS_BOMBS");
		// Each HUD shows "+n" only when that bonus is above zero. Otherwise the text is empty.
		Assert.Equal(lives > 0 ? "+" + lives : "", host.Text("/CONSTANTS/MINIGAME/LivesHud"));
		Assert.Equal(bombs > 0 ? "+" + bombs : "", host.Text("/CONSTANTS/MINIGAME/BombsHud"));
		// Commas in the coin total are removed before it is compared with the pref.
		Assert.Equal(host.Pref("TOTAL_MONEY").ToString(), host.Text("/CONSTANTS/MINIGAME/TOTALCOINS").Replace(",", ""));
		int now = (int)(DateTime.Now - new DateTime(2017, 1, 1)).TotalSeconds;
		// The ad timer is set about half an hour ahead. The 1700 to 1800 window leaves room for
		// the time the run took.
		Assert.InRange(host.Pref("AD_TARGET_TIME") - now, 1700, 1800);

		// Until the ad timer runs out the box is not offered again, after a restart too.
		output = host.Run("wait 3; " + Shop + "tap GiftBoxVid(Clone); wait 2");
		Assert.DoesNotContain("Ad shown", output);

		// A pro player gets the plain box and the mini game without an ad.
		host = new Host();
		File.WriteAllText(host.PrefsFile, "HAS_PRO\ti\t1\n");
		output = host.Run("wait 3; " + Shop + "tap GiftBoxPro(Clone); wait 4; show /CONSTANTS/MINIGAME");
		Assert.DoesNotContain("Ad shown", output);
		// Gift_2 appearing in the show output means the mini game opened.
		Assert.Contains("/CONSTANTS/MINIGAME/Gift_2 (", output);
	}

	[Fact]
	public void GamesServiceSignsInPostsScoresAndAchievementsAndSignsOut()
	{
		var host = new Host();
		// One goal more than the misses that the offers count, and a last miss in case the coin flip is won.
		string output = host.Run("wait 2; tap PLAY; wait 3; attach Basket GoalScript; " + Goal + Goal + Repeat(Miss, 7) + "wait 8; " + Miss + "wait 8; "
			+ Top100 + "tap /CONSTANTS/SUBMENU/TOP100/GoogleLb; tap /CONSTANTS/SUBMENU/TOP100/GoogleAchiev; "
			+ "tap /CONSTANTS/SUBMENU/TOP100/PlayIcon; tap /CONSTANTS/SUBMENU/TOP100/GoogleLb; tap /CONSTANTS/SUBMENU/TOP100/PlayIcon");
		Assert.DoesNotContain("Exception:", output);
		// Signing in at start reports the score of 0 first.
		Assert.StartsWith("Social: signed in\nAuthenticated\nSocial: score 0 reported to Main_01", output.Substring(output.IndexOf("Social:")));
		Assert.Contains("Social: achievement CgkIluXk7t0bEAIQCg +1 steps", output);
		Assert.Contains("Social: score 2 reported to Main_01", output);
		// With the sounds removed, the leaderboard and achievement dump appear as consecutive
		// lines.
		Assert.Contains("Leaderboard Main_01: 2\nAchievements:\n  CgkIluXk7t0bEAIQCg: 1", Said(output));
		// The first PlayIcon tap signs out. GoogleLb signs in again and reports 2, and the last
		// PlayIcon tap signs out.
		Assert.EndsWith("Social: signed out\nSocial: signed in\nAuthenticated\nSocial: score 2 reported to Main_01\nSocial: signed out", Said(output));
		// Signing out stores HAS_LOGGED_IN as 0.
		Assert.Equal(0, host.Pref("HAS_LOGGED_IN"));

		// Signed out, the next start stays out; in survival the icon signs in, then shows that board.
		File.AppendAllText(host.PrefsFile, "HIGHSCORE\ti\t150\nHAS_SEEN_SURIVIVAL\ti\t1\n");
		output = host.Run("wait 3; " + ChangeMode + ChangeMode + "show /CONSTANTS/MENU/MAIN_HEADLINE; " + Top100 + Top100);
		Assert.DoesNotContain("Exception:", output);
		Assert.Contains("Social: signed in\nAuthenticated\nSocial: score 150 reported to Main_01", Said(output));
		// No Social line may come before the headline show, so the start does not sign in on its
		// own.
		Assert.DoesNotContain("Social:", output.Substring(0, output.IndexOf("/CONSTANTS/MENU/MAIN_HEADLINE (")));
		Assert.Contains("Leaderboard Survival: no score", output);
		Assert.Equal(1, host.Pref("HAS_LOGGED_IN"));
	}

	[Fact]
	public void HighScoresFrom999AreReportedOnlyWithThePlayBehindThem()
	{
		var host = new Host();
		// A high score of 1000 with 1500 shots and 499 misses is not reported.
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t1000\nSHOTS\ti\t1500\nSHOTS_MISSED\ti\t499\nLIVES_AT_STAGE_8\ti\t1\n");
		Assert.DoesNotContain("reported", host.Run("wait 3"));
		// The appended 500 misses take effect, and the same score is then reported.
		File.AppendAllText(host.PrefsFile, "SHOTS_MISSED\ti\t500\n");
		Assert.Contains("Social: score 1000 reported to Main_01", host.Run("wait 3"));
	}

	[Fact]
	public void SaveThenLoadBringsBackTheSavedProgress()
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "TOTAL_MONEY\ti\t1000\nBALLS_DISCOVERED\ts\t5,\nSPOTS_DISCOVERED\ts\t0.3.1,\n");
		const string ball = "/CONSTANTS/MENU/MenuBalls/Tiger(Clone)";
		// Saves, buys a life, draws a menu ball, then loads while signed in. It then signs out
		// with PlayIcon and tries to load again.
		string output = host.Run("wait 3; " + Top100 + "tap /CONSTANTS/SUBMENU/TOP100/Save; tap BACKBUTTON; wait 2; " + Shop
			+ "tap BuyLife; wait 2; show /CONSTANTS/SUBMENU/STORE/PermaLives; key escape; wait 2; "
			+ "set " + ball + " tag MenuBalls; tap " + ball + "; wait 1; tap Button; wait 1; tap Button; wait 3; tap BACKBUTTON; wait 1; tap BACKBUTTON; wait 1; "
			+ Top100 + "tap /CONSTANTS/SUBMENU/TOP100/Load; wait 1; "
			+ "tap /CONSTANTS/SUBMENU/TOP100/PlayIcon; tap /CONSTANTS/SUBMENU/TOP100/Load; wait 1");
		Assert.DoesNotContain("Exception:", output);
		// Only the start of the saved string and its last two fields, the discovered lists, are
		// checked.
		Assert.Contains("Social: game saved: 0|5|0|50|5,0,", output);
		Assert.Contains("|5,|0.3.1,", output);
		// Bought after the save, the extra life shows as 6/20 in the store.
		Assert.Equal("6/20", host.Text("/CONSTANTS/SUBMENU/STORE/PermaLives"));
		Assert.Contains("Saved games: 0|5|0|50|5,0,", output);
		// Loading while signed out is refused.
		Assert.EndsWith("Social: signed out\nSaved games: not signed in", Said(output));
		// After the load, permanent lives are back at 5 and the coins read 300.
		Assert.Equal(5, host.Pref("PERMANENT_LIVES"));
		Assert.Equal(300, host.Pref("TOTAL_MONEY"));
		// The ball drawn after the save is not in the restored progress; the spots are.
		Assert.Equal("5,", host.Prefs()["BALLS_DISCOVERED"]);
		Assert.Equal("0.3.1,", host.Prefs()["SPOTS_DISCOVERED"]);
	}

	[Fact]
	public void AidKitVideoGivesLivesAndBombs()
	{
		var host = new Host();
		// One goal, then six misses, use up the lives so the aid kit gift is offered.
		string output = host.Run("wait 2; tap PLAY; wait 3; attach Basket GoalScript; " + Goal + Repeat(Miss, 6)
			+ "show /CONSTANTS/HUD/MAIN_HUD/LIVES; tap BonusAidVid(Clone); wait 5; show /CONSTANTS/HUD/MAIN_HUD");
		Assert.DoesNotContain("Exception:", output);
		Assert.Contains("scale gift", output);
		// Before the video, the lives counter reads X at this HUD position.
		Assert.Contains("/CONSTANTS/HUD/MAIN_HUD/LIVES (-5.00, 4.00, -7.00) \"X\"", output);
		Assert.Contains("Ad shown: rewardedVideo\nAnalytics event: InGameAd", output);
		// Two or three lives and no bomb, or one or two lives and a bomb.
		int lives = int.Parse(host.Text("/CONSTANTS/HUD/MAIN_HUD/LIVES"));
		string bombs = host.Text("/CONSTANTS/HUD/MAIN_HUD/BOMBS");
		Assert.True(bombs == "X" ? lives >= 2 && lives <= 3 : bombs == "1" && lives >= 1 && lives <= 2, lives + " lives, bombs " + bombs);
	}

	[Fact]
	public void KeyVideoRefillsTheKeys()
	{
		var host = new Host();
		// The key timer is set to end 800 seconds from now.
		int soon = (int)(DateTime.Now - new DateTime(2017, 1, 1)).TotalSeconds + 800;
		File.WriteAllText(host.PrefsFile, "UPDATEDV3\ti\t1\nKEYS\ti\t0\nHIGHSCORE\ti\t150\nHAS_SEEN_SURIVIVAL\ti\t1\nKEY_TARGET_TIME\ti\t" + soon + "\n");
		// Back in high score mode from survival, the key counter shows with the video under it.
		string output = host.Run("wait 3; " + Repeat(ChangeMode + "tap KeyVideo; wait 1; ", 2)
			+ "show /CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys");
		Assert.DoesNotContain("Exception:", output);
		Assert.Contains("Ad shown: rewardedVideo\nAnalytics event: KeyAd", output);
		// The video refills the keys to 5, both on screen and in the prefs.
		Assert.Equal("5", host.Text("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/num"));
		Assert.Equal(5, host.Pref("KEYS"));
	}

	[Fact]
	public void TipVideoPlaysOncePerWorld()
	{
		var host = new Host();
		// A high score of 10 is seeded before free-throw mode is played.
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t10\n");
		// Free throws, world 0: the third missed throw shows the tips, with the video.
		string output = host.Run("wait 3; " + ChangeMode + "tap PLAY; wait 3; tap " + Cover + "0; wait 3; " + Repeat(Miss, 3)
			+ "tap TipVid; wait 2; show PopUp(Clone); " + Repeat(Miss, 3) + "show /CONSTANTS/HUD/MAIN_HUD/Tip; "
			+ "tap /CONSTANTS/HUD/SCORESIGN/SIGN_COL; wait 3; tap " + Cover + "1; wait 3; " + Repeat(Miss, 3) + "tap TipVid; wait 2");
		Assert.DoesNotContain("Exception:", output);
		// After the tip video, the pop-up thanks the player.
		Assert.Contains("/PopUp(Clone)/tk2dTextMesh (0.00, 0.00, -8.00) \"\nThanks for\nwatching an ad!", output);
		// Once per world: the tips come back without the video in world 0, with it in world 1.
		int second = output.IndexOf("/CONSTANTS/HUD/MAIN_HUD/Tip (");
		Assert.Contains("/CONSTANTS/HUD/MAIN_HUD/Tip/TipBulb (", output.Substring(second));
		Assert.DoesNotContain("TipVid (", output.Substring(second));
		// Exactly two tip videos play, each followed by its TrollAd event.
		Assert.Equal(2, output.Split("Ad shown: video\nAnalytics event: TrollAd").Length - 1);
		// The second video comes after the mark, in world 1.
		Assert.True(output.IndexOf("Ad shown: video", output.IndexOf("Ad shown: video") + 1) > second);
	}
}
