using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The canvas of scene Main: the HUD, the menus (MainMenus.cs) and the dialogs. The fields are what the managers point at.
public partial class MainUi
{
	public Text towerLevel, heroCount;
	public GameObject heroHint, playerHint, runeHint, taskButton;
	public ComboDisplay comboDisplay;
	public WeaponSwitcher weaponSwitcher;
	public Guide guide;
	public OfflineReport offlineReport;
	public WeaponBag weaponBag;
	public PlayerTag playerTag;
	public RuneList runeList;
	public GameObject acquireNotification, achievementGet, shareDialog, shareResult, subtitle, devilTalk;
	public GameObject confirmDialog, lottery, taskPanel, setting;
	public MenuGroup menuGroup;

	GameObject _canvas;
	TaskButton _taskButton;
	ShareButton _shareButton;
	UISetButton _settingButton;

	public void Build()
	{
		_canvas = UiObj("Canvas", null, typeof(CanvasScaler));
		_canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		Size(_canvas, 1080, 1920);

		BuildHud();
		BuildMenus();
		BuildDialogs();
		BuildNotices();

		Set(_taskButton, "_taskPanel", taskPanel);
		Set(_shareButton, "_shareDialog", shareDialog);
		Set(_settingButton, "_settingDialog", setting);
		Set(_shopList, "_messageDialog", confirmDialog);
		Set(_shopEgg, "_messageDialog", confirmDialog);
		Set(_shopGold, "_messageDialog", confirmDialog);
	}

