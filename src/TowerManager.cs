/*
 * Builds and tracks the tower's floor objects, keyed by floor number, and advances the player's
 * current floor as floors are cleared. Awake loads a window of floors around the saved floor.
 * Clearing the current floor opens the next one and loads another floor above it, pruning floors
 * far below. Clearing a stage's last floor does not advance; UnlockStage does that. Floor heights
 * come from a loaded neighbour or from a formula, so floors are loaded upward in order.
 */
using System;
using System.Collections.Generic;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 由于每个Boss关卡的楼层高度比普通关卡高，为了让角色能够通过楼层间的平台，
/// 但每一个Boss层之后的一个关卡层仍然为标准层高，这里将塔的结构定为
/// 塔底 第一层 boss层 标准层*20 boss层 标准层*20 boss层 标准层*20 。。。
/// 而塔的楼高实际上是 boss层高度 * boss层数 + 标准层高度 * (总层高 - boss层数)
/// </summary>
public class TowerManager : MonoBehaviour
{
	public static TowerManager instance { get; private set; }
	
	[SerializeField] private Text _towerLevel;
	[SerializeField] private float _normalLevelHight;
	[SerializeField] private float _bossLevelHight;
	[SerializeField] private GameObject _towerRoot;
	[SerializeField] private Level[] _normalLevelLib;
	[SerializeField] private Level[] _bossLevelLib;

	private CameraScroller _camScroller;
	
	// 关卡表，保持已存在的Level
	private Dictionary<int, Level> _levelList = new Dictionary<int, Level>();

	public int _levelCountEveryBoss { get; private set; }
	public int _levelCountPerStage { get; private set; }

	void Awake()
	{
		instance = this;
		_camScroller = FindObjectOfType<CameraScroller>();

		_levelCountEveryBoss = (int) ConfigCenter.instance.GetCommonConfig("level_count_every_boss");
		_levelCountPerStage = (int)ConfigCenter.instance.GetCommonConfig("level_count_per_stage");
		_towerLevel.text = InfoCenter.instance._playerInfo._currentTowerLevel.ToString();
		int currentLevel = InfoCenter.instance._playerInfo._currentTowerLevel;
		int initialLevel = 1;
		// With a current floor of 25, floors 6 through 26 are loaded: the current floor, up to
		// nineteen below it, and one above.
		if (currentLevel > 20)
		{
			initialLevel = currentLevel - 19;
		}
		for (int i = initialLevel; i <= currentLevel + 1; ++i)
		{
			LoadLevel(i);
		}
	}

	void Start()
	{
		HeroManager.instance.StartAttack();
	}

	//是否是boss关
	public bool IsBossLevel(int levelNumber)
	{
		// With a setting of 10, floors 10, 20 and so on count as boss floors.
		return levelNumber % _levelCountEveryBoss == 0;
	}

	/// <summary>
	/// 加载一个关卡
	/// 每结算成功一个关卡，都会往上加载一个关卡，以优化内存使用
	/// </summary>
	private void LoadLevel(int levelNumber, bool refreshCameraScroller = false)
	{
		GameObject prefab;
		if (IsBossLevel(levelNumber))
		{
			// Only the first prefab in each library is ever used.
			prefab = _bossLevelLib[0].gameObject;
		}
		else
		{
			prefab = _normalLevelLib[0].gameObject;
		}

		// The height is computed before this floor is registered, so it stacks on the floor below
		// when that floor is loaded.
		Vector3 pos = new Vector3(prefab.transform.position.x, GetLevelPositionY(levelNumber), prefab.transform.position.z);
		var go = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;
		go.transform.SetParent(_towerRoot.transform, false);

		var level = go.GetComponent<Level>();
		level.SetLevelNumber(levelNumber);
		level.Init();

		_levelList[levelNumber] = level;

		if (refreshCameraScroller)
		{
			// 更新本地摄像机设置
			_camScroller.OnTowerHeightChanged();

			//销毁当前关卡下方较远的关卡
			if (_levelList.Count > 20)
			{
				// With a current floor of 30, every loaded floor from 12 down to 1 is destroyed
				// and removed from the table.
				var index = InfoCenter.instance._playerInfo._currentTowerLevel - 18;
				for (var i = index; i > 0; i--)
				{
					Level deleteLevel;
					if (_levelList.TryGetValue(i, out deleteLevel))
					{
						_levelList.Remove(i);
						Destroy(deleteLevel.gameObject);
					}	
				}
			}
		}
	}

	// 获取当前关卡的Y座标
	public float GetTowerHeight()
	{
		return GetLevelPositionY(InfoCenter.instance._playerInfo._currentTowerLevel);
	}

