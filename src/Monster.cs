/*
 * A monster that occupies a stand point, trades damage with heroes, slowly regains hp and pays out
 * loot when killed. OnEnable resets the flags, so _isBoss and _configCache must be set after
 * activation and before Init, which reads both. Init scales the given hp, attack and loot by
 * config factors and sizes the health bar. Hits show a floating label and update the bar. Die
 * frees the stand point, awards money and any gold-box reward, then squashes the sprite and
 * deactivates the object.
 */
using UnityEngine;
using BigIntegerLibrary;

public class Monster : Unit
{	
	public MonsterPoint _standPoint;
	
	public BigInteger _loot;	
	public bool _isBoss;
	public bool _isGoldBox;
	
	[SerializeField] private SpriteRenderer _monsterImage;	
	public SpriteRenderer _renderer
	{
		get
		{
			return _monsterImage;
		}
	}
	
	private float _timeNeedAddBlood; 
	
	//==============================FOR POOL USE
	public ConfigRecord _configCache;
	/*
	 * hp & attack & loot are multiplied by the factors in monster config
	 * */
	public virtual void Init(BigInteger hp, BigInteger attack, BigInteger loot)
	{		
		// _maxHp starts equal to the scaled hp and is the cap for regeneration.
		_hp = BigInteger.MultipleReal(hp, (float)_configCache.GetDouble("hp_factor"));
		_maxHp = _hp;
		_attackDamage = BigInteger.MultipleReal(attack, (float)_configCache.GetDouble("attack_factor"));
		_loot = BigInteger.MultipleReal(loot, (float)_configCache.GetDouble("loot_factor"));
		
		if(!_isBoss)
		{
			_monitor.SetBarScale((float)_configCache.GetDouble("hp_factor"));
		}else
		{
			_monitor.SetBarScale((float)ConfigCenter.instance.GetCommonConfig("boss_hp_bar_scale"));
		}
		_timeNeedAddBlood = 0;
	}
	
	/// <summary>
	/// Fixed-point scale that turns the BigInteger hp ratio into a float with six decimal places.
	/// </summary>
	private static int MULTIPLE = 1000000;
	private void OnEnable()
	{
		// Undoes the squash from DieAnimation and any shake offset on the image when a pooled
		// monster is reused.
		transform.localScale = Vector3.one;
		_monsterImage.transform.localPosition = Vector3.zero;
		_isBoss = false;
		_isGoldBox = false;
	}
	
	private void Update()
	{
		// The timer keeps running while hp is full, so a monster idle past the cooldown heals on
		// the first frame after it is hit.
		_timeNeedAddBlood += Time.deltaTime;
		if(_hp > 0 && _hp < _maxHp &&  _timeNeedAddBlood >= (float)ConfigCenter.instance.GetCommonConfig("monster_increase_blood_cd"))
		{
			_hp += BigInteger.MultipleReal(_maxHp, (float)ConfigCenter.instance.GetCommonConfig("monster_increase_blood_percantage") / 100);
			if(_hp > _maxHp)
				_hp = _maxHp;
			// Example: hp 3 of max 4 gives 3000000 / 4 = 750000, which is parsed and divided back
			// to 0.75.
			BigInteger scaledRatio = _hp * MULTIPLE / _maxHp;
			float value = float.Parse(scaledRatio.ToString()) / MULTIPLE;
			_monitor.UpdateHpBar(value);
			_timeNeedAddBlood = 0;
		}
	}
	
	public override void TakeNormalDamange (BigInteger damange)
	{
		base.TakeNormalDamange (damange);
		
		GameObject labelObj = CommonPools.instanct.GetNumberLabel();
		// The label sits at 66% of the sprite's height above the monster.
		labelObj.transform.position = transform.position + Vector3.up * _monsterImage.bounds.size.y * 0.66f;
		NumberLabel label = labelObj.GetComponent<NumberLabel>();
		label.SetMonsterText(NumberPrinter.GetNumberDisplay(damange));
		
		// The shake and bar update happen only while hp stays above zero.
		if(_hp > 0)
		{
			iTween.ShakePosition(_renderer.gameObject, iTween.Hash("x", 0.1f, "time", 0.1f));
			BigInteger scaledRatio = _hp * MULTIPLE / _maxHp;
			float value = float.Parse(scaledRatio.ToString()) / MULTIPLE;
			_monitor.UpdateHpBar(value);
		}
		
		
	}
	
	public override void Die ()
	{
		_standPoint.OnOccupiedDied();
		PlayerManager.instance.GainMoney(_loot);
		
		GameObject labelObj = CommonPools.instanct.GetNumberLabel();
		labelObj.transform.position = transform.position + Vector3.up * 0.2f;
		NumberLabel label = labelObj.GetComponent<NumberLabel>();
		label.SetGoldText(NumberPrinter.GetNumberDisplay(_loot));
		
		if(_isGoldBox)
			OpenGoldBox();
		
		_monitor.gameObject.SetActive(false);
		// The monitor is hidden and released before base.Die runs.
		_monitor = null;
		
		base.Die ();
		DieAnimation();
		
		if(PlayerManager.instance.NeedGuide() && InfoCenter.instance._playerInfo._guideStep == 1)
			PlayerManager.instance.CompleteGuide(1);
	}
	
	private void OpenGoldBox()
	{
		int count;
		RewardType type = BonusManager.instance.GetBoxBonus(out count);
		if(type == RewardType.NONE)
			return;
		if(type == RewardType.DIAMOND)
		{
			PlayerManager.instance.GainDiamond(count);
		}else
		{
			BonusManager.instance.GainSpecialReward(type, count);
		}
	}
	
	private void DieAnimation()
	{
		// Squashes the height to 1% over 0.7 s before deactivation; OnEnable restores the scale.
		iTween.ScaleTo(gameObject, iTween.Hash("y", 0.01f, "time", 0.7f, "easetype", "linear", "oncomplete", "OnDieAnimationComplete"));
	}
	
	
	private void OnDieAnimationComplete()
	{
		gameObject.SetActive(false);
	}
	
	public override BigInteger GetNormalAttackDamage ()
	{
		// The current fever value is applied on every call rather than cached.
		return BigInteger.MultipleReal(_attackDamage, 1f + FeverManager.instance.GetWeaponFeverEffectValue(EffectField.MonsterAttackIncrease));
	}
	
	public Bounds GetBounds()
	{
		return _monsterImage.bounds;
	}
	
	void OnMouseDown()
	{
		FeverManager.instance.OnMonsterTouched(this);
	}
}
