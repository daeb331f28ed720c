using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The tower's prefabs, as the Main scene's prefab assets would hold them: the floors, the monster, the
// damage/gold label and the hp bar. What the Main scene must set for them (in activation order):
// - "Main Camera" (tag MainCamera, Camera, CameraScroller) first, placed to frame floor 1 (the tower
//   root's origin), e.g. at (0, 1, -10): CameraScroller keeps that framing on the current floor, and
//   TowerManager's Awake finds it with FindObjectOfType.
// - CommonPools: TowerPrefabs.CommonPools(parent) builds the object with its two pools
//   (NumberLabelPool and UnitMonitorPool, each a GameObjectPool whose `_prefab` is the label / hp bar).
// - MonsterManager: `_prefab` = TowerPrefabs.Monster().
// - both of these before TowerManager, whose Awake builds the floors and so spawns their monsters.
// - TowerManager: `_towerLevel` (a Text), `_normalLevelHight` = NormalHeight, `_bossLevelHight` =
//   BossHeight, `_towerRoot` (an empty object at the origin), `_normalLevelLib` = { NormalLevel() },
//   `_bossLevelLib` = { BossLevel() }.
// Heroes walk each floor along +x from its EnterPoint to its ExitPoint and meet the monsters standing
// between; sprites are one unit wide, so a hero fights a monster within 0.3 of its centre.
public static class TowerPrefabs
{
	public const float NormalHeight = 2f;
	public const float BossHeight = 3f;

	public static Level NormalLevel()
	{
		return BuildLevel("NormalLevel", new float[] { -1f, 0.5f, 2f });
	}

	// The boss stands alone, nearer the exit.
	public static Level BossLevel()
	{
		return BuildLevel("BossLevel", new float[] { 1f });
	}

	static Level BuildLevel(string name, float[] monsterXs)
	{
		GameObject go = Obj(name, null, typeof(Level));
		Level level = go.GetComponent<Level>();
		Set(level, "_enterPoint", Point("EnterPoint", go, -3f));
		Set(level, "_exitPoint", Point("ExitPoint", go, 3f));
		Set(level, "_forwardDirection", Vector3.right);

		MonsterPoint[] points = new MonsterPoint[monsterXs.Length];
		for (int i = 0; i < monsterXs.Length; i++)
		{
			points[i] = Point("MonsterPoint" + i, go, monsterXs[i], typeof(MonsterPoint)).GetComponent<MonsterPoint>();
			Set(points[i], "_level", level);
		}
		Set(level, "_monsterPoints", points);

		GameObject key = Obj("Key", go, typeof(SpriteRenderer), typeof(LevelKey));
		key.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		key.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Tower/key");
		key.SetActive(false);
		Set(level, "_key", key);

		Prefab(go);
		return level;
	}

	static GameObject Point(string name, GameObject parent, float x, params System.Type[] components)
	{
		GameObject go = Obj(name, parent, components);
		go.transform.localPosition = new Vector3(x, 0f, 0f);
		return go;
	}

	public static GameObject Monster()
	{
		GameObject go = Obj("Monster", null, typeof(Monster));
		GameObject image = Obj("Image", go, typeof(SpriteRenderer));
		Set(go.GetComponent<Monster>(), "_monsterImage", image.GetComponent<SpriteRenderer>());
		return Prefab(go);
	}

	public static GameObject NumberLabel()
	{
		GameObject go = Obj("NumberLabel", null, typeof(TextMesh), typeof(MeshRenderer), typeof(NumberLabel));
		GameObject gold = Obj("Gold", go, typeof(SpriteRenderer));
		gold.transform.localPosition = new Vector3(-0.3f, 0f, 0f);
		gold.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Tower/gold");
		Set(go.GetComponent<NumberLabel>(), "_gold", gold.GetComponent<SpriteRenderer>());
		return Prefab(go);
	}

	public static GameObject UnitMonitor()
	{
		GameObject go = UiObj("UnitMonitor", null, typeof(UnitMonitor));
		Slider slider = Slider("HpSlider", go, 1f);
		slider.GetComponent<RectTransform>().sizeDelta = new Vector2(1f, 0.1f);
		Set(go.GetComponent<UnitMonitor>(), "_hpSlider", slider);
		return Prefab(go);
	}

	public static CommonPools CommonPools(GameObject parent = null)
	{
		GameObject go = Obj("CommonPools", parent, typeof(CommonPools));
		CommonPools pools = go.GetComponent<CommonPools>();
		Set(pools, "_numberLabelPool", Pool("NumberLabelPool", go, NumberLabel()));
		Set(pools, "_unitMonitorPool", Pool("UnitMonitorPool", go, UnitMonitor()));
		return pools;
	}

	static GameObjectPool Pool(string name, GameObject parent, GameObject prefab)
	{
		GameObjectPool pool = Obj(name, parent, typeof(GameObjectPool)).GetComponent<GameObjectPool>();
		Set(pool, "_prefab", prefab);
		return pool;
	}
}
