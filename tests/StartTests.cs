using Xunit;

public class StartTests
{
	[Fact]
	public void SplashThenMainMenuWithBestCoinsAndKeys()
	{
		var host = new Host();
		string output = host.Run("wait 0.7; show /LoadingText; show /WaitText; wait 2; show /CONSTANTS/MENU/MAIN; bogus; tap NoSuchThing; show /CONSTANTS/SUBMENU");
		Assert.Equal("Loading...", host.Text("/LoadingText"));
		Assert.Equal("Please Wait", host.Text("/WaitText"));
		Assert.Equal("5", host.Text("/CONSTANTS/MENU/MAIN/UNLOCK/CheckpointsTimer/Keys/num"));
		Assert.Contains("bogus", output);
		Assert.Contains("NoSuchThing", output);
		Assert.Equal(5, host.Pref("KEYS"));
	}
}