	static GameObject Size(GameObject go, float w, float h)
	{
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		return go;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	void BuildHud()
	{
		GameObject hud = UiObj("HUD", _canvas);
		Text("FloorLabel", hud, "Floor");
		towerLevel = Text("TowerLevel", hud);
		Text("HeroCountLabel", hud, "Heroes");
		heroCount = Text("HeroCount", hud);

		GameObject energy = UiObj("EnergyBar", hud, typeof(Slider), typeof(Monitor));
		Set(energy.GetComponent<Monitor>(), "_energyBar", energy.GetComponent<Slider>());

		GameObject feverGauge = UiObj("FeverGauge", hud, typeof(AudioSource), typeof(FeverMonitor));
		FeverMonitor feverMonitor = feverGauge.GetComponent<FeverMonitor>();
		Set(feverMonitor, "_sliders", new[] { Slider("Fever1", feverGauge), Slider("Fever2", feverGauge), Slider("Fever3", feverGauge) });
		Set(feverMonitor, "_fever1", Resources.Load<AudioClip>("Sounds/fever1"));
		Set(feverMonitor, "_fever2", Resources.Load<AudioClip>("Sounds/fever2"));
		Set(feverMonitor, "_fever3", Resources.Load<AudioClip>("Sounds/fever3"));
		Set(feverMonitor, "_outFever", Resources.Load<AudioClip>("Sounds/outfever"));

		GameObject combo = UiObj("Combo", hud, typeof(ComboDisplay), typeof(UIRayIgnore));
		comboDisplay = combo.GetComponent<ComboDisplay>();
		Set(comboDisplay, "_number", Text("Number", combo));
		Text("Label", combo, "Combo");

		GameObject buffBar = UiObj("Buff", hud, typeof(Image), typeof(Buff));
		Buff buff = buffBar.GetComponent<Buff>();
		Set(buff, "_itemPrefab", MainPrefabs.BuffItem());
		Set(buff, "_buffList", UiObj("BuffList", buffBar));
		GameObject buffTip = Size(UiObj("BuffTip", buffBar, typeof(Image), typeof(BuffTip)), 400, 40);
		Set(buffTip.GetComponent<BuffTip>(), "_itemPrefab", MainPrefabs.TipRow("TipRow", 30));
		Set(buff, "_tipList", Off(buffTip));
		Set(buff, "_tipDisplayThreshold", 0.5f);

		GameObject switcher = UiObj("WeaponSwitcher", hud, typeof(Image), typeof(Button), typeof(AudioSource), typeof(WeaponSwitcher));
		weaponSwitcher = switcher.GetComponent<WeaponSwitcher>();
		switcher.GetComponent<Button>().onClick.AddListener(weaponSwitcher.Switch);
		switcher.GetComponent<Button>().onClick.AddListener(weaponSwitcher.PlaySwichiWeapon);
		Set(weaponSwitcher, "_currentWeapon", Image("CurrentWeapon", switcher));
		Set(weaponSwitcher, "_alternateWeapon", Image("AlternateWeapon", UiObj("AlternateSlot", switcher)));
		Set(weaponSwitcher, "_audio", switcher.GetComponent<AudioSource>());

		taskButton = UiObj("TaskButton", hud, typeof(Image), typeof(Button), typeof(TaskButton));
		_taskButton = taskButton.GetComponent<TaskButton>();
		taskButton.GetComponent<Button>().onClick.AddListener(_taskButton.OnTaskButtonClicked);
		Text("Text", taskButton, "Daily task");

		GameObject shareButton = UiObj("ShareButton", hud, typeof(Image), typeof(Button), typeof(ShareButton));
		_shareButton = shareButton.GetComponent<ShareButton>();
		shareButton.GetComponent<Button>().onClick.AddListener(_shareButton.OnClicked);
		Text("Text", shareButton, "Share");

		GameObject settingButton = UiObj("SettingButton", hud, typeof(Image), typeof(Button), typeof(UISetButton));
		_settingButton = settingButton.GetComponent<UISetButton>();
		settingButton.GetComponent<Button>().onClick.AddListener(_settingButton.OnClicked);
		Text("Text", settingButton, "Settings");

		GameObject guideObj = UiObj("Guide", hud, typeof(Guide));
		guide = guideObj.GetComponent<Guide>();
		Set(guide, "_step1", Off(Text("Step1", guideObj, "Tap a monster to attack it").gameObject));
		Set(guide, "_step2", Off(Text("Step2", guideObj, "You won a weapon: open the player menu and equip it").gameObject));
		Set(guide, "_step3", Off(Text("Step3", guideObj, "Open the hero menu and upgrade a hero").gameObject));
		Off(guideObj);
	}

	// the pop-up notices that slide in from the left edge; they start active and hide themselves in Awake
	void BuildNotices()
	{
		achievementGet = Size(UiObj("AchievementGet", _canvas, typeof(Image), typeof(AchievementGet)), 600, 160);
		achievementGet.transform.position = new Vector3(-300, 1500, 0);
		AchievementGet get = achievementGet.GetComponent<AchievementGet>();
		Set(get, "_backGround", achievementGet.GetComponent<Image>());
		Set(get, "AchievementIcon", Image("Icon", achievementGet));
		Set(get, "AchievmentName", Text("Name", achievementGet));
		Set(get, "AchievementRwardIcon", Image("RewardIcon", achievementGet));
		Set(get, "_count", Text("Count", achievementGet));
		Set(get, "_touXian", Image("TitleIcon", achievementGet));
		Set(get, "_runesAndWeapon", Image("ItemIcon", achievementGet));
		GameObject clear = Image("Clear", achievementGet).gameObject;
		Text("Text", clear, "达成");
		Set(get, "_clear", Off(clear));

		acquireNotification = Size(UiObj("AcquireNotification", _canvas, typeof(Image), typeof(AcquireNodification)), 600, 160);
		acquireNotification.transform.position = new Vector3(-300, 1300, 0);
		AcquireNodification acquire = acquireNotification.GetComponent<AcquireNodification>();
		Set(acquire, "_iconImage", Image("Icon", acquireNotification));
		GameObject weaponIcon = UiObj("WeaponIcon", acquireNotification);
		Set(acquire, "_weaponIcon", weaponIcon);
		Set(acquire, "_iconFrame", Image("Frame", weaponIcon));
		Set(acquire, "_iconWeapin", Image("Icon", weaponIcon));
		Set(acquire, "_aquireDescription", Text("Description", acquireNotification));
	}

	void BuildDialogs()
	{
		GameObject dialogs = UiObj("Dialogs", _canvas);

		// daily task
		taskPanel = UiObj("TaskPanel", dialogs, typeof(Image), typeof(TaskPanel));
		TaskPanel task = taskPanel.GetComponent<TaskPanel>();
		Text("Title", taskPanel, "Daily task");
		Set(task, "_description", Text("Description", taskPanel));
		Set(task, "_progress", Slider("Progress", taskPanel));
		Set(task, "_value", Text("Value", taskPanel));
		Set(task, "_rewardImage", Image("RewardIcon", taskPanel));
		Set(task, "_rewardCount", Text("RewardCount", taskPanel));
		Set(task, "_refreshButton", Button("RefreshButton", taskPanel, task.OnRefreshButtonClick, "Change task"));
		Set(task, "_getRewardButton", Button("GetRewardButton", taskPanel, task.OnGetRewardButtonClick, "Claim"));
		Button("CloseButton", taskPanel, task.OnCloseButtonClick, "Close");
		Off(taskPanel);

		// share, and the reward after sharing
		shareDialog = UiObj("ShareDialog", dialogs, typeof(Image), typeof(Share));
		Share shareScript = shareDialog.GetComponent<Share>();
		Set(shareScript, "_title", Text("Title", shareDialog));
		Set(shareScript, "_root", UiObj("Rewards", shareDialog));
		Set(shareScript, "_rewardContent", MainPrefabs.ShareReward());
		Set(shareScript, "_shareWarning", MainPrefabs.ShareWaring());
		Button shareGo = Button("ShareButton", shareDialog, shareScript.OpenShareMenu);
		Set(shareScript, "_bottonText", Text("Text", shareGo.gameObject));
		Button("CloseButton", shareDialog, shareScript.ColseShare, "Close");
		Off(shareDialog);

		shareResult = UiObj("ShareResult", dialogs, typeof(Image), typeof(ShareResult));
		ShareResult result = shareResult.GetComponent<ShareResult>();
		Set(result, "_title", Text("Title", shareResult));
		Set(result, "_root", UiObj("Rewards", shareResult));
		Set(result, "_rewardContent", MainPrefabs.ShareReward());
		Set(result, "_shareWarning", MainPrefabs.ShareWaring());
		Button getReward = Button("GetButton", shareResult, result.GetRward);
		Set(result, "_bottonText", Text("Text", getReward.gameObject));
		Button("CloseButton", shareResult, result.ColseShare, "Close");
		Off(shareResult);

		BuildSetting(dialogs);

		// what the heroes earned while the game was closed
		GameObject offline = UiObj("OfflineReport", dialogs, typeof(Image), typeof(OfflineReport));
		offlineReport = offline.GetComponent<OfflineReport>();
		Set(offlineReport, "_content", Text("Content", offline));
		Button("OKButton", offline, offlineReport.Close, "OK");
		Off(offline);

		// the egg of the shop; its opening animation calls OnEggOpen and OnEndOpen
		lottery = UiObj("Lottery", dialogs, typeof(Image), typeof(Animator), typeof(Lottery), typeof(AnimationEvents));
		Lottery lot = lottery.GetComponent<Lottery>();
		Set(lot, "_reward", Image("Reward", lottery));
		Set(lot, "_lotterPanel", lottery);
		Button("CloseButton", lottery, lot.OnCloseLottery, "OK");
		lottery.GetComponent<AnimationEvents>().Add(1.5f, "OnEggOpen").Add(2.5f, "OnEndOpen");
		Off(lottery);

		// the shop's confirmation
		confirmDialog = UiObj("ConfirmDialog", dialogs, typeof(Image), typeof(ConfirmDialog));
		ConfirmDialog confirm = confirmDialog.GetComponent<ConfirmDialog>();
		Set(confirm, "_messageContent", Text("Message", confirmDialog));
		Set(confirm, "_lottery", lottery);
		Button("OKButton", confirmDialog, confirm.OnOkClicked, "OK");
		Button("CancelButton", confirmDialog, confirm.OnCancalClicked, "Cancel");
		Off(confirmDialog);

		GameObject common = UiObj("CommonConfirm", dialogs, typeof(Image), typeof(CommonConfirm));
		CommonConfirm commonConfirm = common.GetComponent<CommonConfirm>();
		Set(commonConfirm, "_message", Text("Message", common));
		Button("OKButton", common, commonConfirm.OnOKClick, "OK");
		Button("CancelButton", common, commonConfirm.OnCancelClick, "Cancel");
		Off(common);

		// the black screen with fading lines, and the devil's speech bubble
		subtitle = UiObj("Subtitle", dialogs, typeof(Image), typeof(Button), typeof(Subtitle));
		Subtitle sub = subtitle.GetComponent<Subtitle>();
		subtitle.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		subtitle.GetComponent<Button>().onClick.AddListener(sub.OnClose);
		Set(sub, "_subtitle", Text("Text", subtitle));
		sub._delayTimeDisplay = 1f;
		Off(subtitle);

		devilTalk = UiObj("DevilTalk", dialogs, typeof(DeveilTalk));
		DeveilTalk talk = devilTalk.GetComponent<DeveilTalk>();
		GameObject devil = Image("Devil", devilTalk).gameObject;
		Set(talk, "_devil", devil);
		Set(talk, "_face", Image("Face", devil));
		GameObject bubble = Image("Bubble", devilTalk).gameObject;
		Set(talk, "_dialogGB", bubble);
		Set(talk, "_dialog", Text("Dialog", bubble));
		Button("CloseButton", devilTalk, talk.Colse, "Close");
		talk._delayTimeDisplay = 3;
		Off(devilTalk);
	}

	void BuildSetting(GameObject dialogs)
	{
		setting = UiObj("Setting", dialogs, typeof(Image), typeof(Setting));
		Setting set = setting.GetComponent<Setting>();

		GameObject basic = UiObj("Basic", setting, typeof(BasicSetting), typeof(SoundSetting));
		BasicSetting basicSetting = basic.GetComponent<BasicSetting>();
		SoundSetting sound = basic.GetComponent<SoundSetting>();
		Image head = Image("Head", basic);
		Text name = Text("Name", basic);
		Text title = Text("Title", basic);
		Set(basicSetting, "_headImage", head);
		Set(basicSetting, "_name", name);
		Button("HeadButton", basic, set.OnHeadButtionClicked, "Change portrait");
		Button("TitleButton", basic, set.OnTitleButtonClicked, "Change name and title");
		Set(sound, "_musicSet", Toggle("Music", basic, true, on => sound.MusicSetClick()));
		Set(sound, "_sfxSet", Toggle("Sfx", basic, true, on => sound.SfxSetClick()));
		Button("CloseButton", basic, set.OnCloseButtonClicked, "Close");
		Off(basic);

		GameObject headPanel = UiObj("HeadPanel", setting, typeof(Image), typeof(HeadSetting));
		HeadSetting headSetting = headPanel.GetComponent<HeadSetting>();
		Set(headSetting, "_contentRoot", UiObj("Heads", headPanel, typeof(GridLayoutGroup)));
		Set(headSetting, "_itemPrefab", MainPrefabs.HeadItem());
		Set(headSetting, "_selectHead", head);
		Off(headPanel);

		GameObject titlePanel = UiObj("TitlePanel", setting, typeof(Image), typeof(TitleSetting));
		TitleSetting titleSetting = titlePanel.GetComponent<TitleSetting>();
		Set(titleSetting, "_newName", InputField("NameInput", titlePanel, s => titleSetting.CheckText()));
		Button("RandomButton", titlePanel, titleSetting.GetRandomName, "Random");
		Button showNames = Button("TitleBox", titlePanel, titleSetting.OnShowNamesClick);
		Set(titleSetting, "_listFirst", Text("Text", showNames.gameObject));
		GameObject listRoot = UiObj("TitleList", titlePanel, typeof(Image));
		Set(titleSetting, "_listRoot", Off(listRoot));
		Set(titleSetting, "_list", UiObj("Titles", listRoot));
		Set(titleSetting, "_titlePrefeb", MainPrefabs.TitleItem());
		Set(titleSetting, "_displayName", name);
		Set(titleSetting, "_displayTitle", title);
		Set(titleSetting, "_okButton", Button("OKButton", titlePanel, titleSetting.OnOKButtonClick, "OK"));
		Button("CancelButton", titlePanel, titleSetting.OnCancelButtonClick, "Cancel");
		Off(titlePanel);

		Set(set, "_basic", basic);
		Set(set, "_head", headPanel);
		Set(set, "_title", titlePanel);
		Set(set, "_nameList", listRoot);
		Off(setting);
	}
}
