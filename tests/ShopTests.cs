using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void ShopSellsLifeBombAndLuckForCoinsAndExtrasWhilePaused()
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "TOTAL_MONEY\ti\t5000\nHIGHSCORE\ti\t30\n");
		string output = host.Run("wait 2; tap PLAY; wait 2; tap GEAR; wait 2; tap /CONSTANTS/MENU/MAIN_SHOP/SHOP; wait 1; "
			+ "tap LivesPack; tap BuyLife; tap BuyBomb; tap BuyLuck; tap BombPack; wait 2; show /CONSTANTS/SUBMENU/STORE; "
			+ "key escape; wait 2; tap PLAY; wait 4; show /CONSTANTS/HUD/MAIN_HUD");
		Assert.DoesNotContain("Exception:", output);
		Assert.DoesNotContain("No object", output);
		// 200 + 400 + 20 for the permanents, 300 for the bomb pack; the lives pack stays locked with lives left.
		Assert.Equal("4,080", host.Text("/CONSTANTS/SUBMENU/STORE/TOTALCOINS"));
		Assert.Equal("6/20", host.Text("/CONSTANTS/SUBMENU/STORE/PermaLives"));
		Assert.Equal("1/10", host.Text("/CONSTANTS/SUBMENU/STORE/PermaBombs"));
		Assert.Equal("52%", host.Text("/CONSTANTS/SUBMENU/STORE/PermaLuck"));
		Assert.Equal("300", host.Text("/CONSTANTS/SUBMENU/STORE/BuyLife/Life_Price"));
		Assert.Equal("600", host.Text("/CONSTANTS/SUBMENU/STORE/BuyBomb/Bomb_Price"));
		Assert.Equal("40", host.Text("/CONSTANTS/SUBMENU/STORE/BuyLuck/Luck_Price"));
		Assert.Equal("1/3", host.Text("/CONSTANTS/SUBMENU/STORE/CONSUMABLES/BombPack/Open/Num"));
		// Resuming adds the bought life and both bombs to the paused run.
		Assert.Equal("6", host.Text("/CONSTANTS/HUD/MAIN_HUD/LIVES"));
		Assert.Equal("2", host.Text("/CONSTANTS/HUD/MAIN_HUD/BOMBS"));
		Assert.Equal(4080, host.Pref("TOTAL_MONEY"));
		Assert.Equal(6, host.Pref("PERMANENT_LIVES"));
		Assert.Equal(1, host.Pref("PERMANENT_BOMBS"));
		Assert.Equal(52, host.Pref("COINFLIP_LUCK"));
		// Stages up to the best score's (stage 1 starts at 25) get the bought life and bomb.
		Assert.Equal(6, host.Pref("LIVES_AT_STAGE_0"));
		Assert.Equal(1, host.Pref("LIVES_AT_STAGE_1"));
		Assert.Equal(1, host.Pref("BOMBS_AT_STAGE_1"));
		Assert.Equal(0, host.Pref("LIVES_AT_STAGE_2"));

		// A bomb pack bought in a pause and carried into a new run (the map's reorder ends the
		// pause) gives its one bomb once.
		host = new Host();
		File.WriteAllText(host.PrefsFile, "TOTAL_MONEY\ti\t5000\nHIGHSCORE\ti\t30\n");
		host.Run("wait 2; tap PLAY; wait 2; tap GEAR; wait 2; tap /CONSTANTS/MENU/MAIN_SHOP/SHOP; wait 1; tap BombPack; wait 2; key escape; wait 2; "
			+ "tap SIGN; wait 1; tap /CONSTANTS/SUBMENU/CHECKPOINTS_MAIN/CHECKPOINTS/CHECKPOINT_0/STAGE_COVERS_0/COVERCOL_1; wait 1; key escape; wait 1; "
			+ "tap PLAY; wait 4; show /CONSTANTS/HUD/MAIN_HUD/BOMBS");
		Assert.Equal("1", host.Text("/CONSTANTS/HUD/MAIN_HUD/BOMBS"));
	}

	[Fact]
	public void StatsCreditsAndTimePlayed()
	{
		var host = new Host();
		File.WriteAllText(host.PrefsFile, "UPDATEDV2\ti\t1\nHIGHSCORE\ti\t60\nCOINS_BEST\ti\t12345\nCOMBO_BEST\ti\t7\nSHOTS\ti\t3\nSHOTS_MISSED\ti\t1\n"
			+ "SPOTS_NUM\ti\t4\nBALLS_UNCOVERED\ti\t2\nTIME_PLAYED\ti\t3590\n");
		string output = host.Run("wait 2; tap PLAY; wait 12; tap GEAR; wait 2; tap OptionsButton; tap /CONSTANTS/MENU/MAIN_OPTIONS/OPTIONS/StatsButton; wait 1; "
			+ "tap Clock; show /CONSTANTS/SUBMENU; tap /CONSTANTS/SUBMENU/STATS/InfoButton; show /CONSTANTS/SUBMENU/CREDITS; key escape; key escape; wait 1; show /CONSTANTS/SUBMENU");
		Assert.DoesNotContain("Exception:", output);
		Assert.DoesNotContain("No object", output);
		Assert.Contains("BEST SCORE : 60\nSPOTS DISCOVERED : 4/100\nBALLS UNCOVERED : 3/30\nMOST COINS IN A RUN : 12,345\nBEST COMBO : x7\nSHOTS MISSED : 33%", output);
		// 3590 s before, plus the 16 s since the start that the pause adds.
		Assert.Contains("TIME PLAYED\n1 Hours 0 Mins", output);
		Assert.Equal(3606, host.Pref("TIME_PLAYED"));
		Assert.Equal(1, host.Pref("HAS_SEEN_STATS"));
		Assert.Contains("/CONSTANTS/SUBMENU/CREDITS (", output);
		// Back from the credits goes to the stats, and back again to the menu: nothing shown under SUBMENU.
		string[] lines = output.TrimEnd().Split('\n');
		Assert.StartsWith("/CONSTANTS/SUBMENU (", lines[lines.Length - 1]);
	}

	[Fact]
	public void AccountPricesFollowTheTablesAndCaps()
	{
		Account account = Account.Instance;
		PlayerPrefs.SetString("PLAYER_ID", "test");
		PlayerPrefs.SetInt("HIGHSCORE", 0);
		account.Init();
		// Life: lives beyond the starting 5 and the review life index the table; past it, free.
		PlayerPrefs.SetInt("HAS_REVIEWED", 1);
		PlayerPrefs.SetInt("PERMANENT_LIVES", 7);
		Assert.Equal(300, account.GetPrice(ShopManager.ShopType.Life));
		PlayerPrefs.SetInt("HAS_REVIEWED", 0);
		PlayerPrefs.SetInt("PERMANENT_LIVES", 18);
		Assert.Equal(10000, account.GetPrice(ShopManager.ShopType.Life));
		PlayerPrefs.SetInt("PERMANENT_LIVES", 40);
		Assert.Equal(20, account.PermanentLives());
		Assert.Equal(0, account.GetPrice(ShopManager.ShopType.Life));
		// Bomb: one step a bomb, the count capped at 10 and the index at the last price.
		PlayerPrefs.SetInt("PERMANENT_BOMBS", 3);
		Assert.Equal(1000, account.GetPrice(ShopManager.ShopType.Bomb));
		PlayerPrefs.SetInt("PERMANENT_BOMBS", 12);
		Assert.Equal(5000, account.GetPrice(ShopManager.ShopType.Bomb));
		// Luck: the smaller of the doubling table and the linear cap; luck is capped at 100.
		PlayerPrefs.SetInt("COINFLIP_LUCK", 60);
		Assert.Equal(640, account.GetPrice(ShopManager.ShopType.Luck));
		PlayerPrefs.SetInt("COINFLIP_LUCK", 70);
		Assert.Equal(20000, account.GetPrice(ShopManager.ShopType.Luck));
		PlayerPrefs.SetInt("COINFLIP_LUCK", 130);
		Assert.Equal(35000, account.GetPrice(ShopManager.ShopType.Luck));
	}

	[Fact]
	public void StageBestsOnlyRiseAndTheShortfallGoesToTheHud()
	{
		Account account = Account.Instance;
		StageManager.Instance.Stage = new StageManager.Stages[11];
		TransitionManager.Instance.NewBestLives = false;
		TransitionManager.Instance.NewBestBombs = false;
		HUDManager.Instance.ExtraLives = 0;
		HUDManager.Instance.ExtraBombs = 0;
		PlayerPrefs.SetInt("LIVES_AT_STAGE_2", 5);
		PlayerPrefs.SetInt("BOMBS_AT_STAGE_2", 1);

		account.SetLivesAtStage(2, 7, 0);
		Assert.Equal(7, account.GetLivesAtStage(2));
		Assert.Equal(7, StageManager.Instance.Stage[2].StartLives);
		Assert.True(TransitionManager.Instance.NewBestLives);
		Assert.Equal(1, account.GetBombsAtStage(2));
		Assert.False(TransitionManager.Instance.NewBestBombs);
		Assert.Equal(1, HUDManager.Instance.ExtraBombs);

		account.SetLivesAtStage(2, 4, 3);
		Assert.Equal(7, account.GetLivesAtStage(2));
		Assert.Equal(3, HUDManager.Instance.ExtraLives);
		Assert.Equal(3, account.GetBombsAtStage(2));
		Assert.Equal(3, StageManager.Instance.Stage[2].StartBombs);
		Assert.True(TransitionManager.Instance.NewBestBombs);

		// Bought permanents add to the stored counts, read back within 100 lives and 20 bombs.
		account.AddPermanentsAtStage(2, 100, 30);
		Assert.Equal(100, StageManager.Instance.Stage[2].StartLives);
		Assert.Equal(20, StageManager.Instance.Stage[2].StartBombs);
		Assert.Equal(107, PlayerPrefs.GetInt("LIVES_AT_STAGE_2"));
	}
}
