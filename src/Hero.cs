/*
 * Moves one hero from a level's enter point toward its exit point and fights any monster it
 * touches on the way. FixedUpdate walks the hero only while its status is Move. On contact both
 * sides trade damage, and a surviving hero is thrown backward on an arc tween in KickBack status
 * before it walks again. At the exit the hero either passes through a door into the next level or
 * hands itself to HeroManager for removal. Death plays a short arc and tilt, then also ends in
 * removal.
 */
using UnityEngine;
using System.Collections.Generic;
using BigIntegerLibrary;

public class Hero : Unit
{	
	/// <summary>
	/// Only Move lets FixedUpdate advance the hero and search for monsters; every other status
	/// freezes that loop until some callback sets Move again.
	/// </summary>
	public enum Status{
		Move,
		KickBack,
		Enter,
		Exit,
		Dead
	}
	public int _id;
	public Hero.Status _status;
	public float _speed;
	
	public Level _currentLevel
	{
		get;set;
	}
	/// <summary>
	/// Unit vector from the current level's enter point to its exit point; walking follows it and
	/// bounces push against it.
	/// </summary>
	protected Vector3 _direction;
	private Vector3 _originPosition;
	/// <summary>
	/// Cached in Awake so the per-frame arc updates only multiply. A full bounce has height h over
	/// length L, and a half bounce has h/2 over L/2.
	/// </summary>
	private float _bounceHeight;
	private float _bounceHeightHalf;
	private float _bounceLength;
	private float _bounceLengthHalf;
	private float _bounceLengthQuarter;
	private float _bounceRatio;
	private float _bounceRatioDouble;
	
	#region	life cycle
	void Awake()
	{
		_bounceHeight = (float)ConfigCenter.instance.GetCommonConfig("hero_bounce_height");		
		_bounceHeightHalf = _bounceHeight * 0.5f;		
		_bounceLength = (float)ConfigCenter.instance.GetCommonConfig("hero_bounce_length");		
		_bounceLengthHalf = _bounceLength * 0.5f;
		_bounceLengthQuarter = _bounceLengthHalf * 0.5f;
		
		// The ratio makes -ratio*x*x + height reach zero at both ends: height 1 and length 2 give
		// half length 1 and ratio 1, so the arc starts at 0, peaks at 1 and lands after 2 units.
		// The doubled ratio fits the half bounce, whose height and half-length are both halved.
		_bounceRatio = _bounceHeight / (_bounceLengthHalf * _bounceLengthHalf);
		_bounceRatioDouble = _bounceRatio * 2f;
	}
	
	void OnDisable()
	{
		// Stops tweens so a hero deactivated mid-bounce or mid-death does not keep moving or fire
		// its completion callback later.
		iTween.Stop(gameObject);
	}
	void OnEnable()
	{
		// Pooled instances are reactivated rather than recreated, so status is reset here and not
		// in Awake.
		_status = Status.Move;
	}
	#endregion
	
	public void EnterLevel(Level level)
	{
		_currentLevel = level;
		transform.position = level._enterPoint.transform.position;
		transform.rotation = level._enterPoint.transform.rotation;
		
		// Snaps the hero to the enter point and recomputes its walking direction; HeroManager
		// calls this for the start level, and OnEnterOver calls it for each next level.
		_direction = (level._exitPoint.transform.position - level._enterPoint.transform.position).normalized;
	}
	
	private void OnReachedExit()
	{
		// Levels below the player's current tower level lead on through a door; at or above it the
		// hero leaves play.
		if(_currentLevel._levelNumber < InfoCenter.instance._playerInfo._currentTowerLevel)
		{
			ExitDoor();
		}else
		{
			HeroManager.instance.OnHeroRemoved(this);
		}
	}
	
	private void EnterDoor()
	{
		Invoke("OnEnterOver", 0.05f);
	}
	
	private void OnEnterOver()
	{
		// OnReachedExit decides between the door and removal first; EnterLevel then moves the hero
		// onto the next level while ExitDoor keeps it hidden.
		OnReachedExit();
		EnterLevel((TowerManager.instance.GetLevel(_currentLevel._levelNumber + 1)));
	}
	
	private void ExitDoor()
	{
		SetVisible(false);
		// Status stays Enter while the hero is hidden, so it stands still until OnExitOver
		// restores Move.
		Invoke("OnExitOver", 0.8f);
	}
	
	private void OnExitOver()
	{
		SetVisible(true);
		_status = Status.Move;
	}
	
