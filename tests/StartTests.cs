/*
 * Tests the startup path through the Host. One test seeds the prefs file, runs a script of waits,
 * taps and shows, then checks the displayed texts, the reported script errors and the stored
 * prefs. The other loads the main scene directly, changes the camera's pixel width and steps
 * frames to check the refit and the pause state.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashThenMainMenuWithBestCoinsAndKeys()
	{
		var host = new Host();
		// Each seeded pref line holds a name, a type tag and a value, separated by tabs.
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t42\nTOTAL_MONEY\ti\t1234\n");
		// The unknown command and the missing tap target are reported in the output and the script
		// carries on.
		string output = host.Run("wait 0.7; show /LoadingText; show /WaitText; wait 2; show /CONSTANTS/MENU; bogus; tap NoSuchThing; "
			+ "tap /CONSTANTS/MENU/MAIN_SHOP/SHOP; wait 1; show /CONSTANTS/SUBMENU/STORE/TOTALCOINS");
		Assert.Equal("Loading...", host.Text("/LoadingText"));
		Assert.Equal("Please Wait", host.Text("/WaitText"));
		Assert.Equal("Best : 42", host.Text("/CONSTANTS/MENU/MAIN_HEADLINE/HEADLINE"));
		Assert.Equal("5", host.Text("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/num"));
		Assert.Equal("1,234", host.Text("/CONSTANTS/SUBMENU/STORE/TOTALCOINS"));
		Assert.Contains("Unknown command: bogus", output);
		Assert.Contains("No object: NoSuchThing", output);
		Assert.DoesNotContain("Exception", output);
		// The seed has no KEYS pref, so the 5 shown in the menu was written at start.
		Assert.Equal(5, host.Pref("KEYS"));
	}

	[Fact]
	public void TheViewIsFittedAgainWhenTheScreenChangesShape()
	{
		Host.LoadMain();
		Camera camera = Camera.main;
		Assert.Equal(GameManager.GameState.Menu, GameManager.CurrentGameState);
		float fitted = camera.fieldOfView;
		// Wider than the widest shape in the table: fitted as the widest.
		camera.pixelWidth = 1800;
		// One frame is enough for the refit to be seen.
		Frames(1);
		Assert.Equal(17f, camera.fieldOfView);
		// Portrait pauses the game; landscape again brings the menu back with the first fit.
		camera.pixelWidth = 600;
		Frames(1);
		Assert.Equal(GameManager.GameState.GlobalPause, GameManager.CurrentGameState);
		camera.pixelWidth = 1280;
		Frames(1);
		Assert.Equal(GameManager.GameState.Menu, GameManager.CurrentGameState);
		Assert.Equal(fitted, camera.fieldOfView);
		Engine.RegisterScene("None", () => { });
		Engine.LoadScene("None");
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			// Each step advances the engine by one sixtieth of a second.
			Engine.Step(1f / 60f);
		}
	}
}