	// 获取某关卡的Y座标
	public float GetLevelPositionY(int levelNumber)
	{
		Level level;
		//能找到，直接返回Y值
		if (_levelList.TryGetValue(levelNumber, out level))
		{
			return level.transform.localPosition.y;
		}
		// 不在原先建的关卡中，比较是否是此关卡的下一关；
		else if (_levelList.TryGetValue(levelNumber - 1, out level))
		{
			//上一关是boss关，加上boss层高
			if ((levelNumber - 1) % _levelCountEveryBoss == 0)
			{
				return level.transform.localPosition.y + _bossLevelHight;
			}
			//上一关是普通关，加上标准层高
			else
			{
				return level.transform.localPosition.y + _normalLevelHight;
			}
		}
		//不在原先关卡中也不是下一关，计算需要走的距离
		else
		{
			//boss层个数
			int totalBossLevel = (levelNumber - 1) / _levelCountEveryBoss;
			//普通层个数
			int totalNormalLevel = levelNumber - totalBossLevel - 1;
			//Boss层有一个比较高的层高
			var newHeight = totalBossLevel * _bossLevelHight + totalNormalLevel * _normalLevelHight;
			return newHeight;
		}
	}

	public Level GetLevel(int levelNumber)
	{
		Level l;
		if (!_levelList.TryGetValue(levelNumber, out l))
		{
			// A floor that is not loaded raises an exception instead of returning null.
			throw new Exception("Level " + levelNumber + " not exist");
		}

		return l;
	}

	// 获取当前阶段的首关
	public Level GetStartLevel()
	{
		int currentLevel = InfoCenter.instance._playerInfo._currentTowerLevel;
		// With 10 floors per stage and a current floor of 17, the stage index is 1 and the first
		// floor is 11, which must be loaded or the lookup throws.
		int stageIndex = (currentLevel - 1) / _levelCountPerStage;
		int index = stageIndex * _levelCountPerStage + 1;
		return _levelList[index];
	}

	// 关卡通关回调
	public void OnLevelCleared(Level level)
	{
		int lvNum = InfoCenter.instance._playerInfo._currentTowerLevel;
		// Only clearing the current floor advances anything; clearing a lower floor just updates
		// the highest-clear record below.
		if (level._levelNumber == lvNum)
		{
			//如果通过的不是本阶段的最后一层
			if (lvNum % _levelCountPerStage != 0)
			{
				//将开启下一层
				InfoCenter.instance._playerInfo._currentTowerLevel++;

				// 保存计算结果
				InfoCenter.instance._playerInfo.Save();

				// 打开下一个关卡
				_levelList[lvNum + 1].Open();

				// 更新最新的楼层数字
				_towerLevel.text = InfoCenter.instance._playerInfo._currentTowerLevel.ToString();

				// 动态构建下一层
				LoadLevel(lvNum + 2, true);
			}
			// 如果通过是boss层，如果之前是第一次通关，直接发钥匙
			else
			{
				//如果之前未通关此层，则发钥匙
				if (InfoCenter.instance._playerInfo._currentClearLevel < lvNum )
				{
					//directly give key after clear
					_levelList[lvNum + 1].GiveKey();
				}
				//如果已经通关过此层，则只做为刷boss判断，不加钥匙
			}
		}

		//排行榜的含义是通关最高关卡
		//是否是通过最高关
		if (level._levelNumber > InfoCenter.instance._playerInfo._currentClearLevel)
		{
			InfoCenter.instance._playerInfo._currentClearLevel = level._levelNumber;

			InfoCenter.instance._playerInfo.Save();

			NetManager.instance.UpdateClearLevel(null);

			//成就最高关卡
			RecordManager.instance.OnLevelAdded();
		}
	}

	public void UnlockStage()
	{
		//解锁下一层
		InfoCenter.instance._playerInfo._currentTowerLevel++;

		_towerLevel.text = InfoCenter.instance._playerInfo._currentTowerLevel.ToString();

		InfoCenter.instance._playerInfo.Save();

		var lvNum = InfoCenter.instance._playerInfo._currentTowerLevel;

		// 动态构建下一层
		LoadLevel(lvNum + 1,true);
		// 解锁当前层
		_levelList[lvNum].Unlock();

		// 重设这一阶段的关卡
		int startIndex = ((lvNum / _levelCountPerStage) - 1) * _levelCountPerStage;
		for (int i = 1; i <= _levelCountPerStage; ++i)
		{
			_levelList[startIndex + i].Clear();
		}
		
		//清空所有英雄
		HeroManager.instance.ClearAllHeroes();
	}

	//获取当前层奖励
	public BigInteger GetTopLevelLoot()
	{
		// Loot is read from the current floor's object, so that floor must be loaded.
		return _levelList[InfoCenter.instance._playerInfo._currentTowerLevel].GetLoot();
	}
}
