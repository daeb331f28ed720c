/*
 * Drives the hero and player menus through typed commands and checks the formulas of HeroManager,
 * MonsterManager and PlayerManager against fixed numbers. Each test starts a fresh save with
 * NewGame. It then either clicks menu buttons or calls the managers directly, and compares
 * BigInteger results as strings so that very large values are checked digit by digit. Gold comes
 * from tapping monsters with KillOneByTaps or straight from GainMoney. Weapons and runes come
 * through BonusManager commands.
 */
using System;
using System.Linq;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The heroes menu and the player menu, and the formulas of HeroManager, MonsterManager and PlayerManager.
public class HeroAndPlayerTests : GameTest
{
	// Gold boxes drop weapons and runes at random; a fixed seed keeps the runs alike.
	public HeroAndPlayerTests()
	{
		// xUnit builds a new instance for each test, so every test starts from the same seed.
		UnityEngine.Random.InitState(7);
	}

	static string TextOf(string path)
	{
		return Find<Text>(path).text;
	}

	static HeroListItem[] HeroItems()
	{
		return Commands.Find("HeroMenu/HeroList", true).GetComponentsInChildren<HeroListItem>();
	}

	/// <summary>
	/// The formulas take this config record rather than the hero id.
	/// </summary>
	static ConfigRecord Hero(int id)
	{
		return ConfigCenter.instance.GetConfigTable("Hero").GetRecord(id);
	}

	/// <summary>
	/// Used to write large expected values, such as 1 followed by 40 zeros.
	/// </summary>
	static string Zeros(int n)
	{
		return new string('0', n);
	}

