/*
 * Drives the game in two ways to check options, scenery, tutorial pop-ups and button pulses.
 * Host.Run plays a semicolon-separated script of commands such as wait, tap, show, attach, set,
 * collide, drag and trigger, and returns the printed log. The tests assert on its Audio:, Open
 * URL: and show lines, and read the saved prefs back through host.Pref. The other tests skip Host:
 * they step Engine by hand in 1/60 s frames and call managers' Update directly. They reset any
 * static state they change, such as the game state, Dance.StopDance and the Analysis values, so
 * later tests start clean.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Options (sound, music, links), the music-driven scenery, tutorial pop-ups and fingers,
/// and the buttons' press pulse.</summary>
public class OptionsTests
{
	/// <summary>
	/// Matches a logged "Exception: " message followed by its " (in Type." location, so
	/// DoesNotMatch means no exception was printed.
	/// </summary>
	const string Exception = @"Exception: .* \(in \w+\.";

	[Fact]
	public void SoundAndMusicOffAreKeptAcrossStartsAndTheLinksOpen()
	{
		var host = new Host();
		string output = host.Run("wait 2; tap OptionsButton; wait 1; tap SfxOn; tap MusicOn; tap MusicOn; "
			+ "tap /CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/StatsButton; wait 2; tap /CONSTANTS/SUBMENU/STATS/InfoButton; tap /CONSTANTS/SUBMENU/CREDITS/Contact; tap /CONSTANTS/SUBMENU/CREDITS/Rate");
		Assert.Contains("Audio: Click volume 0 ", output);
		// The \d pattern covers sounds whose names are digits, which must also play at volume 0.
		Assert.Matches(@"Audio: \d volume 0 ", output);
		Assert.Contains("Open URL: mailto:", output);
		Assert.Contains("Open URL: market://", output);
		// Each switch is kept as an int pref, with 1 meaning off.
		Assert.Equal(1, host.Pref("SOUND_OFF"));
		Assert.Equal(1, host.Pref("MUSIC_OFF"));
		Assert.DoesNotMatch(Exception, output);

		// The next start: every effect is silent and the icons say off, until switched back on.
		output = host.Run("wait 5; tap OptionsButton; wait 1; show /CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS; tap SfxOff; tap MusicOff; wait 4");
		int mark = output.IndexOf("/CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS (");
		Assert.Contains("Audio: Click volume 0 ", output.Substring(0, mark));
		// Before the mark, no sound with a letter-initial name may log a volume whose first digit
		// is other than 0.
		Assert.DoesNotMatch(@"Audio: [A-Za-z]\w* volume [^0]", output.Substring(0, mark));
		Assert.Matches(@"Audio: \d volume 0 ", output.Substring(0, mark));
		Assert.Contains("SoundButton/SfxOff (", output);
		Assert.DoesNotContain("SoundButton/SfxOn (", output);
		Assert.Contains("MusicButton/MusicOff (", output);
		Assert.DoesNotContain("MusicButton/MusicOn (", output);
		// After the mark, the taps on SfxOff and MusicOff have turned sound back on, so the same
		// sounds play at volume 1.
		Assert.Contains("Audio: Click volume 1 ", output.Substring(mark));
		Assert.Matches(@"Audio: \d volume 1 ", output.Substring(mark));
		Assert.Equal(0, host.Pref("SOUND_OFF"));
		Assert.Equal(0, host.Pref("MUSIC_OFF"));
		Assert.DoesNotMatch(Exception, output);
	}

	[Fact]
	public void SceneryDancesToTheGoalsSounds()
	{
		var host = new Host();
		string output = host.Run("wait 2; tap PLAY; wait 2; attach Scenery Dance; set Scenery Dance Move true; set Scenery Dance MovementAxis 1,0,0; "
			+ "attach Basket GoalScript; set Tiger(Clone) tag Ball; collide Tiger(Clone) Floor; drag Tiger(Clone) 3 6; wait 1; show /Scenery; "
			+ "trigger stay Basket Tiger(Clone); wait 1; show /Scenery");
		// Keeps only the show lines for /Scenery itself: one before the goal and one after it.
		string[] shown = output.Split('\n').Where(l => l.StartsWith("/Scenery (")).ToArray();
		Assert.Equal(2, shown.Length);
		Assert.StartsWith("/Scenery (0.00, ", shown[0]);
		// Substring(10) drops the "/Scenery (" prefix, leaving the x coordinate. The goal's sound
		// must have moved x past 0.05 along the axis set to 1,0,0.
		Assert.True(float.Parse(shown[1].Substring(10).Split(',')[0]) > 0.05f, shown[1]);
		Assert.Contains("Audio: SignHit", output);
		Assert.DoesNotMatch(Exception, output);

		// Scenery placed away from the origin dances around its own place.
		GameManager.CurrentGameState = GameManager.GameState.Menu;
		Dance.StopDance = false;
		// Non-zero Analysis values give Dance something to move by. Menu state and StopDance false
		// let it run.
		Analysis.RotatingValue = Analysis.ScalingValue = 1f;
		GameObject tree = new GameObject("Tree");
		tree.transform.position = new Vector3(5f, 2f, 0f);
		Dance dance = tree.AddComponent<Dance>();
		dance.Move = true;
		dance.MovementSpeed = 60f;
		for (int i = 0; i < 4; i++)
		{
			Engine.Step(1f / 60f);
		}
		// With no axis set, x and y stay at the placed (5, 2). Only z may move, and after four
		// frames it must stay between 0 and 0.2.
		Assert.Equal(new Vector2(5f, 2f), (Vector2)tree.transform.position);
		Assert.InRange(tree.transform.position.z, 0f, 0.2f);
		// Zeroed again so scenery in later tests does not keep moving.
		Analysis.RotatingValue = Analysis.ScalingValue = 0f;
		UnityEngine.Object.Destroy(tree);
		Engine.Step(1f / 60f);
	}

	[Fact]
	public void RateFingerAndTheThankYouPopUpAfterRating()
	{
		var host = new Host();
		// The prefs file holds one entry per line: key, a type letter and a value, separated by
		// tabs.
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t15\n");
		string output = host.Run("wait 2; show /RateCursor(Clone); tap REVIEW_BUTTON; tap PLAY; wait 4; show /PopUp(Clone); tap /PopUp(Clone); wait 1; show /PopUp(Clone)");
		// A best of 15 brings the finger that points at the rate button.
		Assert.Contains("/RateCursor(Clone) (", output);
		Assert.Contains("Open URL: market://", output);
		Assert.Equal(1, host.Pref("HAS_REVIEWED"));
		// Rating marks the review as done and leaves permanent lives at 6.
		Assert.Equal(6, host.Pref("PERMANENT_LIVES"));
		Assert.Contains("\"\nThank You\n\nFor Rating!\"", output);
		// Tapping the pop-up and waiting a second leaves nothing active under it.
		Assert.EndsWith("Nothing active under /PopUp(Clone)", output.Trim());
		Assert.DoesNotMatch(Exception, output);
	}

	[Fact]
	public void AnalysisFollowsTheSpectrumOfTheEffectInPlay()
	{
		Time.timeScale = 1f;
		GameManager.CurrentGameState = GameManager.GameState.Menu;
		AudioManager.Instance.Init();
		GameObject soundtrack = new GameObject("Soundtrack");
		soundtrack.AddComponent<AudioSource>();
		// Analysis is placed on an object that has an AudioSource; one step lets it start.
		soundtrack.AddComponent<Analysis>();
		Engine.Step(1f / 60f);
		SongValues.Effect[] effects = new SongValues().Effects;

		// SignHit is effect 0 in the SongValues table.
		AudioManager.Instance.Play(AudioManager.GameAudio.SignHit, 1f);
		Assert.True(AudioManager.Instance.FxPlaying());
		Assert.Equal(0, AudioManager.Instance.FxInPlay);
		// Each new RotatingValue is that effect's next average value times 10000, in table order.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(effects[0].AverageValues[i] * 10000, NextRead());
		}
		// Another effect's dance starts from its own first value; a plain click changes nothing.
		AudioManager.Instance.PlayBasketPop(1f);
		AudioManager.Instance.PlayClick();
		Assert.Equal(1, AudioManager.Instance.FxInPlay);
		// BasketPop sets the effect to 1 and restarts from its first value. The click after it
		// leaves FxInPlay at 1.
		Assert.Equal(effects[1].AverageValues[0] * 10000, NextRead());
		AudioManager.Instance.Play(AudioManager.GameAudio.CoinCollect, 1f);
		// CoinCollect is effect 4.
		Assert.Equal(4, AudioManager.Instance.FxInPlay);
		UnityEngine.Object.Destroy(soundtrack);
		Engine.Step(1f / 60f);
	}

	/// <summary>
	/// Steps up to 10 frames until RotatingValue differs from its value on entry, then returns it.
	/// For example, a change on the third frame returns after three steps. With no change, it
	/// returns the old value after 10 frames.
	/// </summary>
	static float NextRead()
	{
		float value = Analysis.RotatingValue;
		for (int frame = 0; frame < 10 && Analysis.RotatingValue == value; frame++)
		{
			Engine.Step(1f / 60f);
		}
		return Analysis.RotatingValue;
	}

	[Fact]
	public void TappedButtonPulsesAndEndsAtItsOwnSize()
	{
		GameObject bulb = GameObject.Find("/CONSTANTS/HUD/MAIN_HUD/Tip/TipBulb");
		GameObject key = GameObject.Find("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Price/BuyKey");
		// Uneven scales show that each button returns to its own size, not to a shared default.
		bulb.transform.localScale = new Vector3(2f, 2f, 1f);
		key.transform.localScale = new Vector3(3f, 1f, 1f);

		LerpButtonManager.Instance.Set(LerpButtonManager.Button.TipBulb);
		Frames(4);
		Assert.True(bulb.transform.localScale.x < 2f);
		// A second tap ends the running pulse at once, at its own size.
		LerpButtonManager.Instance.Set(LerpButtonManager.Button.BuyKey);
		// Starting the key's pulse puts the bulb back at exactly (2, 2, 1) at once.
		Assert.Equal(new Vector3(2f, 2f, 1f), bulb.transform.localScale);
		Frames(8);
		Assert.True(key.transform.localScale.x < 3f);
		Frames(30);
		// Thirty more frames, 38 in all for the key, bring it back exactly to (3, 1, 1).
		Assert.Equal(new Vector3(3f, 1f, 1f), key.transform.localScale);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.Step(1f / 60f);
			// Each frame steps the engine, then runs the manager's Update.
			LerpButtonManager.Instance.Update();
		}
	}

	[Fact]
	public void MultiPagePopUpTurnsAPageATapThenHidesAndStartsOverNextTime()
	{
		GameManager.ButtonPosition = new ButtonPositions();
		// Pop-ups left on screen by other tests' managers go first.
		foreach (GameObject old in Engine.ActiveObjects().Where(go => go.name == "PopUp(Clone)"))
		{
			UnityEngine.Object.Destroy(old);
		}
		TutorialManager popUp = TutorialManager.Instance;
		popUp.Init();
		// Showing is forced false so each round starts with the pop-up hidden.
		popUp.Showing = false;
		// The second round checks that the pop-up opens again at its first page.
		for (int round = 0; round < 2; round++)
		{
			popUp.SetupPopUp(TutorialManager.Type.Stars, string.Empty);
			// With no tap, the first page stays up for all 90 frames.
			PopUpFrames(90, false);
			Assert.True(popUp.Showing);
			Assert.Equal("\nAll Stars\n\nCollected!", PopUpText());
			PopUpFrames(90, true);
			Assert.True(popUp.Showing);
			Assert.Equal("\n\nWell Done!", PopUpText());
			PopUpFrames(90, true);
			Assert.False(popUp.Showing);
			Assert.Null(PopUpText());
		}
	}

	/// <summary>Frames of the pop-up, the first one a tap if asked.</summary>
	static void PopUpFrames(int n, bool tap)
	{
		for (int i = 0; i < n; i++)
		{
			// The pointer rests at the origin and is pressed only on the first frame of the batch.
			Engine.SetPointer(Vector3.zero, tap && i == 0, null);
			Engine.Step(1f / 60f);
			TutorialManager.Instance.Update();
		}
	}

	/// <summary>The text of the pop-up on screen, or null.</summary>
	static string PopUpText()
	{
		// Returns the text of the first active tk2dTextMesh whose parent is named PopUp(Clone), or
		// null when there is none.
		return Engine.ActiveObjects().Select(go => Engine.FindComponent(go, "tk2dTextMesh") as tk2dTextMesh)
			.Where(mesh => mesh != null && mesh.transform.parent != null && mesh.transform.parent.name == "PopUp(Clone)")
			.Select(mesh => mesh.text).FirstOrDefault();
	}
}
