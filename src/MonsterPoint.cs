using UnityEngine;

/// <summary>
/// A place on a floor where one monster stands.
/// </summary>
public class MonsterPoint : MonoBehaviour
{
	[SerializeField] private Level _level;

	public Monster _monster
	{
		get; private set;
	}

	public void Occupy(Monster monster)
	{
		_monster = monster;
		monster._standPoint = this;
	}

	public void Leave()
	{
		_monster._standPoint = null;
		_monster = null;
	}

	public void OnOccupiedDied()
	{
		Monster monster = _monster;
		Leave();
		_level.OnMonsterDied(this, monster);
	}
}
