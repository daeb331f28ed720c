using System;
using System.Collections.Generic;
using System.Linq;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The heroes' battle clears floors, the tower grows and the camera follows; the boss floor's key
// unlocks the next stage.
public class TowerTests : GameTest
{
	static Level Floor(int number)
	{
		return TowerManager.instance.GetLevel(number);
	}

	static void WaitFor(Func<bool> done, float seconds, float step = 1f)
	{
		for (float t = 0; t < seconds && !done(); t += step)
			Wait(step);
		Assert.True(done(), "not reached in " + seconds + "s");
	}

	static void BuyHeroes(int levels)
	{
		Player._money = new BigInteger("100000000");
		Assert.True(HeroManager.instance.Upgrade(0, levels));
		Assert.True(HeroManager.instance.Upgrade(1, levels));
	}

	[Fact]
	public void BattleClearsAFloorAndOpensTheNext()
	{
		NewGame();
		float cameraY = Camera.main.transform.position.y;
		Assert.Equal(3, Floor(1).GetAllMonsters().Count);
		Assert.Empty(Floor(2).GetAllMonsters());
		BuyHeroes(5);
		BigInteger money = Player._money;

		WaitFor(() => Player._currentTowerLevel == 2, 60);

		Assert.Equal(1, Player._currentClearLevel);
		Assert.Equal(3, Floor(2).GetAllMonsters().Count);
		Assert.Empty(Floor(3).GetAllMonsters());
		Assert.Equal(cameraY + TowerPrefabs.NormalHeight, Camera.main.transform.position.y, 3);
		Assert.True(Player._money > money);
		Assert.Equal("2", Commands.Find("Canvas/HUD/TowerLevel", false).GetComponent<Text>().text);
		// the cleared floor's monsters are reborn
		WaitFor(() => Floor(1).GetAllMonsters().Count > 0, 10);
		NoEngineErrors();
	}

	[Fact]
	public void HeroesThatFallToMonstersTheyCannotKillCountNoKill()
	{
		NewGame();
		foreach (Monster monster in Floor(1).GetAllMonsters())
			monster._hp = new BigInteger("1000000000");
		BuyHeroes(1);
		WaitFor(() => UnityEngine.Object.FindObjectsOfType<Hero>().Length < InfoCenter.instance._achievementInfo._hero_creat_count, 60);
		Assert.Equal(0, InfoCenter.instance._achievementInfo._monster_dead_count[0]);
		NoEngineErrors();
	}

