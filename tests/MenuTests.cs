using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage map with its keys, the shuffles of the world order, and the balls.</summary>
public class MenuTests
{
	/// <summary>The key timer's clock: seconds since 2017-01-01.</summary>
	static int Now()
	{
		return (int)(DateTime.Now - new DateTime(2017, 1, 1)).TotalSeconds;
	}

	/// <summary>The position that the last `show` printed for the object at path.</summary>
	static string Pos(string output, string path)
	{
		string line = output.Split('\n').Last(l => l.StartsWith(path + " ("));
		return line.Substring(path.Length + 1, line.IndexOf(')', path.Length) - path.Length);
	}

	static string Cover(int stage, int cover)
	{
		return "/CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_" + stage + "/STAGE_COVERS_" + stage + "/COVERCOL_" + cover;
	}

	static Host Seeded(string prefs)
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, prefs.Replace(' ', '\t').Replace(';', '\n'));
		return host;
	}

	[Fact]
	public void StageMapStartsAStageWithAKeyBoughtAtTheTimersPrice()
	{
		int now = Now();
		var host = Seeded("HIGHSCORE i 60;TOTAL_MONEY i 1000;UPDATEDV3 i 1;KEYS i 0;KEY_TARGET_TIME i " + (now + 725) + ";");
		string output = host.Run("wait 2; tap SIGN; wait 1; tap SIGN1; wait 1; show /CONSTANTS/MENU; tap PLAY; wait 1; tap BuyKey; wait 1; tap PLAY; wait 2; show /CONSTANTS/HUD/SCORESIGN");
		Assert.Equal("25", host.Text("/CONSTANTS/MENU/MAIN_SIGN/SIGN/tk2dTextMesh"));
		// 12:05 left costs 12 * 10 + 5 / 6 + 1; a slow start may cost a little less.
		int price = int.Parse(host.Text("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price/BuyKey/Price"));
		Assert.InRange(price, 111, 121);
		// PLAY without a key starts nothing; the bought key is spent on the start from 25.
		Assert.Equal(1000 - price, host.Pref("TOTAL_MONEY"));
		Assert.Equal(0, host.Pref("KEYS"));
		Assert.InRange(host.Pref("KEY_TARGET_TIME") - now, 895, 960);
		Assert.Equal("25", host.Text("/CONSTANTS/HUD/SCORESIGN/SIGN/SCORE"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ShuffleAndExtraShuffleSetTheWorldOrder()
	{
		const string extra = "/CONSTANTS/MENU/MAIN/MAIN_SHUFFLE/EXTRA_SHUFFLE";
		var host = Seeded("HIGHSCORE i 60;");
		// 60 opens worlds 10 and 11 of stage 2; shuffled, 11 always comes first.
		string output = host.Run("wait 2; tap SHUFFLE; wait 0.5; tap SIGN; wait 1; show /CONSTANTS/SUBMENU; tap SIGN2; wait 1; tap PLAY; wait 2; show /Tiger(Clone)");
		Assert.Equal("(-28.50, -3.00, 0.00)", Pos(output, Cover(2, 1)));
		Assert.Equal("(-25.50, -3.00, 0.00)", Pos(output, Cover(2, 0)));
		Assert.Equal("(-7.50, -1.00, -4.50)", Pos(output, "/Tiger(Clone)"));
		Assert.Contains("Audio: ShuffleOn", output);
		Assert.Equal(1, host.Pref("SHUFFLE_PREF"));

		output += host.Run("wait 2; tap EXTRA_SHUFFLE; wait 0.5; show /CONSTANTS/MENU/MAIN; tap PLAY; wait 2");
		Assert.Equal("(-19.80, 1.50, 0.00)", Pos(output, extra));
		Assert.Equal(2, host.Pref("SHUFFLE_PREF"));

		// Kept across a start; a cover tapped on the map goes first and ends the shuffle.
		output += host.Run("wait 2; show /CONSTANTS/MENU/MAIN; tap SIGN; wait 1; tap " + Cover(0, 3) + "; wait 1; show /CONSTANTS/SUBMENU");
		Assert.Equal("(-19.80, 1.50, 0.00)", Pos(output, extra));
		Assert.Equal("(-28.50, -3.00, 0.00)", Pos(output, Cover(0, 3)));
		Assert.Equal("(-25.50, -3.00, 0.00)", Pos(output, Cover(0, 0)));
		Assert.Equal(0, host.Pref("SHUFFLE_PREF"));

		// A cover that a reorder moved from the front is found by its world, and goes first again.
		output += host.Run("wait 2; tap SIGN; wait 1; tap " + Cover(0, 3) + "; wait 1; tap " + Cover(0, 0) + "; wait 1; show /CONSTANTS/SUBMENU");
		Assert.Equal("(-28.50, -3.00, 0.00)", Pos(output, Cover(0, 0)));
		Assert.Equal("(-25.50, -3.00, 0.00)", Pos(output, Cover(0, 3)));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FactoryDrawsANewBallForCoinsAndTheShelvesChooseOneOrRandom()
	{
		const string menuBall = "/CONSTANTS/MENU/MenuBalls/Tiger(Clone)";
		const string factory = "/CONSTANTS/BALL_MENU/BallFactory/";
		var host = Seeded("TOTAL_MONEY i 1000;BALLS_DISCOVERED s 5,;");
		string toBalls = "wait 2; set " + menuBall + " tag MenuBalls; tap " + menuBall + "; wait 1; ";
		string output = host.Run(toBalls + "tap Button; wait 1; tap Button; wait 3; show /; tap BACKBUTTON; wait 1; set BeachBall tag Ball; tap BeachBall; wait 0.5; tap BACKBUTTON; wait 1; tap PLAY; wait 2; show /BeachBall(Clone)");
		// Below seven balls a draw is always new: it is saved, shown and becomes the menu ball.
		string drawn = host.Text(factory + "Name");
		Assert.NotEqual("BeachBall", drawn);
		Assert.Equal("New!", host.Text(factory + "New"));
		Assert.Equal("(-21.00, 0.75, -4.50)", Pos(output, "/" + drawn + "(Clone)"));
		Assert.Matches("^5,[0-9]+,$", host.Prefs()["BALLS_DISCOVERED"]);
		Assert.Equal(1, host.Pref("BALLS_UNCOVERED"));
		Assert.Equal(500, host.Pref("TOTAL_MONEY"));
		// The ball chosen on the shelf is the one played.
		Assert.Equal("BeachBall", host.Prefs()["SELECTED_BALL"]);
		Assert.Contains("/BeachBall(Clone) (", output);

		output = host.Run(toBalls + "tap /CONSTANTS/BALL_MENU/Random; wait 0.5; tap BACKBUTTON; wait 1; tap PLAY; wait 2; show /");
		Assert.Equal("Random", host.Prefs()["SELECTED_BALL"]);
		Assert.Contains("RANDOM", output);
		Assert.Contains(new[] { "Tiger", "BeachBall", drawn }, name => output.Contains("\n/" + name + "(Clone) (-5.50, -4.00, -4.50)"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ADuplicateDrawRefundsByRarity()
	{
		const string factory = "/CONSTANTS/BALL_MENU/BallFactory/";
		string all = string.Join(",", Enumerable.Range(2, 28));
		var host = Seeded("TOTAL_MONEY i 1000;BALLS_DISCOVERED s " + all + ",;");
		string output = host.Run("wait 2; set /CONSTANTS/MENU/MenuBalls/Tiger(Clone) tag MenuBalls; tap /CONSTANTS/MENU/MenuBalls/Tiger(Clone); wait 1; tap Button; wait 1; tap Button; wait 3; show /CONSTANTS/BALL_MENU; tap BACKBUTTON; wait 1; tap BACKBUTTON; wait 1");
		// Only the epic Cosmic is still new; anything else gives back 100, 500 or 2000 coins.
		string rarity = host.Text(factory + "Class");
		int refund = host.Text(factory + "Name") == "Cosmic" ? 0 : rarity == "" ? 100 : rarity == "Rare!" ? 500 : 2000;
		Assert.Equal(500 + refund, host.Pref("TOTAL_MONEY"));
		Assert.Equal(refund == 0 ? "New!" : "", host.Text(factory + "New"));
		Assert.DoesNotContain("Exception", output);

		// Each rarity's refund, on ball 0 that is always there.
		BallManager.Instance.Init();
		tk2dTextMesh shown = GameObject.Find("CONSTANTS/BALL_MENU/BallFactory/DoubleBall").GetComponent<tk2dTextMesh>();
		foreach (var (rank, text) in new[] { (BallManager.Class.Normal, "+100"), (BallManager.Class.Rare, "+500"), (BallManager.Class.Epic, "+2000") })
		{
			BallManager.Instance.CurrentClass = rank;
			Assert.False(BallManager.Instance.CheckIfNewBall(0));
			Assert.Equal(text, shown.text);
		}
	}

	[Fact]
	public void KeysRefillByWholePeriodsUpToFiveAndCostLessAsTheWaitRunsOut()
	{
		Account.Instance.ProUser = false;
		int now = Now();
		// 1000 s past the target: a key for the target, one for the whole period after it, the next in 800 s.
		PlayerPrefs.SetInt("KEYS", 1);
		PlayerPrefs.SetInt("KEY_TARGET_TIME", now - 1000);
		KeyManager.Instance.Init();
		Assert.Equal(3, PlayerPrefs.GetInt("KEYS"));
		Assert.InRange(PlayerPrefs.GetInt("KEY_TARGET_TIME") - now, 795, 800);

		PlayerPrefs.SetInt("KEY_TARGET_TIME", now - 9100);
		KeyManager.Instance.Init();
		Assert.Equal(5, PlayerPrefs.GetInt("KEYS"));
		// Spending from a full set starts a full period.
		KeyManager.Instance.RemoveKey();
		Assert.Equal(4, PlayerPrefs.GetInt("KEYS"));
		Assert.InRange(PlayerPrefs.GetInt("KEY_TARGET_TIME") - now, 900, 905);

		// A target more than a period away (the clock was turned back) comes back to 900 s.
		PlayerPrefs.SetInt("KEYS", 0);
		PlayerPrefs.SetInt("KEY_TARGET_TIME", now + 5000);
		KeyManager.Instance.Init();
		Assert.Equal(0, KeyManager.KeysNum);
		Assert.InRange(PlayerPrefs.GetInt("KEY_TARGET_TIME") - now, 900, 905);

		// 12:05 left costs 12 * 10 + 5 / 6 + 1; the last seconds cost 1.
		Assert.Equal(121, PriceWith(Now() + 725));
		Assert.Equal(1, PriceWith(Now() + 5));
	}

	static int PriceWith(int target)
	{
		PlayerPrefs.SetInt("KEY_TARGET_TIME", target);
		KeyManager.Instance.Init();
		KeyManager.Instance.Show();
		KeyManager.Instance.Update();
		return KeyManager.KeyPrice;
	}
}