	[Fact]
	public void HeroUpgradeInTheMenuSpendsGold()
	{
		NewGame();
		Run("click HeroButton");
		Assert.Single(HeroItems());
		Assert.Equal("LV 0", TextOf("HeroItem(Clone)/Level"));
		Assert.Equal("15", TextOf("HeroItem(Clone)/UpgradeButton/Cost"));
		// Run fails the test only on results starting with "error". A disabled button answers with
		// a message ending in "not interactable", which passes through and is checked here.
		Assert.EndsWith("not interactable", Run("click HeroItem(Clone)/UpgradeButton"));
		Assert.False(IsOn("HeroButton/Hint"));

		// Monsters are tapped to death one at a time until the 15 gold for the first upgrade is
		// reached.
		while (Player._money < new BigInteger(15))
			KillOneByTaps();
		Assert.True(Find<Button>("HeroItem(Clone)/UpgradeButton").interactable);
		Assert.True(IsOn("HeroButton/Hint"));

		BigInteger before = Player._money;
		Run("click HeroItem(Clone)/UpgradeButton");
		Assert.Equal(before - new BigInteger(15), Player._money);
		Assert.Equal(1, InfoCenter.instance.GetSingleHeroInfo(0)._level);
		HeroListItem[] items = HeroItems();
		Assert.Equal(2, items.Length);
		Assert.Equal("LV 1", TextOf("HeroItem(Clone)/Level"));
		// After hero 0 is owned, a second row appears for the next hero, priced at 130.
		Assert.Equal("130", items[1].transform.Find("UpgradeButton/Cost").GetComponent<Text>().text);
		// Gives the game time to place the newly owned hero in the scene.
		Wait(3.5f);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Hero>());
		NoEngineErrors();
	}

	[Fact]
	public void HeroMenuBulkButtonsFollowTheLevelAndTheGold()
	{
		NewGame();
		SingleHeroInfo hero = InfoCenter.instance.GetSingleHeroInfo(0);
		hero._owned = true;
		// Level 21 is set directly so that the X10 button shows and X100 does not.
		hero._level = 21;
		PlayerManager.instance.GainMoney(new BigInteger("1" + Zeros(40)));
		Run("click HeroButton");
		Assert.True(IsOn("HeroItem(Clone)/UpgradeX10"));
		Assert.False(IsOn("HeroItem(Clone)/UpgradeX100"));

		BigInteger cost = new BigInteger(0);
		for (int level = 21; level < 31; level++)
			cost += HeroManager.instance.GetUpgradeCost(Hero(0), level);
		BigInteger before = Player._money;
		Run("click HeroItem(Clone)/UpgradeX10");
		Assert.Equal(31, hero._level);
		Assert.Equal(before - cost, Player._money);

		// Ten more X10 clicks take the level from 31 to 131, where X100 appears.
		for (int i = 0; i < 10; i++)
			Run("click HeroItem(Clone)/UpgradeX10");
		Assert.Equal(131, hero._level);
		Assert.True(IsOn("HeroItem(Clone)/UpgradeX100"));
		Run("click HeroItem(Clone)/UpgradeX100");
		Assert.Equal(231, hero._level);

		// Spends all the gold, so every upgrade button must refuse and the level must stay at 231.
		PlayerManager.instance.CostMoney(Player._money, false, true);
		foreach (string button in new[] { "UpgradeButton", "UpgradeX10", "UpgradeX100" })
			Assert.EndsWith("not interactable", Run("click HeroItem(Clone)/" + button));
		Assert.Equal(231, hero._level);
	}

	[Theory]
	[InlineData(0, "hp", 0, "30")]           // level 0 rated as level 1
	[InlineData(0, "hp", 10, "165")]         // section 0: a*x/(b+x)
	[InlineData(0, "hp", 11, "300")]         // section 1 starts again at x=1 with one zero more
	[InlineData(0, "hp", 999, "262" + "0000000000000000000000000000000000000000000000000")]
	[InlineData(0, "hp", 1000, "264" + "00000000000000000000000000000000000000000000000000")] // past the table: its last offset
	[InlineData(1, "hp", 1, "150")]          // c zeros
	[InlineData(2, "attack", 1, "120")]
	[InlineData(2, "cost", 0, "1200")]
	[InlineData(2, "cost", 1, "1200")]
	public void HeroFormulas(int id, string what, int level, string expected)
	{
		NewGame();
		HeroManager heroes = HeroManager.instance;
		// Any string other than "hp" or "attack" selects the upgrade cost.
		BigInteger value = what == "hp" ? heroes.GetHp(Hero(id), level)
			: what == "attack" ? heroes.GetAttack(Hero(id), level) : heroes.GetUpgradeCost(Hero(id), level);
		Assert.Equal(expected, value.ToString());
	}

	[Fact]
	public void MonsterFormulas()
	{
		NewGame();
		MonsterManager monsters = MonsterManager.instance;
		Assert.Equal("20", monsters.GetRepeatLevelMonsterHp(1).ToString());
		Assert.Equal("115", monsters.GetRepeatLevelMonsterHp(11).ToString());   // section 1: 1*B-2 zeros is none
		Assert.Equal("200", monsters.GetRepeatLevelMonsterHp(31).ToString());   // section 3 restarts at its offset, one zero
		Assert.Equal("176" + Zeros(48), monsters.GetRepeatLevelMonsterHp(1000).ToString()); // past the table
		Assert.Equal("2", monsters.GetRepeatLevelMonsterAttack(1).ToString());
		Assert.Equal("5", monsters.GetRepeatLevelMonsterLoot(1).ToString());
		// The base period with no buff. A fever buff that makes monsters reborn 20% sooner lowers
		// it to 4.
		Assert.Equal(5f, monsters.GetMonsterRebirthPeriod());
	}

	[Fact]
	public void HeroUpgradeStopsAtTheFirstUnaffordableLevel()
	{
		NewGame();
		SingleHeroInfo hero = InfoCenter.instance.GetSingleHeroInfo(0);
		// With no gold the upgrade fails and the hero is not marked owned.
		Assert.False(HeroManager.instance.Upgrade(0, 1));
		Assert.False(hero._owned);

		PlayerManager.instance.GainMoney(new BigInteger(40));
		// Asking for zero levels returns false even though gold is available.
		Assert.False(HeroManager.instance.Upgrade(0, 0));
		Assert.True(HeroManager.instance.Upgrade(0, 10)); // 15 (level 0 as 1) + 15, then 27 is too much
		Assert.True(hero._owned);
		Assert.Equal(2, hero._level);
		// 40 − 15 − 15 = 10 gold left.
		Assert.Equal(new BigInteger(10), Player._money);
		// The next level costs 27, more than the 10 left, so nothing changes.
		Assert.False(HeroManager.instance.Upgrade(0, 1));
		Assert.Equal(2, hero._level);
		Assert.Equal(new BigInteger(10), Player._money);
	}

	[Fact]
	public void PlayerMenuShowsAndUpgradesTheLevel()
	{
		NewGame();
		Run("click PlayerButton");
		Assert.Equal(new[] { "1", "5", "9000", "20" },
			new[] { "Level", "Strength", "Energy", "UpgradeButton/Cost" }.Select(p => TextOf("PlayerTag/" + p)));
		Assert.EndsWith("not interactable", Run("click PlayerTag/UpgradeButton"));

		while (Player._money < new BigInteger(20))
			KillOneByTaps();
		BigInteger before = Player._money;
		Run("click PlayerTag/UpgradeButton");
		Assert.Equal(before - new BigInteger(20), Player._money);
		// One upgrade at 20 gold raises strength by one, energy by 100, and the cost to 25.
		Assert.Equal(new[] { "2", "6", "9100", "25" },
			new[] { "Level", "Strength", "Energy", "UpgradeButton/Cost" }.Select(p => TextOf("PlayerTag/" + p)));

		Run("call BonusManager BonusManager GainSpecialReward WEAPON 5");
		Run("click PlayerButton");
		Run("click PlayerButton"); // the bag lists what was won when it opens
		// Weapon 5 is equipped by invoking its bag item's click handler directly.
		Commands.Find("WeaponBag/Items", true).GetComponentsInChildren<WeaponItem>().First(i => i._id == 5).GetComponent<Button>().onClick.Invoke();
		// Level 2 base strength 6 times weapon 5's 5.0 gives 30.
		Assert.Equal("30", TextOf("PlayerTag/Strength"));
		Assert.Equal(5, Find<WeaponItem>("Slot0/WeaponItem(Clone)")._id);
		NoEngineErrors();
	}

	[Fact]
	public void PlayerCostDamageAndUpgradeRules()
	{
		NewGame();
		PlayerManager player = PlayerManager.instance;
		int[] levels = { 1, 2, 3 };
		// The cost follows 20·1.25^(level−1): 20, 25, then 31.25, which shows as 31.
		Assert.Equal(new[] { "20", "25", "31" }, levels.Select(l => { Player._currentPlayerLevel = l; return player.GetUpgradeCost().ToString(); }));
		Assert.Equal(new[] { "5", "6", "7" }, levels.Select(l => { Player._currentPlayerLevel = l; return player.GetOriginWeaponDamage().ToString(); }));
		Player._currentPlayerLevel = 100;
		double exact = 20 * Math.Pow(1.25, 99);
		// The double is compared within one part in a million, so small rounding in the BigInteger
		// result passes.
		Assert.InRange(double.Parse(player.GetUpgradeCost().ToString()), exact * (1 - 1e-6), exact * (1 + 1e-6));

		// Levels are bought one at a time until one is unaffordable.
		Player._currentPlayerLevel = 1;
		player.GainMoney(new BigInteger(50));
		// From 50 gold, level 2 costs 20 and level 3 costs 25, leaving 5. Level 4 costs 31, so
		// buying stops at 3 and the call still returns true.
		Assert.True(player.UpgradePlayer(5));
		Assert.Equal(3, Player._currentPlayerLevel);
		Assert.Equal(new BigInteger(5), Player._money);
		// 5 gold cannot buy the 31 for the next level, so the call returns false.
		Assert.False(player.UpgradePlayer(1));
		Assert.Equal(3, Player._currentPlayerLevel);

		// Damage: level 1 base 5 times weapon 5's 5.0; the heavy rune scales the heavy weapons' damage factors
		// (1.0 + 0.1), the courage rune adds 10%.
		Player._currentPlayerLevel = 1;
		Run("call BonusManager BonusManager GainSpecialReward WEAPON 5");
		Run("call BonusManager BonusManager GainSpecialReward WEAPON 1");
		player.EquipWeapon(5);
		// Level 1 base 5 times weapon 5's 5.0 gives 25.
		Assert.Equal("25", player.GetWeaponDamage().ToString());
		Run("call BonusManager BonusManager GainSpecialReward RUNE 8");
		Assert.Equal("52", player.GetWeaponDamage().ToString());
		Run("call BonusManager BonusManager GainSpecialReward RUNE 3");
		// The courage rune adds 10%: 52 × 1.1 = 57.2, shown as 57.
		Assert.Equal("57", player.GetWeaponDamage().ToString());
		// The origin damage leaves out runes and stays at the plain 25.
		Assert.Equal("25", player.GetOriginWeaponDamage().ToString());
	}
}
