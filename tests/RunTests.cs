using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The high-score run from the start: goals, misses and the offers after the last life,
/// the bomb and the bonus round, pause and resume, and the transitions that carry a run.</summary>
public class RunTests
{
	const string Play = "wait 2; tap PLAY; wait 2; attach Basket GoalScript; set Tiger(Clone) tag Ball; ";
	// The ball lands, is thrown, and goes in; or is thrown and missed (the Front tap).
	const string Throw = "collide Tiger(Clone) Floor; drag Tiger(Clone) 3 6; wait 1; ";
	const string Goal = Throw + "trigger stay Basket Tiger(Clone); wait 3; ", Miss = Throw + "tap /Front; wait 1; ";
	const string Show = "show /CONSTANTS/HUD; show /Tiger(Clone); ";
	const string Lives = "/CONSTANTS/HUD/MAIN_HUD/LIVES", Bombs = "/CONSTANTS/HUD/MAIN_HUD/BOMBS";
	const string Score = "/CONSTANTS/HUD/SCORESIGN/SIGN/SCORE", Coins = "/CONSTANTS/HUD/MAIN_HUD/COMBOHUD";

	static string Times(string commands, int n)
	{
		return string.Concat(Enumerable.Repeat(commands, n));
	}

	/// <summary>What each `show` printed for the path, in order: the quoted text, else the position.</summary>
	static List<string> Shown(string output, string path)
	{
		return output.Split('\n').Where(l => l.StartsWith(path + " (")).Select(l => l.Contains('"') ? l.Substring(l.IndexOf('"')).Trim().Trim('"') : l.Substring(path.Length + 1).Trim()).ToList();
	}

