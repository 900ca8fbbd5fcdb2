using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Free throws, survival and the level editor from the start; SetNextLevel and the
/// ball's start spots in-process.</summary>
public class ModeTests
{
	const string ChangeMode = "tap /CONSTANTS/MENU/MAIN_MODES/ChangeMode; wait 1; ";
	const string Throw = "collide Tiger(Clone) Floor; drag Tiger(Clone) 3 6; ";
	const string Goal = Throw + "wait 0.5; trigger stay Basket Tiger(Clone); wait 1.5; ";
	const string Miss = Throw + "wait 1; tap /Front; wait 0.5; ";
	const string Ready = "attach Basket GoalScript; set Tiger(Clone) tag Ball; ";

	[Fact]
	public void FreeThrowsKeepStarsAndThunderPerLevelAndReplayTheTip()
	{
		var host = new Host();
		// Every level of world 0 has three stars, level 0 one goal short of thunder.
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t5\nWORLD0LEVEL_SCORE0\ti\t5\n" + string.Concat(Enumerable.Range(1, 4).Select(l => "WORLD0LEVEL_SCORE" + l + "\ti\t3\n")));
		string output = host.Run("wait 2; " + ChangeMode + "show /CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE; tap PLAY; wait 1; "
			+ "tap /CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_0/STAGE_COVERS_0/COVERCOL_0; wait 3; " + Ready
			+ string.Concat(Enumerable.Repeat(Goal, 6)) + "wait 2; show /CONSTANTS/HUD/SCORESIGN/SIGN/SCORE; "
			+ "tap /CONSTANTS/HUD/MAIN_HUD/Level_Switch/PREVIOUS_LEVEL; wait 1; show /CONSTANTS/HUD/GEAR/HIGHSCORE; show /CONSTANTS/HUD/MAIN_HUD/STARS/THUNDER_HUD; "
			+ Miss + Miss + Miss + "show /CONSTANTS/HUD/MAIN_HUD/Tip; tap TipBulb; wait 1");
		Assert.Equal("Free Throws", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE"));
		// The sixth goal is thunder; the floor then opens to level 1, whose sign shows its number.
		Assert.Contains("Audio: NewHighScore", output);
		Assert.Equal("1", host.Text("/CONSTANTS/HUD/SCORESIGN/SIGN/SCORE"));
		Assert.Equal(6, host.Pref("WORLD0LEVEL_SCORE0"));
		Assert.Equal(3, host.Pref("WORLD0LEVEL_SCORE1"));
		// Switched back, level 0 shows its own best and thunder.
		Assert.Equal("6", host.Text("/CONSTANTS/HUD/GEAR/HIGHSCORE"));
		Assert.Contains("/CONSTANTS/HUD/MAIN_HUD/STARS/THUNDER_HUD (", output);
		// Three misses bring the tip bulb; its replay throws a fresh Tiger by level 0's auto-goal.
		Assert.Contains("/CONSTANTS/HUD/MAIN_HUD/Tip/TipBulb (", output);
		Assert.Contains("switched ball, create Tiger", output);
		Assert.Contains("Audio: Tiger volume 1 pitch 1.01", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SurvivalEndsAtOneMissAndKeepsTheBest()
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t100\n");
		const string survival = "wait 2; " + ChangeMode + ChangeMode;
		string output = host.Run(survival + "show /CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE; tap PLAY; wait 3; " + Ready
			+ Goal + "wait 2; " + Goal + "wait 2; " + Miss + "wait 3; show /CONSTANTS/MENU/MAIN_HEADLINE");
		Assert.Contains("\"Survival\n0\"", output);
		Assert.Contains("\"Survival\n2\"", output);
		Assert.Equal("NEW!", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/NEW_BEST"));
		Assert.Equal(2, host.Pref("SURVIVALSCORE"));
		Assert.DoesNotContain("Exception", output);

		// After a restart a run with no goal keeps the best.
		output = host.Run(survival + "tap PLAY; wait 3; " + Ready + Miss + "wait 3; show /CONSTANTS/MENU/MAIN_HEADLINE");
		Assert.Contains("\"Survival\n2\"", output);
		Assert.Equal("", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/NEW_BEST"));
		Assert.Equal(2, host.Pref("SURVIVALSCORE"));
	}

	[Fact]
	public void LevelEditorGoalReloadsTheBallAndLoadsTheNamedLevel()
	{
		var host = new Host();
		string output = host.Run("wait 2; attach Tiger(Clone) RubberScript; set Tiger(Clone) RubberScript World 3; set Tiger(Clone) RubberScript Level 2; "
			+ Ready + "wait 1; show /Level; " + Throw + "wait 1; trigger stay Basket Tiger(Clone); wait 1; show /Level; show /Tiger(Clone); " + Throw + "wait 1", "--level-editor");
		Assert.Contains("Nothing active under /Level", output);
		Assert.Contains("/Level (0.00, 0.00, 0.00)", output);
		Assert.Contains("/Tiger(Clone) (-3.00, -4.00, -4.50)", output);
		// The goal reloads the ball, so it is thrown again; the HUD does not score it.
		Assert.Equal(2, Regex.Matches(output, "Audio: Tiger ").Count);
		Assert.DoesNotContain("BasketPop", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SetNextLevelChoosesStageWorldAndLevel()
	{
		AudioManager.Instance.Init();
		ShopManager.Instance.Init();
		TigerManager tiger = TigerManager.Instance;
		tiger.Init();
		StageManager stages = StageManager.Instance;
		stages.Stage = new StageManager.Stages[11];
		int[] finish = { 25, 50, 75, 100, 150, 200, 300, 500, 750, 1000, 100000 };
		for (int i = 0; i < finish.Length; i++)
		{
			stages.Stage[i].StartScore = i == 0 ? 0 : finish[i - 1];
			stages.Stage[i].FinishScore = finish[i];
		}
		stages.SetupStages();
		tiger.CurrentMode = TigerManager.GameMode.HighScore;
		tiger.SelectedRandom = true;
		tiger.CurrentStage = 0;
		tiger.CurrentWorld = 0;

		// Five points a world, the level from the score's last digit.
		Next(7);
		Assert.Equal((0, 1, 2), (tiger.CurrentStage, tiger.CurrentWorld, tiger.CurrentLevel));
		Assert.True(tiger.NewWorld);
		Assert.False(tiger.NewStage);
		Next(8);
		Assert.Equal((1, 3), (tiger.CurrentWorld, tiger.CurrentLevel));
		Assert.False(tiger.NewWorld);
		// The first stage whose finish is above the score; worlds counted from its start, per 100.
		Next(25);
		Assert.Equal((1, 5, 0), (tiger.CurrentStage, tiger.CurrentWorld, tiger.CurrentLevel));
		Assert.True(tiger.NewStage && tiger.NewWorld);
		Next(233);
		Assert.Equal((6, stages.Stage[6].Worlds[6], 3), (tiger.CurrentStage, tiger.CurrentWorld, tiger.CurrentLevel));
		Next(421);
		Assert.Equal((7, stages.Stage[7].Worlds[4], 1), (tiger.CurrentStage, tiger.CurrentWorld, tiger.CurrentLevel));

		// An extra-shuffled stage draws each of its 25 levels once.
		stages.Stage[0].ExtraShuffled = true;
		var drawn = new List<int>();
		for (int i = 0; i < 25; i++)
		{
			Next(3);
			drawn.Add(tiger.CurrentWorld * 5 + tiger.CurrentLevel);
		}
		Assert.Equal(Enumerable.Range(0, 25), drawn.OrderBy(l => l));

		// Survival draws all 100 levels once each.
		tiger.CurrentMode = TigerManager.GameMode.Survival;
		tiger.CurrentStage = 10;
		drawn.Clear();
		for (int i = 0; i < 100; i++)
		{
			tiger.Ball = null;
			tiger.SetNextLevel();
			drawn.Add(tiger.CurrentWorld * 5 + tiger.CurrentLevel);
		}
		Assert.Equal(Enumerable.Range(0, 100), drawn.OrderBy(l => l));
		tiger.SelectedRandom = false;
		tiger.CurrentMode = TigerManager.GameMode.HighScore;
	}

	static void Next(int score)
	{
		TigerManager.Instance.NewWorld = false;
		TigerManager.Instance.NewStage = false;
		HUDManager.Instance.CurrentScore = score;
		TigerManager.Instance.SetNextLevel();
	}

	[Fact]
	public void LevelSettingsSpotsUnlockAtHundredAndAreSaved()
	{
		PlayerPrefs.SetString("SPOTS_DISCOVERED", "");
		PlayerPrefs.SetInt("SPOTS_NUM", 0);
		GameManager.LevelEditor = false;
		new LevelSettings();
		TigerManager.Instance.CurrentMode = TigerManager.GameMode.HighScore;
		HUDManager.Instance.NewSpot = false;

		// Below 100 only the first spot.
		HUDManager.Instance.CurrentScore = 99;
		Assert.Equal(new Vector2(-5f, -4f), LevelSettings.GetBallPosition(0, 3));
		// At exactly 100 the second spot, discovered and saved once.
		HUDManager.Instance.CurrentScore = 100;
		Assert.Equal(new Vector2(2f, -4f), LevelSettings.GetBallPosition(0, 3));
		Assert.Equal(new Vector2(2f, -4f), LevelSettings.GetBallPosition(0, 3));
		Assert.Equal("0.3.1,", PlayerPrefs.GetString("SPOTS_DISCOVERED"));
		Assert.Equal(1, PlayerPrefs.GetInt("SPOTS_NUM"));
		Assert.True(HUDManager.Instance.NewSpot);
		// A second spot that is the first one is no new spot.
		Assert.Equal(new Vector2(-5.5f, -4f), LevelSettings.GetBallPosition(0, 0));
		Assert.Equal(1, PlayerPrefs.GetInt("SPOTS_NUM"));

		// The challenge keeps the last spot; other modes use the first; the editor its fixed point.
		TigerManager.Instance.CurrentMode = TigerManager.GameMode.InGameChallenge;
		Assert.Equal(new Vector2(2f, -4f), LevelSettings.GetBallPosition(0, 3));
		TigerManager.Instance.CurrentMode = TigerManager.GameMode.Survival;
		Assert.Equal(new Vector2(-5f, -4f), LevelSettings.GetBallPosition(0, 3));
		GameManager.LevelEditor = true;
		Assert.Equal(new Vector2(-3f, -4f), LevelSettings.GetBallPosition(0, 3));
		GameManager.LevelEditor = false;

		// Saved names come back as discovered; blanks and unknown names are skipped.
		PlayerPrefs.SetString("SPOTS_DISCOVERED", "1.2.1,,9.9.9,");
		new LevelSettings();
		Assert.True(LevelSettings.Spot[1].Discovered[1, 2]);
		Assert.False(LevelSettings.Spot[1].Discovered[0, 3]);
		TigerManager.Instance.CurrentMode = TigerManager.GameMode.HighScore;
	}
}
