using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The weapon bag, its filters and new marks, equip, unequip, switch and the long-press tooltip.
public class WeaponTests : GameTest
{
	// Gold boxes drop weapons and runes at random; a fixed seed keeps the runs alike.
	public WeaponTests()
	{
		UnityEngine.Random.InitState(7);
	}

	static void Win(int id)
	{
		Run("call BonusManager BonusManager GainSpecialReward WEAPON " + id);
	}

	// The bag's items as shown, in list order.
	static WeaponItem[] Shown()
	{
		return Commands.Find("WeaponBag/Items", true).GetComponentsInChildren<WeaponItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
	}

	static bool Marked(WeaponItem item, string mark)
	{
		return item.transform.Find(mark).gameObject.activeSelf;
	}

	static string Sprite(string path)
	{
		return Find<Image>(path).sprite.name;
	}

	static int[] Slots
	{
		get { return Player._weaponSlots.ToArray(); }
	}

	[Fact]
	public void WeaponEquippedAndSwitched()
	{
		NewGame();
		Win(1);
		Win(6);
		Win(16);
		Run("click PlayerButton");
		Run("click Light");
		Assert.Equal(6, Shown()[0]._id);
		Run("click Items/WeaponItem(Clone)");
		Assert.Equal(new[] { 6, 0 }, Slots);
		Assert.Equal(WeaponItem.Status.Equiped, Shown()[0]._status);
		Assert.True(Marked(Shown()[0], "Selected"));
		Assert.Equal("6", Find<Text>("PlayerTag/Strength").text);
		Assert.Equal(6, Find<WeaponItem>("Slot0/WeaponItem(Clone)")._id);
		Assert.Equal("Weapons/weapon_6", Sprite("WeaponSwitcher/CurrentWeapon"));
		Assert.False(IsOn("WeaponSwitcher/AlternateSlot"));

		Run("click Far");
		Run("click Items/WeaponItem(Clone)");
		Assert.Equal(new[] { 6, 16 }, Slots);
		Assert.Equal("Weapons/weapon_16", Sprite("AlternateSlot/AlternateWeapon"));

		Run("click WeaponSwitcher");
		Assert.Equal(new[] { 16, 6 }, Slots);
		Assert.Equal(16, PlayerManager.instance.GetCurrentWeaponId());
		Assert.Equal("Weapons/weapon_16", Sprite("WeaponSwitcher/CurrentWeapon"));
		Assert.Equal("Weapons/weapon_6", Sprite("AlternateSlot/AlternateWeapon"));
		Assert.Equal(16, Find<WeaponItem>("Slot0/WeaponItem(Clone)")._id);
		Assert.Equal(6, Find<WeaponItem>("Slot1/WeaponItem(Clone)")._id);

		Restart();
		Assert.Equal(new[] { 16, 6 }, Slots);
		Assert.Equal("Weapons/weapon_16", Sprite("WeaponSwitcher/CurrentWeapon"));
		NoEngineErrors();
	}

	[Fact]
	public void BagFiltersNewMarksAndTooltip()
	{
		NewGame();
		Win(1);
		Win(6);
		Assert.True(IsOn("PlayerButton/Hint"));
		Run("click PlayerButton");
		Assert.Equal(new[] { 1, 6 }, Shown().Select(i => i._id));
		Assert.All(Shown(), i => Assert.True(Marked(i, "New")));

		Run("click Heavy");
		WeaponItem[] heavy = Shown();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, heavy.Select(i => i._id));
		Assert.Equal(new[] { true, false, false, false, false }, heavy.Select(i => Marked(i, "New")));
		Assert.Equal(WeaponItem.Status.NotAcquired, heavy[1]._status);
		heavy[1].GetComponent<Button>().onClick.Invoke(); // a weapon not won yet cannot be equipped
		Assert.Equal(new[] { 0, 0 }, Slots);

		string held = Run("hold Items/WeaponItem(Clone) 1");
		Assert.Contains("Fever 2级起随从攻击力提升10%", held);
		Assert.False(IsOn("PlayerMenu/Tip"));
		Assert.Equal("木棒", Find<Text>("Tip/Name").text);
		Assert.Equal("普通重武器", Find<Text>("Tip/LevelAndType").text);
		Assert.Equal(new[] { 0, 0 }, Slots);
		Assert.DoesNotContain("while held", Run("hold Items/WeaponItem(Clone) 0.2"));

		Run("click PlayerButton");
		Assert.False(IsOn("PlayerButton/Hint"));
		Assert.Empty(Player._weaponNew);
		Run("click PlayerButton");
		Assert.All(Shown(), i => Assert.False(Marked(i, "New")));

		// The slot item, made after the tip was hidden (the short press above equipped the weapon),
		// finds the tip too, and the release that hides it does not unequip.
		Assert.Contains("木棒", Run("hold Slot0/WeaponItem(Clone) 1"));
		Assert.Equal(new[] { 1, 0 }, Slots);
		NoEngineErrors();
	}

	[Fact]
	public void SlotRules()
	{
		NewGame();
		foreach (int id in new[] { 1, 6, 16 })
			Win(id);
		PlayerManager player = PlayerManager.instance;
		player.EquipWeapon(1);
		Assert.Equal(new[] { 1, 0 }, Slots);
		player.EquipWeapon(6);
		Assert.Equal(new[] { 1, 6 }, Slots);
		player.EquipWeapon(16); // both full: the weapon in hand is replaced
		Assert.Equal(new[] { 16, 6 }, Slots);

		player.UnequipWeapon(0);
		Assert.Equal(new[] { 0, 6 }, Slots);
		player.UnequipWeapon(0);
		Assert.Equal(new[] { 0, 6 }, Slots);
		Assert.Equal(6, player.GetAlternateWeaponId());
		Run("click WeaponSwitcher");
		Assert.Equal(new[] { 6, 0 }, Slots);
		Run("click WeaponSwitcher"); // nothing to switch to
		Assert.Equal(new[] { 6, 0 }, Slots);

		// In the bag, a click on an equipped weapon unequips its slot, the alternate one too.
		player.EquipWeapon(16);
		Run("click PlayerButton");
		Run("click Far");
		Run("click Items/WeaponItem(Clone)");
		Assert.Equal(new[] { 6, 0 }, Slots);
		Assert.Equal(WeaponItem.Status.Acquired, Shown()[0]._status);
		Run("click Slot0/WeaponItem(Clone)");
		Assert.Equal(new[] { 0, 0 }, Slots);
		Assert.Equal("Weapons/weapon_0", Sprite("WeaponSwitcher/CurrentWeapon"));
		NoEngineErrors();
	}
}
