using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashThenMainMenuWithBestCoinsAndKeys()
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "HIGHSCORE\ti\t42\nTOTAL_MONEY\ti\t1234\n");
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
		Assert.Equal(5, host.Pref("KEYS"));
	}
}