	static Host Seeded(string prefs)
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "PLAYER_ID\ts\tp\n" + prefs);
		return host;
	}

	[Fact]
	public void HighScoreRunGoalsScoreComboCoinsAndNextLevel()
	{
		var host = new Host();
		string output = host.Run(Play + "attach /CoinsParent/Coin(Clone) Collect; show /Tiger(Clone); " + Goal + Show + Goal + Show);
		Assert.Equal(new[] { "(-5.50, -4.00, -4.50)", "(-5.45, -4.00, -4.50)", "(-2.50, -4.00, -4.50)" }, Shown(output, "/Tiger(Clone)"));
		Assert.Equal(new[] { "1", "2" }, Shown(output, Score));
		Assert.Equal(new[] { "", "x2" }, Shown(output, Coins + "/ComboText"));
		List<int> coins = Shown(output, Coins).Select(int.Parse).ToList();
		Assert.True(coins[0] > 0 && coins[1] > coins[0], string.Join(",", coins));
		Assert.Equal(new[] { "5", "5" }, Shown(output, Lives));
		Assert.Equal(2, host.Pref("HIGHSCORE"));
		Assert.Equal(2, host.Pref("COMBO_BEST"));
		Assert.DoesNotContain("Exception", output);

		// A new stage's shortfall against its best comes when its first level lands. A miss after
		// every third goal keeps the combo from a bonus round: 12 lives and no bomb reach stage 1.
		host = Seeded("PERMANENT_LIVES\ti\t20\nLIVES_AT_STAGE_1\ti\t40\nBOMBS_AT_STAGE_1\ti\t2\n");
		output = host.Run(Play + Times(Times(Goal, 3) + Miss, 8) + "show " + Lives + "; " + Goal + "wait 6; " + Show);
		Assert.Equal(new[] { "12", "40" }, Shown(output, Lives));
		Assert.Equal(new[] { "2" }, Shown(output, Bombs));
		Assert.Equal(new[] { "25" }, Shown(output, Score));
		Assert.Equal(40, host.Pref("LIVES_AT_STAGE_1"));
	}

	[Fact]
	public void MissCostsALifeThenGiftCoinFlipGameOverAndMenuWithNewBest()
	{
		// Luck 100 wins the flip: the level reloads once more, and the next miss ends the run.
		var host = Seeded("COINFLIP_LUCK\ti\t100\n");
		string output = host.Run(Play + Goal + Miss + Show + Times(Miss, 4) + Show + Miss + Miss + "wait 4; " + Miss + "wait 6; show /CONSTANTS/MENU/MAIN_HEADLINE");
		Assert.Equal(new[] { "4", "X" }, Shown(output, Lives));
		string[] misses = output.Split("Audio: Reload").Skip(2).ToArray();
		Assert.Equal(8, misses.Length);
		// Each miss with a life left reloads the ball for the next throw; an offer does not.
		Assert.All(misses.Take(5), m => Assert.Contains("Audio: Tiger", m));
		Assert.DoesNotContain("Audio: Tiger", misses[5]);
		Assert.Contains("scale gift", misses[5]);
		Assert.Contains("Audio: Spin", misses[6]);
		Assert.Contains("Audio: AddLife volume 1 pitch 0.4", misses[6]);
		Assert.DoesNotContain("switched to menu", misses[6]);
		Assert.Contains("switched to menu", misses[7]);
		Assert.Equal("Best : 1", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE"));
		Assert.Equal("NEW!", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/NEW_BEST"));
		Assert.Equal(1, host.Pref("HIGHSCORE"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void BombScoresWithoutComboAndBonusRoundAwardsLivesAndBomb()
	{
		var host = Seeded("PERMANENT_BOMBS\ti\t1\n");
		string output = host.Run(Play + "tap /CONSTANTS/HUD/MAIN_HUD/BOMBS/bombastic; wait 3; " + Show + Times(Goal, 11) + Show);
		Assert.Equal(new[] { "X", "1" }, Shown(output, Bombs));
		Assert.Equal(new[] { "1", "12" }, Shown(output, Score));
		Assert.Equal("(-5.45, -4.00, -4.50)", Shown(output, "/Tiger(Clone)")[0]);
		// The bomb's goal and the goals up to the target combo pop; the target's goal starts the round.
		int bonus = output.IndexOf("Bonus round");
		int target = output.Substring(0, bonus).Split("Audio: BasketPop").Length - 1;
		Assert.InRange(target, 4, 5);
		Assert.Equal(bonus, output.LastIndexOf("Bonus round"));
		// A life at the target, a life for each bonus goal but the first icon's bomb.
		Assert.Equal(new[] { "5", (5 + target).ToString() }, Shown(output, Lives));
		// After the round the mode is high score again, with the combo from 1.
		Assert.Contains("Audio: BasketPop volume 1 pitch 0.95", output.Substring(output.IndexOf("Audio: Drumroll")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void PauseWithGearOrBackKeyAndPlayResumesTheRun()
	{
		var host = new Host();
		string output = host.Run(Play + Goal + Miss + "tap /CONSTANTS/HUD/GEAR; wait 3; tap PLAY; wait 3; " + Show + "key escape; wait 3; tap PLAY; wait 3; " + Goal + Show);
		Assert.Equal(2, output.Split("pause game").Length - 1);
		Assert.Equal(2, output.Split("set resume button").Length - 1);
		Assert.Equal(new[] { "1", "2" }, Shown(output, Score));
		Assert.Equal(new[] { "4", "4" }, Shown(output, Lives));
		Assert.Equal("(-2.50, -4.00, -4.50)", Shown(output, "/Tiger(Clone)").Last());
		Assert.DoesNotContain("Exception", output);
	}

	// TigerManager.Retry in high score: no life lost at the stage's start score; with no lives
	// left the bomb, then the shop, each once (no gift while a bomb is left), then the coin flip,
	// lost here; the game over holds until PLAY starts a clean run.
	[Fact]
	public void OffersAfterTheLastLifeThenGameOverUntilPlay()
	{
		var host = Seeded("PERMANENT_BOMBS\ti\t1\nTOTAL_MONEY\ti\t100000\nCOINFLIP_LUCK\ti\t-1\n");
		string output = host.Run(Play + Miss + Show + Goal + Times(Miss, 5) + Show + Times(Miss, 3) + "wait 6; tap PLAY; wait 3; " + Show + Goal + Show);
		Assert.Equal(new[] { "5", "X", "5", "5" }, Shown(output, Lives));
		Assert.Equal(new[] { "0", "1", "0", "1" }, Shown(output, Score));
		string[] misses = output.Split("Audio: Reload").Skip(2).ToArray();
		Assert.Equal(10, misses.Length);
		Assert.Contains("Audio: BombLeft", misses[6]);
		Assert.Contains("Audio: BombLeft", misses[7]);
		Assert.Contains("Audio: Spin", misses[8]);
		Assert.Contains("Audio: EndSpinSound", misses[8]);
		Assert.Contains("switched to menu", misses[8]);
		Assert.DoesNotContain("scale gift", output);
		Assert.Contains("Playedfromstart", misses[9]);
		Assert.Equal("(-5.45, -4.00, -4.50)", Shown(output, "/Tiger(Clone)").Last());
		Assert.Equal(1, host.Pref("HIGHSCORE"));
		Assert.DoesNotContain("Exception", output);
	}

	// TransitionManager: while the floor opens the back key and the ball wait; the next level lands
	// with the floor closed. A missed bonus shot opens the floor without a life lost, and ends the
	// round: the next goal is a high-score goal with the combo from 1.
	[Fact]
	public void TransitionHoldsInputAndMissedBonusShotOpensTheFloor()
	{
		var host = new Host();
		string output = host.Run(Play + Throw + "trigger stay Basket Tiger(Clone); wait 0.8; show /Level(Clone); show /Floor; key escape; " + Throw + "wait 1.2; show /Level(Clone); show /Floor; "
			+ Times(Goal, 4) + Show + Throw + "tap /Front; wait 0.5; show /Level(Clone); wait 3; " + Show + Goal + Show);
		List<string> level = Shown(output, "/Level(Clone)"), floor = Shown(output, "/Floor");
		Assert.True(level[0] != "(0.00, 0.00, 0.00)" && floor[0] != "(0.00, 0.00, 0.00)", level[0] + floor[0]);
		Assert.Equal("(0.00, 0.00, 0.00)", level[1]);
		Assert.Equal("(0.00, 0.00, 0.00)", floor[1]);
		Assert.DoesNotContain("pause game", output);
		Assert.Equal(7, output.Split("Audio: Tiger").Length - 1);
		Assert.Contains("Bonus round", output);
		Assert.NotEqual("(0.00, 0.00, 0.00)", level[2]);
		List<string> lives = Shown(output, Lives), score = Shown(output, Score), ball = Shown(output, "/Tiger(Clone)");
		Assert.Equal(lives[0], lives[1]);
		Assert.Equal(score[0], score[1]);
		Assert.NotEqual(ball[0], ball[1]);
		Assert.Equal((int.Parse(score[1]) + 1).ToString(), score[2]);
		Assert.NotEqual(ball[1], ball[2]);
		string afterMiss = output.Substring(output.LastIndexOf("Audio: Reload"));
		Assert.Contains("Audio: BasketPop volume 1 pitch 0.95", afterMiss);
		Assert.DoesNotContain("Exception", output);
	}
}
