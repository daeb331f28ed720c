using BigIntegerLibrary;
using UnityEngine;
using Xunit;

// Job 3: the heroes' battle clears floors, the tower grows and the camera follows; the boss floor's key
// unlocks the next stage.
public class TowerTests : GameTest
{
	static Level Floor(int number)
	{
		return TowerManager.instance.GetLevel(number);
	}

	static void WaitFor(System.Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1f)
			Wait(1f);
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
		Assert.Equal("2", Commands.Find("Canvas/HUD/TowerLevel", false).GetComponent<UnityEngine.UI.Text>().text);
		// the cleared floor's monsters are reborn
		WaitFor(() => Floor(1).GetAllMonsters().Count > 0, 10);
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
		Assert.Empty(Object.FindObjectsOfType<Hero>());
		Assert.NotNull(Floor(12));
		NoEngineErrors();
	}
}
