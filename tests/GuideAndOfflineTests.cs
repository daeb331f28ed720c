/*
 * Plays a new save through the guide's three steps, and checks the offline report after a restart
 * with a back-dated leave time. GuideShows reads which step panel is on, while the facts set
 * player fields, restart and compare the screen and money.
 */
using System;
using BigIntegerLibrary;
using UnityEngine.UI;
using Xunit;

// The guide's three steps and the offline report.
public class GuideAndOfflineTests : GameTest
{
	/// <summary>
	/// Gives "none" when the HUD guide is hidden, else the first active step panel in the order 1,
	/// 2, 3, or "?" if none is on.
	/// </summary>
	static string GuideShows()
	{
		if (!IsOn("HUD/Guide"))
			return "none";
		return IsOn("Guide/Step1") ? "1" : IsOn("Guide/Step2") ? "2" : IsOn("Guide/Step3") ? "3" : "?";
	}

	[Fact]
	public void GuideStepsAreDoneByAKillAWeaponAndAHeroUpgrade()
	{
		NewGame();
		Assert.Equal("1", GuideShows());
		// The first kill moves the save to step 2, but its panel stays hidden until a weapon is
		// won.
		KillOneByTaps();
		// step 2 waits for a weapon to be won, also over a restart
		Assert.Equal(2, Player._guideStep);
		Assert.Equal("none", GuideShows());
		Restart();
		Assert.Equal("none", GuideShows());

		// the first share wins a weapon
		Run("click HUD/ShareButton");
		Run("click ShareDialog/ShareButton");
		Run("click ShareResult/GetButton");
		Assert.Equal("2", GuideShows());
		Run("click PlayerButton");
		Run("click WeaponBag/Items/WeaponItem(Clone)");
		Assert.Equal(4, PlayerManager.instance.GetCurrentWeaponId());
		Assert.Equal("3", GuideShows());
		Run("click PlayerButton");

		// an upgrade the player can't afford leaves step 3 as it is
		PlayerManager.instance.CostMoney(Player._money, false, true);
		Run("click HeroButton");
		Assert.EndsWith("not interactable", Run("click HeroItem(Clone)/UpgradeButton"));
		Assert.Equal("3", GuideShows());
		// 15 gold buys the first hero level, as the offline tests also rely on.
		while (Player._money < new BigInteger(15))
			KillOneByTaps();
		Run("click HeroItem(Clone)/UpgradeButton");
		Assert.Equal(4, Player._guideStep);
		Assert.Equal("none", GuideShows());
		Restart();
		Assert.Equal("none", GuideShows());
		NoEngineErrors();
	}

	[Fact]
	public void OfflineReportShowsTheTimeAwayAndPaysTheGoldShown()
	{
		NewGame();
		Player._money = new BigInteger(15);
		Assert.True(HeroManager.instance.Upgrade(0, 1));
		// 27 hours 5 minutes away, so the report reads "27:5:": hours are not folded into days and
		// minutes are unpadded.
		Player._leftTime = DateTime.Now.AddHours(-27).AddMinutes(-5);
		BigInteger before = Player._money;
		Restart();

		Assert.True(IsOn("Dialogs/OfflineReport"));
		string text = Find<Text>("OfflineReport/Content").text;
		Assert.Contains("\n27:5:", text);
		BigInteger paid = Player._money - before;
		Assert.True(paid > new BigInteger(0));
		Assert.Contains(NumberPrinter.GetNumberDisplay(paid) + "金币", text);
		Run("click OfflineReport/OKButton");
		Assert.False(IsOn("Dialogs/OfflineReport"));
		NoEngineErrors();
	}

	// Nothing is reported under the minimum time away, nor when no hero fought meanwhile.
	[Theory]
	[InlineData(50, true)]
	[InlineData(3600, false)]
	public void OfflineReportNeedsTimeAwayAndAHero(int secondsAway, bool ownsHero)
	{
		NewGame();
		if (ownsHero)
		{
			Player._money = new BigInteger(15);
			Assert.True(HeroManager.instance.Upgrade(0, 1));
		}
		// 50 seconds with a hero is under the minimum, and 3600 seconds without a hero has nobody
		// fighting.
		Player._leftTime = DateTime.Now.AddSeconds(-secondsAway);
		BigInteger before = Player._money;
		Restart();
		Assert.False(IsOn("Dialogs/OfflineReport"));
		Assert.Equal(before, Player._money);
	}
}
