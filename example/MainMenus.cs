/*
 * Builds the menu group on _canvas: a bar of six buttons and six menus, with each component's
 * serialized fields filled by name through Set. BuildMenus creates menuGroup and the hint badges
 * before the menus, because BuildPlayerMenu and BuildRuneMenu hand playerHint and runeHint on to
 * WeaponBag and RuneList. Each Build*Menu returns its menu switched off, and the result goes into
 * the matching MenuGroup field. One WeaponItem prefab is shared by the player tag and the weapon
 * bag.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The menu bar and its six menus, one open at a time (MenuGroup).
public partial class MainUi
{
	ShopList _shopList;
	ShopItemEgg _shopEgg;
	ShopItemGold _shopGold;

	void BuildMenus()
	{
		// The ToggleGroup made here is also handed to MenuGroup as its _buttonGroup.
		GameObject group = UiObj("MenuGroup", _canvas, typeof(AudioSource), typeof(ToggleGroup), typeof(MenuGroup));
		menuGroup = group.GetComponent<MenuGroup>();
		Set(menuGroup, "_buttonGroup", group.GetComponent<ToggleGroup>());
		Set(menuGroup, "_menuBarHeight", 160f);

		GameObject bar = UiObj("MenuBar", group);
		// The order of these calls sets the order of the bar's buttons; only three of them get a
		// hint badge, and those badges are kept in fields.
		playerHint = MenuButton(bar, "PlayerButton", "Player", menuGroup.ShowPlayerMenu, true);
		heroHint = MenuButton(bar, "HeroButton", "Heroes", menuGroup.ShowHeroMenu, true);
		MenuButton(bar, "AchievementButton", "Achievements", menuGroup.ShowAchievementMenu, false);
		MenuButton(bar, "ShopButton", "Shop", menuGroup.ShowShopMenu, false);
		runeHint = MenuButton(bar, "RuneButton", "Runes", menuGroup.ShowRuneMenu, true);
		MenuButton(bar, "RankButton", "Ranking", menuGroup.ShowRankMenu, false);

		// The menus come after the bar because they read playerHint and runeHint; built earlier,
		// those badges would still be null.
		Set(menuGroup, "_playerMenu", BuildPlayerMenu(group));
		Set(menuGroup, "_heroMenu", BuildHeroMenu(group));
		Set(menuGroup, "_achievementMenu", BuildAchievementMenu(group));
		Set(menuGroup, "_shopMenu", BuildShopMenu(group));
		Set(menuGroup, "_runeMenu", BuildRuneMenu(group));
		Set(menuGroup, "_rankMenu", BuildRankMenu(group));
	}

	// a button of the bar; returns its hint badge (off) when it has one
	static GameObject MenuButton(GameObject bar, string name, string label, UnityEngine.Events.UnityAction show, bool hint)
	{
		Button b = Button(name, bar, show, label);
		// The badge is an Image child of the button, switched off by Off; with hint false the
		// result is null.
		return hint ? Off(Image("Hint", b.gameObject).gameObject) : null;
	}

	static GameObject Menu(GameObject group, string name)
	{
		// Every menu is a 1080 by 1400 object with an Image.
		return Size(UiObj(name, group, typeof(Image)), 1080, 1400);
	}

	GameObject BuildPlayerMenu(GameObject group)
	{
		GameObject menu = Menu(group, "PlayerMenu");
		// One item serves as the prefab for both PlayerTag and WeaponBag.
		WeaponItem weaponItem = MainPrefabs.WeaponItem();

		GameObject tag = UiObj("PlayerTag", menu, typeof(PlayerTag));
		playerTag = tag.GetComponent<PlayerTag>();
		Text("LevelLabel", tag, "Level");
		Set(playerTag, "_level", Text("Level", tag));
		Text("StrengthLabel", tag, "Strength");
		Set(playerTag, "_strength", Text("Strength", tag));
		Text("EnergyLabel", tag, "Energy");
		Set(playerTag, "_energy", Text("Energy", tag));
		Button upgrade = Button("UpgradeButton", tag, playerTag.UpgradePlayerLevelOne);
		// The cost text is a child of the upgrade button.
		Set(playerTag, "_upgradeCost", Text("Cost", upgrade.gameObject));
		// Two 120 by 120 slots are passed in the order Slot0, Slot1.
		Set(playerTag, "_weaponSlots", new[] { Size(UiObj("Slot0", tag, typeof(Image)), 120, 120), Size(UiObj("Slot1", tag, typeof(Image)), 120, 120) });
		Set(playerTag, "_itemPrefab", weaponItem);

		GameObject filters = UiObj("Filters", menu, typeof(AudioSource), typeof(ToggleGroup), typeof(WeaponFilterGroup));
		// Only "All" starts on; the five toggles share the ToggleGroup on Filters.
		Filter(filters, "All", WeaponType.All, true);
		Filter(filters, "Heavy", WeaponType.Heavy, false);
		Filter(filters, "Light", WeaponType.Light, false);
		Filter(filters, "Long", WeaponType.Long, false);
		Filter(filters, "Far", WeaponType.Far, false);

		GameObject bag = UiObj("WeaponBag", menu, typeof(WeaponBag));
		weaponBag = bag.GetComponent<WeaponBag>();
		GameObject items = UiObj("Items", bag, typeof(GridLayoutGroup));
		items.GetComponent<GridLayoutGroup>().cellSize = new Vector2(120, 120);
		Set(weaponBag, "_itemGroup", items);
		Set(weaponBag, "_itemPrefab", weaponItem);
		Set(weaponBag, "_buttonHint", playerHint);

		// the weapon tip shown on a long press; on in the scene so that WeaponItem.Start and WeaponTip.Start find it
		GameObject tip = Size(UiObj("Tip", menu, typeof(Image), typeof(WeaponTip)), 500, 300);
		WeaponTip weaponTip = tip.GetComponent<WeaponTip>();
		Set(weaponTip, "_frame", Image("Frame", tip));
		Set(weaponTip, "_icon", Image("Icon", tip));
		Set(weaponTip, "_name", Text("Name", tip));
		Set(weaponTip, "_levelAndType", Text("LevelAndType", tip));
		Set(weaponTip, "_damage", Text("Damage", tip));
		Set(weaponTip, "_range", Text("Range", tip));
		Set(weaponTip, "_feverTitle", Text("FeverTitle", tip));
		UiObj("Description", tip);
		// Description rows come from a TipRow prefab with a minimum height of 30 and are passed as
		// its Text.
		Set(weaponTip, "_descriptionPrefab", MainPrefabs.TipRow("DescriptionRow", 30).GetComponent<Text>());
		Set(weaponTip, "_funnyDescrition", Size(Text("Funny", tip).gameObject, 460, 60));

		return Off(menu);
	}

	static void Filter(GameObject filters, string name, WeaponType type, bool on)
	{
		GameObject go = UiObj(name, filters, typeof(Image), typeof(Toggle), typeof(WeaponFilter));
		WeaponFilter filter = go.GetComponent<WeaponFilter>();
		filter._filterType = type;
		Toggle toggle = go.GetComponent<Toggle>();
		toggle.isOn = on;
		toggle.group = filters.GetComponent<ToggleGroup>();
		// The listener ignores isOn, so Select runs on every change, whether the toggle switches
		// on or off.
		toggle.onValueChanged.AddListener(isOn => filter.Select());
		Text("Label", go, name);
	}

	GameObject BuildHeroMenu(GameObject group)
	{
		GameObject menu = Menu(group, "HeroMenu");
		GameObject list = UiObj("HeroList", menu, typeof(HeroList));
		Set(list.GetComponent<HeroList>(), "_heroItemPrefab", MainPrefabs.HeroListItem());
		return Off(menu);
	}

	GameObject BuildAchievementMenu(GameObject group)
	{
		GameObject menu = Menu(group, "AchievementMenu");
		GameObject list = UiObj("AchievementList", menu, typeof(AchievementList));
		Set(list.GetComponent<AchievementList>(), "_achievementItemPrefab", MainPrefabs.AchievementItem());
		return Off(menu);
	}

	GameObject BuildShopMenu(GameObject group)
	{
		GameObject menu = Menu(group, "ShopMenu");

		GameObject egg = UiObj("Egg", menu, typeof(ShopItemEgg));
		_shopEgg = egg.GetComponent<ShopItemEgg>();
		Set(_shopEgg, "_frame", Image("Frame", egg));
		Set(_shopEgg, "_title", Text("Title", egg, "扭蛋"));
		// As with every buy button here, the cost text is a child of the button.
		Button eggBuy = Button("BuyButton", egg, _shopEgg.OnBuyButtonClick);
		Set(_shopEgg, "_buyButton", eggBuy);
		Set(_shopEgg, "_cost", Text("Cost", eggBuy.gameObject));

		GameObject gold = UiObj("Gold", menu, typeof(ShopItemGold));
		_shopGold = gold.GetComponent<ShopItemGold>();
		Set(_shopGold, "_frame", Image("Frame", gold));
		Set(_shopGold, "_title", Text("Title", gold));
		Button goldBuy = Button("BuyButton", gold, _shopGold.OnBuyButtonClick);
		Set(_shopGold, "_buyButton", goldBuy);
		Set(_shopGold, "_needDiamond", Text("Cost", goldBuy.gameObject));

		GameObject free = UiObj("FreeGold", menu, typeof(ShopItemGoldFree));
		ShopItemGoldFree shopFree = free.GetComponent<ShopItemGoldFree>();
		Set(shopFree, "_frame", Image("Frame", free));
		Set(shopFree, "_title", Text("Title", free));
		// The free-gold item gets no cost text, only a labelled button.
		Set(shopFree, "_buyButton", Button("BuyButton", free, shopFree.OnBuyButtonClick, "Watch an ad"));

		GameObject list = UiObj("DiamondList", menu, typeof(ShopList));
		_shopList = list.GetComponent<ShopList>();
		Set(_shopList, "_itemPrefabDiamond", MainPrefabs.ShopItem());
		return Off(menu);
	}

	GameObject BuildRuneMenu(GameObject group)
	{
		GameObject menu = Menu(group, "RuneMenu");
		GameObject list = UiObj("RuneList", menu, typeof(GridLayoutGroup), typeof(RuneList));
		runeList = list.GetComponent<RuneList>();
		Set(runeList, "_runeItem", MainPrefabs.RuneItem());
		// RuneList is given the rune badge built in BuildMenus.
		Set(runeList, "_buttonHint", runeHint);
		return Off(menu);
	}

	GameObject BuildRankMenu(GameObject group)
	{
		GameObject menu = Menu(group, "RankMenu");
		Text("MyRankLabel", menu, "My rank");
		// "-" stays in these texts until RankList writes my rank and floor through _myRank and
		// _myLevel.
		Text myRank = Text("MyRank", menu, "-");
		Text("MyLevelLabel", menu, "My floor");
		Text myLevel = Text("MyLevel", menu, "-");
		GameObject list = UiObj("RankList", menu, typeof(RankList));
		RankList rank = list.GetComponent<RankList>();
		// Resources.Load returns null if a sprite is missing, so a missing sprite leaves that
		// field empty.
		Set(rank, "_gold", Resources.Load<Sprite>("UI/rank_gold"));
		Set(rank, "_silver", Resources.Load<Sprite>("UI/rank_silver"));
		Set(rank, "_copper", Resources.Load<Sprite>("UI/rank_copper"));
		Set(rank, "_iron", Resources.Load<Sprite>("UI/rank_iron"));
		Set(rank, "_itemPrefab", MainPrefabs.RankItem());
		Set(rank, "_memptyPrefab", MainPrefabs.RankEmptyRow());
		Set(rank, "_myRank", myRank);
		Set(rank, "_myLevel", myLevel);
		return Off(menu);
	}
}
