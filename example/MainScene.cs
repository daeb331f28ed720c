/*
 * Creates every root of scene Main in code, then links them. The managers are created first with
 * their fields unset, the canvas and its menus are built by ui.Build, and only after that do the
 * Set calls hand each manager its UI objects, hint badges, dialogs and sprites. Those links depend
 * on ui.Build having filled the MainUi fields; called earlier, Set would pass null. Monster, floor
 * and pool prefabs come from TowerPrefabs, and sprites and sounds from Resources.
 */
using UnityEngine;
using cn.sharesdk.unity3d;
using static SceneKit;

// Scene "Main": the camera, the managers, the tower and the canvas with the HUD, the menus and the dialogs.
// Roots are listed in the order their Awake must run: the camera (Camera.main, CameraScroller, the music that
// SoundLoad collects), the world root that the floors go under, the managers that others read in Awake
// (PlayerManager, FeverManager, RuneManager, BonusManager, RecordManager, MonsterManager and CommonPools before
// HeroManager and TowerManager, which builds the floors), then the canvas.
public static class MainScene
{
	public static void Build()
	{
		MainUi ui = new MainUi();

		GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(SoundLoad), typeof(CameraScroller), typeof(TalkingDataCallScript));
		// The MainCamera tag is what Camera.main looks for.
		cam.tag = "MainCamera";
		// The camera sits at z = -10, in front of the world objects at z = 0.
		cam.transform.position = new Vector3(0, 1, -10);
		AudioSource music = cam.GetComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>("Sounds/bgm");
		music.Play();

		// The ShareSDK component is given directly to ShareManager's public ssdk field below.
		ShareSDK ssdk = Obj("ShareSDK", null, typeof(ShareSDK)).GetComponent<ShareSDK>();

		GameObject world = Obj("Tower");
		GameObject towerBase = Obj("TowerBase", null, typeof(SpriteRenderer));
		towerBase.transform.position = new Vector3(0, -1, 0);
		// Fire is a child of TowerBase, so it moves with it.
		Obj("Fire", towerBase, typeof(SpriteRenderer), typeof(Animator), typeof(TowerFire));

		PlayerManager player = Obj("PlayerManager", null, typeof(PlayerManager)).GetComponent<PlayerManager>();
		FeverManager fever = Obj("FeverManager", null, typeof(FeverManager)).GetComponent<FeverManager>();
		RuneManager rune = Obj("RuneManager", null, typeof(RuneManager)).GetComponent<RuneManager>();
		BonusManager bonus = Obj("BonusManager", null, typeof(BonusManager)).GetComponent<BonusManager>();
		RecordManager record = Obj("RecordManager", null, typeof(RecordManager)).GetComponent<RecordManager>();
		MonsterManager monsters = Obj("MonsterManager", null, typeof(MonsterManager)).GetComponent<MonsterManager>();
		Set(monsters, "_prefab", TowerPrefabs.Monster());
		TowerPrefabs.CommonPools();
		// HeroPool and HeroManager are on the same object.
		HeroManager heroes = Obj("HeroManager", null, typeof(HeroPool), typeof(HeroManager)).GetComponent<HeroManager>();
		SubtitleManager subtitles = Obj("SubtitleManager", null, typeof(SubtitleManager)).GetComponent<SubtitleManager>();
		ShareManager share = Obj("ShareManager", null, typeof(ShareManager)).GetComponent<ShareManager>();
		TowerManager tower = Obj("TowerManager", null, typeof(TowerManager)).GetComponent<TowerManager>();

		// The UI is built after the managers and before the Set calls that use its fields.
		ui.Build();

		Set(player, "_weaponBag", ui.weaponBag);
		Set(player, "_playerTag", ui.playerTag);
		Set(player, "_weaponSwitcher", ui.weaponSwitcher);
		Set(player, "_guide", ui.guide);
		Set(player, "_offlineReport", ui.offlineReport);

		Set(fever, "_comboDisplay", ui.comboDisplay);

		Set(rune, "_bgGot", Resources.Load<Sprite>("UI/rune_bg_got"));
		Set(rune, "_bgGetNot", Resources.Load<Sprite>("UI/rune_bg_none"));
		Set(rune, "_list", ui.runeList);

		Set(bonus, "_buttonHint", ui.playerHint);
		Set(bonus, "_buttonRunesHint", ui.runeHint);

		Set(record, "_aquireNotification", ui.acquireNotification);
		Set(record, "_completeMessage", ui.achievementGet);
		Set(record, "_taskButton", ui.taskButton);
		Set(record, "_goldIcon", Resources.Load<Sprite>("UI/icon_gold"));
		Set(record, "_diamondIcon", Resources.Load<Sprite>("UI/icon_diamond"));
		Set(record, "_titleIcon", Resources.Load<Sprite>("UI/icon_title"));
		Set(record, "_weaponIcon", Resources.Load<Sprite>("UI/icon_weapon"));
		Set(record, "_runesIcon", Resources.Load<Sprite>("UI/icon_rune"));

		Set(heroes, "_heroCount", ui.heroCount);
		Set(heroes, "_upGradeHint", ui.heroHint);

		Set(subtitles, "_subtitleBlackScreen", ui.subtitle);
		Set(subtitles, "_subtitleDeveilTalk", ui.devilTalk);
		// The three devil faces are passed in the order 1, 2, 3.
		Set(subtitles, "_faces", new[] { Resources.Load<Sprite>("Faces/devil_1"), Resources.Load<Sprite>("Faces/devil_2"), Resources.Load<Sprite>("Faces/devil_3") });

		share.ssdk = ssdk;
		Set(share, "_shareDialog", ui.shareDialog);
		Set(share, "_shareResultDialog", ui.shareResult);

		Set(tower, "_towerLevel", ui.towerLevel);
		Set(tower, "_normalLevelHight", TowerPrefabs.NormalHeight);
		Set(tower, "_bossLevelHight", TowerPrefabs.BossHeight);
		Set(tower, "_towerRoot", world);
		// Each floor library holds one prefab, built here by TowerPrefabs.
		Set(tower, "_normalLevelLib", new[] { TowerPrefabs.NormalLevel() });
		Set(tower, "_bossLevelLib", new[] { TowerPrefabs.BossLevel() });
	}
}