	[Fact]
	public void BossKeyUnlocksTheNextStage()
	{
		NewGame();
		Player._currentTowerLevel = 10;
		Player.Save();
		Restart();
		Monster boss = Floor(10).GetAllMonsters()[0];
		Assert.True(boss._isBoss);
		GameObject key = Floor(11).transform.Find("Key").gameObject;
		Assert.False(key.activeSelf);
		BuyHeroes(30);

		WaitFor(() => Player._currentClearLevel == 10, 120);
		Assert.True(key.activeSelf);
		Assert.Equal(10, Player._currentTowerLevel);
		// the key waits for its tap, also over a restart
		Restart();
		key = Floor(11).transform.Find("Key").gameObject;
		Assert.True(key.activeSelf);

		Run("tap " + Commands.PathOf(key));
		Assert.Equal(11, Player._currentTowerLevel);
		Assert.False(key.activeSelf);
		Assert.Equal(3, Floor(11).GetAllMonsters().Count);
		for (int i = 1; i <= 10; i++)
			Assert.Empty(Floor(i).GetAllMonsters());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Hero>());
		Assert.NotNull(Floor(12));
		NoEngineErrors();
	}

	// Deep in the tower only the floors around the current one are built, and climbing drops those far below.
	[Fact]
	public void DeepFloorsFightRegenerateAndTrimTheTowerBelow()
	{
		NewGame();
		Player._currentTowerLevel = 25;
		Player._currentClearLevel = 24;
		Player.Save();
		Restart();
		Assert.ThrowsAny<Exception>(() => Floor(5));
		for (int i = 6; i <= 26; i++)
			Assert.Equal(i >= 21 && i <= 25 ? 3 : 0, Floor(i).GetAllMonsters().Count);
		// two boss floors (10, 20) and 22 normal ones lie below floor 25
		Assert.Equal(2 * TowerPrefabs.BossHeight + 22 * TowerPrefabs.NormalHeight, Floor(25).transform.localPosition.y, 3);
		Assert.Equal(Floor(25).transform.localPosition.y + TowerPrefabs.NormalHeight, Floor(26).transform.localPosition.y, 3);
		Assert.Equal(1 + Floor(25).transform.localPosition.y, Camera.main.transform.position.y, 3);

		// a hurt monster regains hp over time
		Monster monster = Floor(25).GetAllMonsters()[0];
		for (int i = 0; i < 5; i++)
			Run("tap " + Commands.PathOf(monster.gameObject));
		BigInteger hurt = monster._hp;
		Wait(3.1f);
		Assert.True(monster._hp > hurt && monster._hp < monster._maxHp);
		Wait(60);
		Assert.Equal(monster._maxHp, monster._hp);

		// a weak hero starts on the stage's first floor, bounces off the monsters and dies
		Player._money = new BigInteger("100000000");
		Assert.True(HeroManager.instance.Upgrade(0, 1));
		HashSet<Hero.Status> seen = new HashSet<Hero.Status>();
		WaitFor(() =>
		{
			foreach (Hero hero in UnityEngine.Object.FindObjectsOfType<Hero>())
			{
				Assert.InRange(hero._currentLevel._levelNumber, 21, 25);
				seen.Add(hero._status);
			}
			return seen.Contains(Hero.Status.Dead);
		}, 40, 0.1f);
		Assert.Contains(Hero.Status.KickBack, seen);
		Wait(0.5f);
		Assert.Equal(UnityEngine.Object.FindObjectsOfType<Hero>().Length.ToString(), Find<Text>("HUD/HeroCount").text);

		BuyHeroes(30);
		WaitFor(() => Player._currentTowerLevel == 26, 120);
		Assert.ThrowsAny<Exception>(() => Floor(8));
		Assert.Equal(3, Floor(26).GetAllMonsters().Count);
		Assert.Empty(Floor(27).GetAllMonsters());
		Assert.Equal(1 + Floor(26).transform.localPosition.y, Camera.main.transform.position.y, 3);
		Restart();
		Assert.Equal(25, Player._currentClearLevel);
		NoEngineErrors();
	}

	// Gold boxes stand in for some monsters: five times the loot, and a bonus drawn from the BoxDrop table.
	[Fact]
	public void GoldBoxPaysItsLootAndABonus()
	{
		UnityEngine.Random.InitState(3);
		NewGame();
		Player._currentPlayerLevel = 10;
		Player.Save();
		Restart();
		// one monster is left alone so that the floor never clears and the others keep being reborn
		Monster keep = Floor(1).GetAllMonsters()[2];
		int bonuses = 0;
		for (int cycle = 0; cycle < 200 && bonuses == 0; cycle++)
		{
			foreach (Monster monster in Floor(1).GetAllMonsters().ToArray())
			{
				if (monster == keep)
					continue;
				bool box = monster._isGoldBox;
				BigInteger money = Player._money, loot = monster._loot;
				int before = Player._diamond + Player._weaponBag.Count + InfoCenter.instance._runeIfo._level.Sum();
				Run("tap " + Commands.PathOf(monster.gameObject));
				Assert.True(monster._hp <= 0);
				int after = Player._diamond + Player._weaponBag.Count + InfoCenter.instance._runeIfo._level.Sum();
				Assert.True(Player._money - money >= loot);
				if (box)
				{
					Assert.Equal(BigInteger.MultipleReal(MonsterManager.instance.GetRepeatLevelMonsterLoot(1), 5), loot);
					bonuses += after - before;
				}
			}
			Wait(5);
		}
		Assert.True(bonuses > 0);
		Assert.Equal(1, Player._currentTowerLevel);
		NoEngineErrors();
	}
}
