/*
 * Builds the list items and rows that the menus and managers are given as prefabs. Each function
 * makes a parentless UI object with an item component and creates the child images, texts, sliders
 * and buttons by name. These are set into the item's serialized fields, and the root is passed to
 * Prefab. A function returns the component or the GameObject, whichever the receiving field takes.
 * Every call builds a new object, which is why BuildPlayerMenu calls WeaponItem once and shares
 * the result.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The list items and rows of scene Main, as its prefab assets hold them.
public static class MainPrefabs
{
	public static HeroListItem HeroListItem()
	{
		GameObject go = UiObj("HeroItem", null, typeof(HeroListItem), typeof(AudioSource));
		HeroListItem item = go.GetComponent<HeroListItem>();
		Set(item, "_portrait", Image("Portrait", go));
		Set(item, "_name", Text("Name", go));
		Set(item, "_level", Text("Level", go));
		Set(item, "_timerSlider", Slider("Timer", go));
		Set(item, "_hp", Text("Hp", go));
		Set(item, "_attack", Text("Attack", go));
		Set(item, "_speed", Text("Speed", go));
		// Only the single upgrade button gets a listener here; the x10 and x100 buttons are made
		// without one.
		Button up = Button("UpgradeButton", go, item.Upgrade);
		Set(item, "_upgradeButton", up);
		Set(item, "_upgradeCost", Text("Cost", up.gameObject));
		Button x10 = Button("UpgradeX10", go);
		Set(item, "_upgradeButtonM1", x10);
		// Each multiplier button's label is its child Text.
		Set(item, "_upgradeButtonTextM1", Text("Text", x10.gameObject));
		Button x100 = Button("UpgradeX100", go);
		Set(item, "_upgradeButtonM2", x100);
		Set(item, "_upgradeButtonTextM2", Text("Text", x100.gameObject));
		Prefab(go);
		return item;
	}

	public static RewardContent RewardContent()
	{
		GameObject go = UiObj("Reward", null, typeof(RewardContent));
		RewardContent rc = go.GetComponent<RewardContent>();
		Set(rc, "_rewardImage", Image("RewardIcon", go));
		Set(rc, "_rewardCount", Text("Count", go));
		Set(rc, "_touxianImage", Image("TitleIcon", go));
		Set(rc, "_runesAndWeapon", Image("ItemIcon", go));
		Prefab(go);
		return rc;
	}

	public static GameObject RewardClear()
	{
		GameObject go = UiObj("Cleared", null, typeof(Image));
		Text("Text", go, "完成");
		return Prefab(go);
	}

	public static AchievementItem AchievementItem()
	{
		GameObject go = UiObj("AchievementItem", null, typeof(AchievementItem));
		AchievementItem item = go.GetComponent<AchievementItem>();
		Set(item, "_iconImage", Image("Icon", go));
		Set(item, "_achivementName", Text("Name", go));
		Set(item, "_achievementDetail", Text("Detail", go));
		Set(item, "_achivementProgressValue", Slider("ProgressBar", go));
		Set(item, "_achievementProgress", Text("Progress", go));
		Set(item, "_rewardRoot", UiObj("RewardRoot", go));
		// Each achievement item builds its own reward prefabs, passed as GameObjects.
		Set(item, "_rewardContentPrefab", RewardContent().gameObject);
		Set(item, "_rewardClearPrefab", RewardClear());
		Prefab(go);
		return item;
	}

	public static GameObject RuneItem()
	{
		GameObject go = UiObj("RuneItem", null, typeof(RuneItem));
		RuneItem item = go.GetComponent<RuneItem>();
		Set(item, "_back", Image("Back", go));
		Set(item, "_icon", Image("Icon", go));
		Set(item, "_name", Text("Name", go));
		Set(item, "_level", Text("Level", go));
		Set(item, "_description", Text("Description", go));
		GameObject isNew = Image("New", go).gameObject;
		// The "New" badge starts off.
		isNew.SetActive(false);
		Set(item, "_new", isNew);
		return Prefab(go);
	}

	public static GameObject RankItem()
	{
		GameObject go = UiObj("RankItem", null, typeof(RankItem));
		RankItem item = go.GetComponent<RankItem>();
		Set(item, "_frame", Image("Frame", go));
		Text rank = Text("Rank", go);
		Set(item, "_rank", rank);
		// The rank text is passed twice, as the Text and as its GameObject.
		Set(item, "_rankText", rank.gameObject);
		Set(item, "_headImage", Image("Head", go));
		Set(item, "_name", Text("Name", go));
		Set(item, "_title", Text("Title", go));
		Set(item, "_level", Text("Level", go));
		return Prefab(go);
	}

	public static GameObject RankEmptyRow()
	{
		// The row has no component of its own, only a child Text.
		GameObject go = UiObj("EmptyRow");
		Text("Text", go, "……");
		return Prefab(go);
	}

	public static GameObject ShopItem()
	{
		GameObject go = UiObj("ShopItem", null, typeof(ShopItem));
		ShopItem item = go.GetComponent<ShopItem>();
		Set(item, "_frame", Image("Frame", go));
		Set(item, "_title", Text("Title", go));
		Button buy = Button("BuyButton", go, item.OnBuyButtonClick);
		Set(item, "_moneyText", Text("Price", buy.gameObject));
		return Prefab(go);
	}

	public static WeaponItem WeaponItem()
	{
		GameObject go = UiObj("WeaponItem", null, typeof(Image), typeof(Button), typeof(WeaponItem));
		WeaponItem item = go.GetComponent<WeaponItem>();
		// The button's click is wired in code to the item's OnClick, as HeadItem and TitleItem do
		// below.
		go.GetComponent<Button>().onClick.AddListener(item.OnClick);
		Set(item, "_frame", Image("Frame", go));
		Set(item, "_icon", Image("Icon", go));
		GameObject isNew = Image("New", go).gameObject;
		isNew.SetActive(false);
		Set(item, "_newWeapon", isNew);
		Image selected = Image("Selected", go);
		// The selection frame starts off.
		selected.gameObject.SetActive(false);
		Set(item, "_selected", selected);
		Set(item, "_tipDisplayThreshold", 0.5f);
		Prefab(go);
		return item;
	}

	public static GameObject BuffItem()
	{
		GameObject go = UiObj("BuffItem", null, typeof(BuffItem));
		BuffItem item = go.GetComponent<BuffItem>();
		Set(item, "_buffImage", Image("Icon", go));
		Set(item, "_buffLable", Text("Label", go));
		return Prefab(go);
	}

	// a line of text in a tip that grows by each line's minimum height
	public static GameObject TipRow(string name, float height)
	{
		GameObject go = UiObj(name, null, typeof(Text), typeof(LayoutElement));
		// The minimum height and the 400-wide size use the same height, so a layout that stacks
		// rows gives each at least that much; BuildPlayerMenu passes 30.
		go.GetComponent<LayoutElement>().minHeight = height;
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(400, height);
		return Prefab(go);
	}

	public static GameObject HeadItem()
	{
		GameObject go = UiObj("HeadItem", null, typeof(Image), typeof(Button), typeof(HeadItem));
		HeadItem item = go.GetComponent<HeadItem>();
		go.GetComponent<Button>().onClick.AddListener(item.OnClick);
		Set(item, "_headImage", Image("Head", go));
		return Prefab(go);
	}

	public static GameObject TitleItem()
	{
		GameObject go = UiObj("TitleItem", null, typeof(Image), typeof(Button), typeof(TitleItem));
		TitleItem item = go.GetComponent<TitleItem>();
		go.GetComponent<Button>().onClick.AddListener(item.OnClick);
		Set(item, "_text", Text("Text", go));
		return Prefab(go);
	}

	public static GameObject ShareReward()
	{
		GameObject go = UiObj("ShareReward", null, typeof(ShareReward));
		ShareReward item = go.GetComponent<ShareReward>();
		Set(item, "_icon", Image("Icon", go));
		Set(item, "_count", Text("Count", go));
		return Prefab(go);
	}

	public static GameObject ShareWaring()
	{
		GameObject go = UiObj("ShareWarning", null, typeof(ShareWaring));
		Set(go.GetComponent<ShareWaring>(), "_text", Text("Text", go));
		return Prefab(go);
	}
}