	private void SetVisible(bool visible)
	{
		gameObject.GetComponent<SpriteRenderer>().enabled = visible;
		
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer renderer in renderers)
		{
			renderer.enabled = visible;
		}
		
	}
	
	
	#region attack
	void FixedUpdate()
	{
		if(_status != Status.Move)
			return;		
		
		
		Vector3 toExit = _currentLevel._exitPoint.transform.position - transform.position;
		// Projects the remaining vector onto the level's forward direction. Zero or negative means
		// the exit was reached or passed, even if one step overshot it.
		float distanceAhead = Vector3.Dot(toExit, _currentLevel._forwardDirection);
		if(distanceAhead <= 0)
		{
			_status = Status.Enter;
			EnterDoor();
		}else
		{
		
			transform.position += _direction * _speed * Time.deltaTime;
			
			SearchEnemy();
		}		
	}
	
	private void SearchEnemy()
	{
		List<Monster> list = _currentLevel.GetAllMonsters();
		foreach(Monster mstr in list)
		{
			float dis = Vector3.Distance(transform.position, mstr.transform.position);
			// Contact range is 30% of the monster's sprite width, measured centre to centre. The
			// break means at most one monster is hit per tick.
			float boundDis = mstr.GetBounds().size.x * 0.3f;
			if(dis <= boundDis)
			{
				AttackMonster(mstr);
				break;
			}
		}
	}
	
	private void AttackMonster(Monster monster)
	{
		// Both sides take damage before either hp is checked, so both can drop to zero in the same
		// exchange; a dead hero then starts no bounce.
		monster.TakeNormalDamange(GetNormalAttackDamage());
		TakeNormalDamange(monster.GetNormalAttackDamage());
		
		if(monster._hp > 0 && _hp > 0)//both alive
		{
			// The bounce leaves Move status, so no new contact is checked until it lands.
			BounceBack();
		}else
		{		
			if(_hp > 0)
			{
				// A hero that survives a kill gets the shorter half bounce, lasting 0.3 s over
				// half the length.
				BounceBackHalf();
			}		
			// Counted as a kill only when the monster dropped to zero.
			if(monster._hp <= 0)
				RecordManager.instance.OnMonsterKilled(monster._isBoss, false, WeaponType.NoWeapon);//hero kill
		}		
	}
	
	#endregion
	public override void TakeNormalDamange (BigInteger damange)
	{
		base.TakeNormalDamange (damange);
		
		GameObject labelObj = CommonPools.instanct.GetNumberLabel();
		labelObj.transform.position = this.transform.position + Vector3.up * 0.8f;
		NumberLabel label = labelObj.GetComponent<NumberLabel>();
		label.SetHeroText(NumberPrinter.GetNumberDisplay(damange));
	}
	
	#region knock back
	
	protected void BounceBack()
	{
		_status = Status.KickBack;
		// The arc is anchored to this position, so it must be captured before the tween starts.
		_originPosition = transform.position;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", _bounceLength, "time", 0.6f, "easetype", "linear", "onupdate", "OnBounceBackUpdate", "oncomplete", "OnBounceBackComplete"));
	}
	
	protected void BounceBackHalf()
	{
		_status = Status.KickBack;
		_originPosition = transform.position;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", _bounceLengthHalf, "time", 0.3f, "easetype", "linear", "onupdate", "OnBounceBackHalfUpdate", "oncomplete", "OnBounceBackComplete"));
	}
	
	private void OnBounceBackUpdate(float value)
	{
		transform.position = GetBounceBackPosition(value, _bounceLengthHalf, _bounceHeight, _bounceRatio);
	}
	
	private void OnBounceBackHalfUpdate(float value)
	{
		transform.position = GetBounceBackPosition(value, _bounceLengthQuarter, _bounceHeightHalf, _bounceRatioDouble);
	}
	
	private Vector3 GetBounceBackPosition(float value, float halfLength, float height, float ratio)
	{
		float x = value - halfLength;
		// The tween value runs from 0 to the bounce length, and the hero moves that far opposite
		// its walking direction while its height follows the parabola.
		Vector3 xOffset = _direction * -1 * value;
		Vector3 yOffset = Vector3.up * (-ratio * x * x + height);
		return _originPosition + xOffset + yOffset;
	}
	
	private void OnBounceBackComplete()
	{		
		_status = Status.Move;
	}

	#endregion
	
	public override void Die ()
	{
		base.Die ();			
			
		_status = Status.Dead;
		GetComponent<Animator>().SetTrigger("Die");
		_originPosition = transform.position;
		// Reuses the half-bounce arc, but stretched to 0.4 s and ending in removal. Dead status
		// keeps FixedUpdate from moving the hero again.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", _bounceLengthHalf, "time", 0.4f, "easetype", "linear", "onupdate", "OnBounceBackHalfUpdate", "oncomplete", "OnDieAnimateComplete"));
		// Tilts the hero a quarter turn about the z axis while it falls.
		iTween.RotateBy(gameObject, Vector3.forward * 0.25f, 0.3f);
	}
	
	private void OnDieAnimateComplete()
	{
		HeroManager.instance.OnHeroRemoved(this);
	}
}
