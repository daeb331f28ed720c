/*
 * Drives runes and achievements through the shop, the lists and the managers. Bought eggs unlock
 * runes, repeats level them up, and the rune list puts owned runes first. Rune levels change
 * descriptions, gold and damage. RecordManager advances achievement stages and pays their rewards.
 * Notices and banners are shown one at a time from a queue, so helpers advance game time and poll
 * until the expected text is on screen. Rune levels are often written straight into InfoCenter's
 * rune info to set up a case, and drop tables are checked statistically against their configured
 * weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Runes and achievements, and the rules under them: RecordManager's stages, BonusManager's drops, the
// rune sort and descriptions.
public class RuneAndAchievementTests : GameTest
{
	static string TextOf(string path)
	{
		return Find<Text>(path).text;
	}

	/// <summary>
	/// Rows of the rune and achievement lists share child names such as Name and Level, so text is
	/// read relative to one row.
	/// </summary>
	static string TextOf(Transform item, string child)
	{
		return item.Find(child).GetComponent<Text>().text;
	}

	// Waits until the acquire notice slides in with this text (earlier notices of the queue go first).
	static void WaitForNotice(string text)
	{
		// Polls at most 200 times, half a second of game time each. If the notice never appears,
		// the assert reports the text actually shown instead of looping forever.
		for (int i = 0; i < 200 && !(IsOn("AcquireNotification") && TextOf("AcquireNotification/Description") == text); i++)
			Wait(0.5f);
		Assert.Equal(text, TextOf("AcquireNotification/Description"));
	}

	static Transform RuneRow(int index)
	{
		// Rows are the list's children in display order, so index 0 is the first row shown.
		return Find<RuneList>("RuneList").transform.GetChild(index);
	}

	static int[] RuneLevels
	{
		// A level of 0 means the rune is not owned. Writing this array sets a rune's level without
		// any reward flow.
		get { return InfoCenter.instance._runeIfo._level; }
	}

	[Fact]
	public void EggRuneUnlocksThenLevelsAndTheListShowsItFirst()
	{
		NewGame();
		Player._diamond = 270;
		// Re-seeded after NewGame so that the egg draws do not depend on random calls made while
		// the game started.
		UnityEngine.Random.InitState(7);
		Run("click ShopButton");
		int rune = -1;
		for (int i = 0; i < 9 && rune < 0; i++)
		{
			Run("click Egg/BuyButton");
			Run("click ConfirmDialog/OKButton");
			// The sprite is read before the lottery closes. For a name like "Runes/rune_5",
			// splitting on '_' gives "5" as the rune id.
			string icon = Find<Image>("Lottery/Reward").sprite.name;
			// Lets the lottery finish before it is closed.
			Wait(1.6f);
			Run("click Lottery/CloseButton");
			if (icon.StartsWith("Runes/rune_"))
				rune = int.Parse(icon.Split('_')[1]);
		}
		Assert.True(rune >= 0, "no rune from nine eggs");
		string name = RuneManager.instance.GetName(rune);
		WaitForNotice(name + "已解锁");
		Assert.True(IsOn("RuneButton/Hint"));

		Run("click RuneButton");
		// The new rune is the only owned one, so it sorts first.
		Transform row = RuneRow(0);
		Assert.Equal(name, TextOf(row, "Name"));
		Assert.Equal("LV1", TextOf(row, "Level"));
		// The New marker stays on until the list is closed.
		Assert.True(row.Find("New").gameObject.activeSelf);
		Assert.EndsWith("%", TextOf(row, "Description"));
		Assert.Equal("未获取", TextOf(RuneRow(1), "Level"));

		// the same rune again, while the list is open
		Run("call BonusManager BonusManager GainSpecialReward Rune " + rune);
		// A second copy raises the level from 1 to 2, and the open list updates.
		WaitForNotice(name + " LV1→LV2");
		Assert.Equal("LV2", TextOf(RuneRow(0), "Level"));
		Assert.Equal(2, RuneLevels[rune]);

		// leaving the list counts the new rune as seen
		Run("click RuneButton");
		Assert.False(IsOn("RuneButton/Hint"));
		Assert.Empty(Player._runeNew);
		NoEngineErrors();
	}

	[Fact]
	public void RuneListSortsOwnedByIdThenTheRest()
	{
		NewGame();
		RuneLevels[7] = 1;
		RuneLevels[2] = 4;
		RuneLevels[9] = 2;
		Run("click RuneButton");
		List<string> names = Enumerable.Range(0, 12).Select(i => TextOf(RuneRow(i), "Name")).ToList();
		// Owned runes 2, 7 and 9 come first in id order whatever their levels, then every unowned
		// rune by id.
		int[] expected = { 2, 7, 9, 0, 1, 3, 4, 5, 6, 8, 10, 11 };
		Assert.Equal(expected.Select(i => RuneManager.instance.GetName(i)), names);
		// Assert.Throws needs exactly Exception, not a subclass, when the compared object is not a
		// rune item.
		Assert.Throws<Exception>(() => RuneRow(0).GetComponent<RuneItem>().CompareTo("not a rune"));
	}

	/// <summary>
	/// Worked cases: field 4 at v 0.2 gives 0.6·0.2/1.2 = 0.10. Field 7 at v 0.1 gives 0.9·0.1/1.1
	/// ≈ 0.0818, shown as 8.18%. At v 1.0 these give 0.30 and 0.45.
	/// </summary>
	[Theory]
	[InlineData(0, 1, "随从攻击力提升10.00%")]
	[InlineData(0, 3, "随从攻击力提升20.00%")]
	[InlineData(4, 1, "随从生成时间缩短10.00%")]     // field 4: 0.6·v/(1+v), v 0.2
	[InlineData(4, 9, "随从生成时间缩短30.00%")]     // v 1.0
	[InlineData(6, 1, "体力消耗减少8.18%")]         // field 7: 0.9·v/(1+v), v 0.1
	[InlineData(6, 19, "体力消耗减少45.00%")]       // v 1.0
	[InlineData(8, 2, "重武器收藏加成120.00%")]
	[InlineData(3, 0, "未获得，勇气符文可从宝箱、扭蛋和成就中获得")]
	public void RuneDescriptionShowsTheLevelsValue(int id, int level, string text)
	{
		NewGame();
		RuneLevels[id] = level;
		Assert.Equal(text, RuneManager.instance.GetDescription(id));
	}

	[Fact]
	public void RuneLevelsScaleGoldAndDamage()
	{
		NewGame();
		BigInteger before = Player._money;
		// Each grant is 1000 gold: unowned rune 5 adds nothing, level 1 adds 10% (1100), and level
		// 3 adds 20% (1200).
		PlayerManager.instance.GainMoney(1000);
		RuneLevels[5] = 1;
		PlayerManager.instance.GainMoney(1000);
		RuneLevels[5] = 3;
		PlayerManager.instance.GainMoney(1000);
		Assert.Equal(before + 1000 + 1100 + 1200, Player._money);

		Player._currentPlayerLevel = 30;
		// Weapons are put straight into the bag, so no reward notice or counter is involved.
		Player._weaponBag.AddRange(new[] { 1, 2, 6 });
		PlayerManager.instance.EquipWeapon(2);
		BigInteger plain = PlayerManager.instance.GetWeaponDamage();
		RuneLevels[8] = 1;      // heavy weapons owned: factors 0.1 + 0.2, times the rune's 1.0
		Assert.Equal(BigInteger.MultipleReal(plain, 1.3f), PlayerManager.instance.GetWeaponDamage());
		RuneLevels[8] = 0;
		// Rune 8 is turned off first so that only the courage rune's 10% applies.
		RuneLevels[3] = 1;
		Assert.Equal(BigInteger.MultipleReal(plain, 1.1f), PlayerManager.instance.GetWeaponDamage());
	}

	static AchievementInfo Records
	{
		get { return InfoCenter.instance._achievementInfo; }
	}

	// Waits until the stage banner shows this achievement's stage.
	static void WaitForBanner(string name)
	{
		// Polls every 0.2 seconds of game time, up to 200 times.
		for (int i = 0; i < 200 && !(IsOn("AchievementGet") && TextOf("AchievementGet/Name") == name); i++)
			Wait(0.2f);
		Assert.Equal(name, TextOf("AchievementGet/Name"));
	}

	[Fact]
	public void TapKillsCountShowTheStageBannerAndTheListsProgress()
	{
		NewGame();
		for (int i = 0; i < 5; i++)
			KillOneByTaps();
		Assert.Equal(5, Records._monster_dead_count[0]);
		Assert.Equal(5, Records._monster_dead_count[(int)KillMonsterType.KillByClick]);
		Assert.Equal(5, Records._monster_dead_count[5]);
		WaitForBanner("指尖风暴【1阶】");
		Assert.Equal("50", TextOf("AchievementGet/Count"));
		Assert.False(IsOn("AchievementGet/TitleIcon"));

		Run("click AchievementButton");
		// The fourth row is the tap-kill achievement, whose current stage needs 100 kills.
		Transform item = Find<AchievementList>("AchievementList").transform.GetChild(3);
		Assert.Equal("点击击杀100个怪物", TextOf(item, "Detail"));
		Assert.Equal("5/100", TextOf(item, "Progress"));
		KillOneByTaps();
		// The open list updates after each kill: 6/100 and a bar at 0.06.
		Assert.Equal("6/100", TextOf(item, "Progress"));
		Assert.Equal(0.06f, item.Find("ProgressBar").GetComponent<Slider>().value, 3);
		NoEngineErrors();
	}

	[Fact]
	public void OneStagePerCheckUpToRequireSumWithRewardsByType()
	{
		NewGame();
		RecordManager rec = RecordManager.instance;
		int diamonds = Player._diamond;
		// The 5000 spent at once passes every stage, but each check advances only one stage. Later
		// calls with 0 pay out the remaining stages.
		rec.OnDiamondExpense(5000);             // past all three stages of 挥金如土, one stage a check
		Assert.Equal(1, rec.GetAchievementStep(15));
		// The first stage pays 10 diamonds.
		Assert.Equal(diamonds + 10, Player._diamond);
		rec.OnDiamondExpense(0);
		Assert.Equal(2, rec.GetAchievementStep(15));
		Assert.Equal(0, RuneLevels[5]);          // a rune comes when its banner leaves
		rec.OnDiamondExpense(0);
		rec.OnDiamondExpense(0);
		Assert.Equal(3, rec.GetAchievementStep(15));
		// The three stages pay 310 diamonds in all.
		Assert.Equal(diamonds + 310, Player._diamond);
		AchievementData done = rec.GetItemDataByAchievementId(15);
		Assert.True(done.isOverStep);
		// After the last stage the achievement is marked over, and requires stays at the final
		// 3000.
		Assert.Equal(3000, done.requires);

		BigInteger gold = Player._money;
		// A new best of 60 clears stage 1 and pays 100 gold.
		rec.OnCombosAchievement(60);
		rec.OnCombosAchievement(30);            // not a new best: no check
		Assert.Equal(1, rec.GetAchievementStep(7));
		Assert.Equal(gold + 100, Player._money);
		// Each new best runs one check, so 61 and 62 give stages 2 and 3.
		rec.OnCombosAchievement(61);
		rec.OnCombosAchievement(62);
		Assert.Equal(3, rec.GetAchievementStep(7));
		rec.OnMonsterKilled(true);             // a boss: 屠龙勇士 is done, the kill counters after it are not
		Assert.Equal(1, rec.GetAchievementStep(2));
		Assert.Equal(0, rec.GetAchievementStep(4));

		// Notices come in queue order: the rune unlock comes before the title.
		WaitForNotice("点金符文已解锁");
		Assert.Equal(1, RuneLevels[5]);
		WaitForNotice("连击达人 称号");
		Assert.Equal(new List<int> { 0, 3 }, rec.GetTitlesHadGot());

		Run("click AchievementButton");
		Transform item = Find<AchievementList>("AchievementList").transform.GetChild(15);
		// A finished row shows the Cleared mark in place of its reward.
		Assert.True(item.Find("RewardRoot/Cleared(Clone)").gameObject.activeSelf);
		Assert.False(item.Find("RewardRoot/Reward(Clone)").gameObject.activeSelf);
		NoEngineErrors();
	}

	[Fact]
	public void DropTablesPickByWeight()
	{
		NewGame();
		UnityEngine.Random.InitState(3);
		foreach (string table in new[] { "BoxDrop", "EggDrop" })
		{
			Dictionary<string, double> expected = new Dictionary<string, double>();
			double total = 0;
			foreach (ConfigRecord r in ConfigCenter.instance.GetConfigTable(table).Records())
			{
				expected[(RewardType)r.GetInteger("type") + " " + r.GetInteger("param")] = r.GetInteger("weight");
				total += r.GetInteger("weight");
			}
			Dictionary<string, int> seen = expected.Keys.ToDictionary(k => k, k => 0);
			const int draws = 20000;
			// With a draw count of 20000 and a tolerance of 0.012, a weight that is a quarter of
			// the total passes with between 4760 and 5240 hits.
			for (int i = 0; i < draws; i++)
			{
				int param;
				RewardType type = table == "BoxDrop" ? BonusManager.instance.GetBoxBonus(out param) : BonusManager.instance.GetEggBonus(out param);
				// The seen dictionary holds only configured keys, so a drawn reward missing from
				// the table throws and fails the test.
				seen[type + " " + param]++;
			}
			foreach (string key in expected.Keys)
				Assert.True(Math.Abs(seen[key] / (double)draws - expected[key] / total) < 0.012, table + " " + key + ": " + seen[key]);
		}
	}

	[Fact]
	public void SpecialRewardsAddAWeaponOnceAndGrantTitles()
	{
		NewGame();
		BonusManager bonus = BonusManager.instance;
		int diamonds = Player._diamond;
		bonus.GainSpecialReward(RewardType.DIAMOND, 50);    // paid by the callers, not here
		Assert.Equal(diamonds, Player._diamond);
		bonus.GainSpecialReward(RewardType.WEAPON, 3);
		// A repeated weapon is not added again: the bag, the new list and the weapon counters hold
		// it once.
		bonus.GainSpecialReward(RewardType.WEAPON, 3);
		bonus.GainSpecialReward(RewardType.TITLE, 4);
		Assert.Single(Player._weaponBag, 3);
		Assert.Single(Player._weaponNew, 3);
		Assert.Equal(1, Records._weapon_count_type[(int)WeaponType.All]);
		Assert.Equal(1, Records._weapon_count_class[(int)WeaponClass.Rare]);
		Assert.True(IsOn("PlayerButton/Hint"));
		Assert.Equal(1, Records._titles[4]);
		// The weapon notice comes first, then the title notice. After both are shown the queue is
		// empty.
		WaitForNotice("战斧");
		WaitForNotice("狂热战士 称号");
		Assert.Empty(RecordManager.instance._aquireQueue);
	}
}
