using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BigIntegerLibrary;

/// <summary>
/// One floor of the tower. Floors of the current stage up to the current one keep their monsters,
/// reborn point by point; floors above stay closed until opened, and floors of earlier stages stay
/// empty, since heroes start from the current stage's first floor.
/// </summary>
public class Level : MonoBehaviour
{
	public GameObject _enterPoint;
	public GameObject _exitPoint;
	public Vector3 _forwardDirection;
	public int _levelNumber
	{
		get; private set;
	}

	[SerializeField] private MonsterPoint[] _monsterPoints;
	[SerializeField] private GameObject _key;

	private List<Monster> _monsters;
	private List<int> _monsterIds;

	public void SetLevelNumber(int levelNumber)
	{
		_levelNumber = levelNumber;
	}

	public void Init()
	{
		_monsters = new List<Monster>();
		_monsterIds = new List<int>();
		// Monster type 0 is a normal monster, 1 a boss; the gold box (2) is swapped in by MonsterManager.
		int type = TowerManager.instance.IsBossLevel(_levelNumber) ? 1 : 0;
		foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Monster").Records())
		{
			if (record.GetInteger("type") == type)
			{
				_monsterIds.Add(record.GetInteger("id"));
			}
		}

		PlayerInfo info = InfoCenter.instance._playerInfo;
		int perStage = TowerManager.instance._levelCountPerStage;
		int stageStart = (info._currentTowerLevel - 1) / perStage * perStage + 1;
		if (_levelNumber >= stageStart && _levelNumber <= info._currentTowerLevel)
		{
			Open();
		}
		// The stage's last floor was cleared before, but its key was not taken yet.
		else if (_levelNumber == info._currentTowerLevel + 1 && info._currentTowerLevel % perStage == 0
			&& info._currentClearLevel >= info._currentTowerLevel)
		{
			GiveKey();
		}
	}

	public List<Monster> GetAllMonsters()
	{
		return _monsters;
	}

	public void Open()
	{
		foreach (MonsterPoint point in _monsterPoints)
		{
			CreateMonster(point);
		}
	}

	public void GiveKey()
	{
		_key.SetActive(true);
	}

	public void Unlock()
	{
		_key.SetActive(false);
		Open();
	}

	/// <summary>
	/// Empties a floor of a stage that was left behind: its monsters go back to the pools and none
	/// is reborn.
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();
		foreach (MonsterPoint point in _monsterPoints)
		{
			Monster monster = point._monster;
			if (monster != null)
			{
				point.Leave();
				monster._monitor.gameObject.SetActive(false);
				monster._monitor = null;
				monster.gameObject.SetActive(false);
			}
		}
		_monsters.Clear();
		_key.SetActive(false);
	}

	public BigInteger GetLoot()
	{
		return MonsterManager.instance.GetRepeatLevelMonsterLoot(_levelNumber);
	}

	public void OnMonsterDied(MonsterPoint point, Monster monster)
	{
		_monsters.Remove(monster);
		StartCoroutine(Rebirth(point));
		// Cleared only while every point is empty at once.
		if (_monsters.Count == 0)
		{
			TowerManager.instance.OnLevelCleared(this);
		}
	}

	private IEnumerator Rebirth(MonsterPoint point)
	{
		yield return new WaitForSeconds(MonsterManager.instance.GetMonsterRebirthPeriod());
		CreateMonster(point);
	}

	private void CreateMonster(MonsterPoint point)
	{
		int id = _monsterIds[Random.Range(0, _monsterIds.Count)];
		bool isBoss = TowerManager.instance.IsBossLevel(_levelNumber);
		Monster monster = MonsterManager.instance.CreateMonster(id, point.transform, transform, isBoss);
		monster.Init(MonsterManager.instance.GetRepeatLevelMonsterHp(_levelNumber),
			MonsterManager.instance.GetRepeatLevelMonsterAttack(_levelNumber),
			MonsterManager.instance.GetRepeatLevelMonsterLoot(_levelNumber));
		point.Occupy(monster);
		_monsters.Add(monster);
	}
}
