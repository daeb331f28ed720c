using System.Linq;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tap attack, energy, fever and its buffs.
public class FeverTests : GameTest
{
	// Gold boxes drop weapons and runes at random; a fixed seed keeps the runs alike.
	public FeverTests()
	{
		UnityEngine.Random.InitState(7);
	}

	static FeverManager Fever
	{
		get { return FeverManager.instance; }
	}

	// Wins the weapons and equips them from the bag, as a player does.
	static void Equip(params int[] ids)
	{
		foreach (int id in ids)
			Run("call BonusManager BonusManager GainSpecialReward WEAPON " + id);
		Run("click PlayerButton");
		foreach (WeaponItem item in Commands.Find("WeaponBag/Items", true).GetComponentsInChildren<WeaponItem>())
			item.GetComponent<Button>().onClick.Invoke();
		Run("click PlayerButton");
	}

	// Taps with no time passing between them, so the fever does not ebb.
	static void Taps(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Monster monster = Commands.FirstMonster();
			for (int w = 0; monster == null && w < 200; w++)
			{
				Wait(0.1f);
				monster = Commands.FirstMonster();
			}
			Engine.Tap(monster.gameObject);
		}
	}

	static string[] BuffIcons()
	{
		return Commands.Find("Buff/BuffList", true).GetComponentsInChildren<BuffItem>()
			.Select(b => b.transform.Find("Icon").GetComponent<Image>().sprite.name).ToArray();
	}

	[Fact]
	public void TapsKillRaiseTheFeverAndItsBuffs()
	{
		NewGame();
		Equip(4); // fever level 1: gold +20%, monsters reborn 20% sooner
		int touchKills = InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick];
		for (int i = 0; i < 100 && Fever.GetFeverLevel() < 1; i++)
			Run("tap monster");
		Assert.Equal(1, Fever.GetFeverLevel());
		Taps(10); // well into level 1, so that it lasts the checks below
		Assert.True(InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick] > touchKills);
		Assert.True(IsOn("HUD/Combo"));
		Assert.True(int.Parse(Find<Text>("Combo/Number").text) > 20);
		Assert.True(InfoCenter.instance._achievementInfo._combos_max > 20);
		Assert.True(InfoCenter.instance._achievementInfo._fever_count[1] > 0);
		Assert.Equal(1f, Find<Slider>("FeverGauge/Fever1").value);
		Assert.Equal(1.2f, Camera.main.GetComponent<AudioSource>().pitch);
		Assert.True(Find<Slider>("HUD/EnergyBar").value < 1);

		Assert.Equal(new[] { "Buffs/buff_goldup_icon", "Buffs/buff_devilborn_icon" }, BuffIcons());
		Assert.Equal(4f, MonsterManager.instance.GetMonsterRebirthPeriod(), 3);
		BigInteger before = Player._money;
		PlayerManager.instance.GainMoney(new BigInteger(100));
		Assert.Equal(before + new BigInteger(120), Player._money);
		string held = Run("hold Buff 0.6");
		Assert.Contains("点金:金币收集增加20%", held);
		Assert.Contains("挑衅:敌人生成速度增加20%", held);
		Assert.False(IsOn("Buff/BuffTip"));

		Wait(8);
		Assert.Equal(0, Fever.GetFeverLevel());
		Assert.Empty(BuffIcons());
		Assert.Equal(1f, Camera.main.GetComponent<AudioSource>().pitch);
		Assert.False(IsOn("HUD/Combo"));
		NoEngineErrors();
	}

	// How many monsters of the current floor one tap hurts.
	static int HurtByATap()
	{
		Monster[] monsters = TowerManager.instance.GetLevel(1).GetAllMonsters().ToArray();
		BigInteger[] hp = monsters.Select(m => m._hp).ToArray();
		Taps(1);
		return Enumerable.Range(0, monsters.Length).Count(i => monsters[i]._hp < hp[i]);
	}

	[Fact]
	public void ATapHitsAsManyMonstersAsTheWeaponsTargetCount()
	{
		NewGame();
		Assert.Equal(3, TowerManager.instance.GetLevel(1).GetAllMonsters().Count);
		Assert.Equal(1, HurtByATap()); // the bare hand: one target
		Equip(11); // two targets
		Assert.Equal(2, HurtByATap());

		// Every monster the tap kills counts as a tap kill.
		int touchKills = InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick];
		foreach (Monster monster in TowerManager.instance.GetLevel(1).GetAllMonsters())
			monster._hp = new BigInteger(1);
		Taps(1);
		Assert.Equal(touchKills + 2, InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick]);
		Assert.Single(TowerManager.instance.GetLevel(1).GetAllMonsters());
	}

	[Fact]
	public void TirednessFollowsTheEnergy()
	{
		NewGame();
		double max = Fever.GetMaxEnergy();
		string[] icons = { "Buffs/debuff_lv01", "Buffs/debuff_lv02", "Buffs/debuff_lv03" };
		double[] ratios = { 0.4, 0.2, 0.05 };
		for (int i = 0; i < 3; i++)
		{
			Player._energy = max * ratios[i];
			Wait(0.3f);
			Assert.Equal(i + 1, Fever.GetTirednessLevel());
			Assert.Equal(new[] { icons[i] }, BuffIcons());
			Assert.Equal(ratios[i], Find<Slider>("HUD/EnergyBar").value, 2);
		}
		Assert.Contains("能量所剩不多啦", Run("hold Buff 0.6"));

		// Too tired to hit: a tap does nothing.
		Player._energy = 5;
		Monster monster = Commands.FirstMonster();
		BigInteger hp = monster._hp;
		Engine.Tap(monster.gameObject);
		Assert.Equal(hp, monster._hp);
		Assert.Equal(5, Player._energy);

		Player._energy = max;
		Wait(0.3f);
		Assert.Equal(0, Fever.GetTirednessLevel());
		Assert.Empty(BuffIcons());
	}

	[Fact]
	public void FeverLevelsAndTheirAttributes()
	{
		NewGame();
		Equip(2, 10); // 2: attack +10% from level 2; 10: attack +20%, hero speed +20%, fever +20% from level 1
		double energy = Player._energy;
		Taps(19);
		Assert.Equal(0, Fever.GetFeverLevel());
		Assert.Equal(0.95f, Fever.GetFeverRatio(0), 3);
		Assert.Equal(energy - 190, Player._energy, 3);
		Assert.Equal(0f, Fever.GetWeaponFeverEffectValue(EffectField.PlayerAttackIncrease));
		Taps(1);
		Assert.Equal(1, Fever.GetFeverLevel());
		Assert.Equal(0f, Fever.GetFeverRatio(1));
		Assert.Equal(0.2f, Fever.GetWeaponFeverEffectValue(EffectField.PlayerAttackIncrease), 3);
		Assert.Equal(new[] { "3:20", "1:20", "8:20" }, Fever.GetBuffs().Select(b => b[0] + ":" + b[1]));

		Taps(17); // 20 + 17 * 1.2
		Assert.Equal(2, Fever.GetFeverLevel());
		Assert.Equal(0.02f, Fever.GetFeverRatio(2), 3);
		Assert.Equal(0.3f, Fever.GetWeaponFeverEffectValue(EffectField.PlayerAttackIncrease), 3);
		Assert.Equal(BigInteger.MultipleReal(PlayerManager.instance.GetOriginWeaponDamage(), 1.3f), PlayerManager.instance.GetWeaponDamage());
		Taps(60);
		Assert.Equal(3, Fever.GetFeverLevel());
		Assert.Equal(1f, Fever.GetFeverRatio(3));

		// The buffs follow the weapons while the fever lasts.
		PlayerManager.instance.UnequipWeapon(1);
		Assert.Equal(0.1f, Fever.GetWeaponFeverEffectValue(EffectField.PlayerAttackIncrease), 3);
		Wait(0.05f);
		Assert.Single(BuffIcons());

		// A negative value is a fraction below zero and shows without its sign; energy costs less.
		Run("call BonusManager BonusManager GainSpecialReward WEAPON 15");
		PlayerManager.instance.EquipWeapon(15); // 18: energy -20%, 13: hero hp +20%, 17: monster attack -20%
		Assert.Equal(-0.2f, Fever.GetWeaponFeverEffectValue(EffectField.MonsterAttackIncrease), 3);
		Assert.Contains("6:20", Fever.GetBuffs().Select(b => b[0] + ":" + b[1]));
		energy = Player._energy;
		Taps(1);
		Assert.Equal(energy - 8, Player._energy, 3);
	}
}
