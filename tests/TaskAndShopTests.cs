/*
 * Tests the daily task panel, RecordManager's task counting and the shop. Task state lives in
 * Player fields: the task id, the progress count, the reward flag, the refresh count and the leave
 * time. Tests set these fields directly, then Restart so the panel is built from them.
 * RecordManager's event methods are also called directly to see which events advance which task.
 * Shop tests buy through confirm dialogs and check money, diamonds and AchievementInfo counters,
 * and the egg tests seed Unity's random generator to force a reward type.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using BigIntegerLibrary;
using UnityEngine.UI;
using Xunit;

// The daily task and the shop, and RecordManager's task rules.
public class TaskAndShopTests : GameTest
{
	static string TextOf(string path)
	{
		return Find<Text>(path).text;
	}

	/// <summary>
	/// Run ends its answer with "not interactable" when the button is disabled, so this tells a
	/// refused click.
	/// </summary>
	static bool Refused(string click)
	{
		return Run(click).EndsWith("not interactable");
	}

	// the gold an offer's title names ("购买750金币")
	static BigInteger Offer(string path)
	{
		// The first run of digits in the title is taken as the gold amount.
		return new BigInteger(Regex.Match(TextOf(path), "[0-9]+").Value);
	}

	[Fact]
	public void DailyTaskChangesOnceCountsAndIsClaimedOnce()
	{
		NewGame();
		Run("click TaskButton");
		Assert.StartsWith("0/", TextOf("TaskPanel/Value"));
		// The reward is refused before the target is met, and a refresh works only once.
		Assert.True(Refused("click GetRewardButton"));
		Run("click RefreshButton");
		Assert.True(Refused("click RefreshButton"));
		Run("click TaskPanel/CloseButton");

		// the tap-kill task, two kills short
		Player._currentTaskId = 0;
		Player._currentTaskProgressCount = 28;
		Restart();
		Run("click TaskButton");
		Assert.Equal("点击击杀30个怪物", TextOf("TaskPanel/Description"));
		Assert.Equal("28/30", TextOf("TaskPanel/Value"));
		Assert.Equal("10", TextOf("TaskPanel/RewardCount"));
		Assert.True(Refused("click GetRewardButton"));
		KillOneByTaps();
		KillOneByTaps();
		Assert.Equal("30/30", TextOf("TaskPanel/Value"));
		int diamonds = Player._diamond;
		// Claiming closes the panel and hides the task button, which stays hidden after a restart.
		Run("click GetRewardButton");
		Assert.Equal(diamonds + 10, Player._diamond);
		Assert.False(IsOn("TaskPanel"));
		Assert.False(IsOn("TaskButton"));
		Restart();
		Assert.False(IsOn("TaskButton"));
		NoEngineErrors();
	}

	[Fact]
	public void TaskProgressMatchesTypeAndParameter()
	{
		NewGame();
		RecordManager rec = RecordManager.instance;
		// Sets a task with zero progress, runs the events and returns the progress they made.
		Func<int, Action, int> progress = (task, events) =>
		{
			Player._currentTaskId = task;
			Player._currentTaskProgressCount = 0;
			events();
			return Player._currentTaskProgressCount;
		};
		// task 0: tap kills; task 2: bosses; task 1: floors of any kind; task 3: seconds at fever level 1
		Assert.Equal(2, progress(0, () => { rec.OnMonsterKilled(false, true); rec.OnMonsterKilled(true, true, WeaponType.Far); rec.OnMonsterKilled(false); }));
		Assert.Equal(1, progress(2, () => { rec.OnMonsterKilled(true); rec.OnMonsterKilled(false, true); }));
		Assert.Equal(1, progress(1, () => rec.OnLevelAdded()));
		Assert.Equal(7, progress(3, () => { rec.OnFeverLastInLevel(1, 7); rec.OnFeverLastInLevel(2, 5); rec.OnLevelAdded(); }));
		Assert.Equal(0, progress(1, () => rec.OnWeaponGot(WeaponType.Heavy, WeaponClass.Normal)));
	}

	[Fact]
	public void FeverTimeCountsForTheLevelLeft()
	{
		NewGame();
		Player._currentTaskId = 3;
		Player._currentTaskProgressCount = 0;
		RecordManager rec = RecordManager.instance;
		// After 0.7 s at level 1, reaching level 2 records that stay as 1 second. Dropping back to
		// 1 records 0 s for level 2, level 1 has been reached twice, and task 3 gains the 1
		// second.
		rec.OnFeverAchieveLevel(1);
		Thread.Sleep(700);
		rec.OnFeverAchieveLevel(2);
		rec.OnFeverAchieveLevel(1);
		int[] seconds = InfoCenter.instance._achievementInfo._fever_last_time;
		Assert.Equal(new[] { 0, 1, 0, 0 }, seconds);
		Assert.Equal(new[] { 0, 2, 1, 0 }, InfoCenter.instance._achievementInfo._fever_count);
		Assert.Equal(1, Player._currentTaskProgressCount);
	}

	[Fact]
	public void NextDayRollsAFreshTaskFromZero()
	{
		NewGame();
		Player._currentTaskId = 0;
		Player._currentTaskProgressCount = 40;
		// The reward is taken and the refresh used, so a restart on the same day keeps both and
		// hides the button.
		Player._taskGetReward = 1;
		Player._taskRefreshCount = 1;
		Restart();
		Assert.False(IsOn("TaskButton"));
		Assert.Equal(1, Player._taskGetReward);

		// A leave time a day back makes the restart start a new day: reward flag -1, refresh count
		// 0 and progress 0.
		Player._leftTime = DateTime.Now.AddDays(-1);
		Restart();
		Assert.True(IsOn("TaskButton"));
		Assert.Equal(-1, Player._taskGetReward);
		Assert.Equal(0, Player._taskRefreshCount);
		Run("click TaskButton");
		Assert.StartsWith("0/", TextOf("TaskPanel/Value"));
		Assert.False(Refused("click RefreshButton"));

		// a task rolled while the game runs is the one the panel shows when it opens again
		Run("click TaskPanel/CloseButton");
		int shown = Player._currentTaskId;
		// Each CheckTask call with yesterday's leave time rolls again, until the id differs from
		// the one shown. The panel must then show the new task's description filled with its
		// requires value.
		while (Player._currentTaskId == shown)
		{
			Player._leftTime = DateTime.Now.AddDays(-1);
			RecordManager.instance.CheckTask();
		}
		ConfigRecord task = ConfigCenter.instance.GetConfigTable("Task").GetRecord(Player._currentTaskId);
		Run("click TaskButton");
		Assert.Equal(string.Format(task.GetString("description"), task.GetInteger("requires")), TextOf("TaskPanel/Description"));
	}

	[Fact]
	public void ShopSellsDiamondPacksGoldEggAndFreeGold()
	{
		NewGame();
		Run("click ShopButton");
		// Six diamond packs; with 0 diamonds, Gold and Egg are refused.
		Assert.Equal(6, Find<ShopList>("DiamondList").transform.childCount);
		Assert.True(Refused("click Gold/BuyButton"));
		Assert.True(Refused("click Egg/BuyButton"));

		// a diamond pack: billing answers unpaid, unless this test sets a paid answer
		Run("click DiamondList/ShopItem(Clone)/BuyButton");
		// An unpaid answer leaves the diamonds at 0; after the test sets the answer to 1, the same
		// pack adds 60.
		Run("click ConfirmDialog/OKButton");
		Assert.Equal(0, Player._diamond);
		APaymentHelperCall.SetNextAnswerForTest(1);
		Run("click DiamondList/ShopItem(Clone)/BuyButton");
		Run("click ConfirmDialog/OKButton");
		Assert.Equal(60, Player._diamond);

		BigInteger gold = Player._money;
		BigInteger offer = Offer("Gold/Title");
		Run("click Gold/BuyButton");
		Run("click ConfirmDialog/OKButton");
		// The gold buy costs 20 diamonds and counts as one buy.
		Assert.Equal(gold + offer, Player._money);
		AchievementInfo records = InfoCenter.instance._achievementInfo;
		Assert.Equal(20, records._diamond_expense);
		Assert.Equal(1, records._buy_money_times);

		gold = Player._money;
		offer = Offer("FreeGold/Title");
		Run("click FreeGold/BuyButton");
		// Free gold adds its offer without diamonds and is refused afterwards.
		Assert.Equal(gold + offer, Player._money);
		Assert.True(Refused("click FreeGold/BuyButton"));

		Run("click Egg/BuyButton");
		Run("click ConfirmDialog/OKButton");
		// The egg costs 30 diamonds, so the total spent is 20 + 30 = 50.
		Assert.Equal(50, records._diamond_expense);
		Assert.Equal(1, records._lottory_times);
		Run("click Lottery/CloseButton");      // not before the egg opens
		Assert.True(IsOn("Lottery"));
		Wait(1.6f);
		Run("click Lottery/CloseButton");
		Assert.False(IsOn("Lottery"));
		NoEngineErrors();
	}

	// the first seed whose egg draw is of this type
	static int SeedFor(RewardType type)
	{
		// Reseeds Unity's generator with 0, 1, 2 and so on, and returns the first seed whose egg
		// draw is the wanted type.
		for (int seed = 0; ; seed++)
		{
			int param;
			UnityEngine.Random.InitState(seed);
			if (BonusManager.instance.GetEggBonus(out param) == type)
				return seed;
		}
	}

	[Theory]
	[InlineData(RewardType.WEAPON, RewardType.DIAMOND, "UI/icon_diamond")]
	[InlineData(RewardType.RUNE, RewardType.GOLD, "UI/icon_gold")]
	[InlineData(RewardType.DIAMOND, RewardType.RUNE, "Runes/rune_")]
	public void EggShowsTheRewardItDrew(RewardType first, RewardType second, string icon)
	{
		NewGame();
		Player._diamond = 100;
		Run("click ShopButton");
		foreach (RewardType type in new[] { first, second })
		{
			Run("click Egg/BuyButton");
			// Seeding after Buy and before OK makes the draw on confirm start from the state
			// SeedFor found.
			UnityEngine.Random.InitState(SeedFor(type));
			Run("click ConfirmDialog/OKButton");
			Wait(1.6f);
			Run("click Lottery/CloseButton");
		}
		// Only the second reward's icon is checked, so the image must have changed from the first;
		// rune icons start with Runes/rune_.
		Assert.StartsWith(icon, Find<Image>("Lottery/Reward").sprite.name);
	}
}
