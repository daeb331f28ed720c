/*
 * Spawns heroes on timers and computes their stats and upgrade costs from config formulas. Awake
 * sizes the per-slot timers and loads the formula tables and parameters. StartAttack must run next
 * to load each slot's spawn period; only then does FixedUpdate count time for owned slots and call
 * CreateHero. CreateHero takes an instance from HeroPool, fills in speed, hp and attack, and
 * places it on the start level. Live heroes are listed in _heroes, which drives the count label
 * and the bulk stat refreshes. Money changes re-run CheckNewUnLock to toggle the upgrade hint.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BigIntegerLibrary;

public class HeroManager : MonoBehaviour
{	
	public static HeroManager instance{get;private set;}
	private PlayerManager.CurrencyChangeCallback _moneyChangeCallback;
	
	void Awake()
	{
		instance = this;
		// Any change in money re-checks whether the next locked hero can now be afforded.
		_moneyChangeCallback = delegate() {
			CheckNewUnLock();
		};
		PlayerManager.instance.OnMoneyChanged += _moneyChangeCallback;
		
		_pool = gameObject.GetComponent<HeroPool>();
		
		// One timer per hero slot; the hero_count setting fixes how many slots FixedUpdate scans.
		_generatePeriodTimers = new float[(int)ConfigCenter.instance.GetCommonConfig("hero_count")];
		//formula
		ConfigTable table = ConfigCenter.instance.GetConfigTable("HeroFormulaRef");
		_formulaRefList = new int[table.GetRecordCount()];
		foreach(ConfigRecord record in table.Records())
		{
			// Indexed by record id, so ids must lie within 0 to count-1 or the write throws. Each
			// value is subtracted from the level in GetFormulaValueA.
			_formulaRefList[record.GetInteger("id")] = record.GetInteger("section");
		}
		
		_formulaParamA = (int)ConfigCenter.instance.GetCommonConfig("hero_formula_b_param_a");
		_formulaParamB = (int)ConfigCenter.instance.GetCommonConfig("hero_formula_b_param_b");
		_formulaParamC = (int)ConfigCenter.instance.GetCommonConfig("hero_formula_b_param_c");
	}
	
	void Start()
	{		
		UpdateGenerateReduceCache();
		UpdateHeroCountLable();
		CheckNewUnLock();
	}
	
	private HeroPool _pool;
	[SerializeField] private Text _heroCount; 
	[SerializeField] private GameObject _upGradeHint;
	
	private bool _attackStarted = false;
	private List<Hero> _heroes = new List<Hero>();
	private float[] _generatePeriodTimers;
	private Dictionary<int, float> _generatePeriodCache = new Dictionary<int, float>();
	//formula value cache
	private	int[] _formulaRefList;
	private int _formulaParamA;
	private int _formulaParamB;
	private int _formulaParamC;
	
	private void UpdateHeroCountLable()
	{
		_heroCount.text = _heroes.Count.ToString();
	}
	
	//fever
	private float _feverReduceGeneratePeriodCache;
	public void UpdateGenerateReduceCache()
	{
		// Cached because FixedUpdate reads it for every slot on every tick. It changes only when
		// this method is called again.
		_feverReduceGeneratePeriodCache = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.HeroPeriodIncrease);
	}
	
	
	public void StartAttack()
	{
		// Until this runs, FixedUpdate spawns nothing and GetCreatePeriod has no entries. Calling
		// it also restarts every timer from zero.
		_attackStarted = true;
		ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");	
		for(int i = 0 ; i < _generatePeriodTimers.Length ; i++)
		{
			_generatePeriodTimers[i] = 0;
			_generatePeriodCache[i] = (float)table.GetRecord(i).GetDouble("generate_period");
		}
		
		
	}
	public float GetCreateTimer(int heroId)
	{
		return _generatePeriodTimers[heroId];
	}
	
	public float GetCreatePeriod(int heroId)
	{
		return _generatePeriodCache[heroId];
	}
	
	void FixedUpdate()
	{
		if(!_attackStarted)
			return;
		
		for(int i = 0; i < _generatePeriodTimers.Length; i++)
		{
			SingleHeroInfo info = InfoCenter.instance.GetSingleHeroInfo(i);
			if(!info._owned)
				continue;
			
			_generatePeriodTimers[i] += Time.deltaTime;
			// Example: base 10 s, fever 0.5 and rune 1 give 10 × 1.5 = 15, then 15 × (1 − 0.6 ×
			// 1/2) = 10.5 s. For non-negative rune values the rune term approaches a 60% cut but
			// never reaches it.
			float period = _generatePeriodCache[i] * (1 + _feverReduceGeneratePeriodCache);
			float rune = RuneManager.instance.GetRuneAttribute(EffectField.HeroPeriodIncrease);
			period *= (1f - 0.6f * rune / (1f + rune));
			if(_generatePeriodTimers[i] >= period)
			{				
				// The timer is reset to zero instead of having the period subtracted, so overshoot
				// time is dropped and each slot spawns at most one hero per tick.
				_generatePeriodTimers[i] = 0;
				CreateHero(i);
			}			
		}
	}
	
	private void CreateHero(int heroIndex)
	{
		ConfigRecord config = ConfigCenter.instance.GetConfigTable("Hero").GetRecord(heroIndex);
		Level startLevel = TowerManager.instance.GetStartLevel();
		string modelName = config.GetString("model_name");
		// The pool either reactivates a free instance, whose OnEnable resets its status to Move,
		// or creates a new one at the enter point.
		GameObject heroObject = _pool.GetHero(modelName, startLevel._enterPoint.transform);
		Hero hero = heroObject.GetComponent<Hero>();
		_heroes.Add(hero);
		UpdateHeroCountLable();
		
		SingleHeroInfo heroInfo = InfoCenter.instance.GetSingleHeroInfo(heroIndex);
		hero._id = heroIndex;
		hero._speed = GetHeroSpeed(config);
		hero._hp = GetHeroHp(config, heroInfo._level);
		hero._attackDamage = GetHeroAttack(config, heroInfo._level);
		// Stats use the fever and rune values current at creation. EnterLevel then places the hero
		// and sets its direction.
		hero.EnterLevel(startLevel);
		
		RecordManager.instance.OnHeroCreate();
	}
	
	public bool UpgradeHero(int id)
	{
		return false;
	}
	
	public void ClearAllHeroes()
	{
		foreach(Hero hero in _heroes)
		{
			hero.gameObject.SetActive(false);
		}
		_heroes.Clear();
		UpdateHeroCountLable();
	}
	
	public void OnHeroRemoved(Hero hero)
	{
		// Hero calls this when it passes the top level or finishes dying. Deactivating the hero
		// lets HeroPool hand it out again.
		_heroes.Remove(hero);
		hero.gameObject.SetActive(false);
		UpdateHeroCountLable();
	}
	
	/// <summary>
	/// Only attack is refreshed for live heroes; hp keeps the value set at creation.
	/// </summary>
	public void UpdateAllHeroesAttack()
	{		
		ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");
		foreach(Hero hero in _heroes)
		{			
			ConfigRecord config = table.GetRecord(hero._id);
			int level = InfoCenter.instance.GetSingleHeroInfo(hero._id)._level;
			hero._attackDamage = GetHeroAttack(config, level);
		}
	}
	
	private BigInteger GetHeroAttack(ConfigRecord config, int level)
	{
		BigInteger attack = GetAttack(config, level);
		float fever = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.HeroAttackIncrease);
		float rune = RuneManager.instance.GetRuneAttribute(EffectField.HeroAttackIncrease);
		// The multipliers compound: attack 100 with fever 0.2 and rune 0.5 gives 100 × 1.2 × 1.5 =
		// 180.
		BigInteger result = BigInteger.MultipleReal(attack, 1 + fever);
		result = BigInteger.MultipleReal(result, 1 + rune);
		return result;
	}
	
	public void UpdateAllHeroesSpeed()
	{
		ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");
		foreach(Hero hero in _heroes)
		{			
			ConfigRecord config = table.GetRecord(hero._id);
			hero._speed = GetHeroSpeed(config);
		}
	}
	
	private float GetHeroSpeed(ConfigRecord config)
	{
		float speed = (float)config.GetDouble("speed");
		float fever = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.HeroSpeedIncrease);
		float rune = RuneManager.instance.GetRuneAttribute(EffectField.HeroSpeedIncrease);
		return speed * (1 + fever) * (1 + rune);
	}
	
	private BigInteger GetHeroHp(ConfigRecord config, int level)
	{
		BigInteger hp = GetHp(config, level);
		float fever = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.HeroHpIncrease);
		float rune = RuneManager.instance.GetRuneAttribute(EffectField.HeroHpIncrease);
		BigInteger result = BigInteger.MultipleReal(hp, 1 + fever);
		result = BigInteger.MultipleReal(result, 1 + rune);
		return result;
	}
	
	//formula	
	private int GetFormulaValueA(int level, int a, int b, int section)
	{
		int x;		
		// Sections past the end of the table reuse its last entry.
		if(section >= _formulaRefList.Length)
		{
			x = level - (_formulaRefList[_formulaRefList.Length - 1]);
		}else
		{
			x = level - (_formulaRefList[section]);
		}
		// Uses integer division and grows toward a as x rises: a 1000, b 50 and x 50 give 50000 /
		// 100 = 500.
		return a * x / (b + x);
	}
	
	private int GetFormulaValueB(int level)
	{
		// Each division truncates: parameters 500 and 100 at level 100 give 50000 / 200 = 250,
		// then 250 / 100 = 2.
		return _formulaParamA * level / (_formulaParamB + level) / 100;
	}
	
	private BigInteger GetFormulaValue(int level, int a, int b, int c)
	{
		int section = GetFormulaValueB(level);
		int fund = GetFormulaValueA(level, a, b, section);
		// The result is a count of zeros appended to fund, which scales it by a power of ten: fund
		// 123, section 1, param C 3 and c 2 give 5 zeros, so "12300000".
		section = section * _formulaParamC + c;
		if(section > 0)
		{
			string format = "{0:D" + section.ToString() + "}";			
			return new BigInteger(fund.ToString() + string.Format(format, 0));
		}else
		{
			return fund;
		}
	}
	
	public BigInteger GetHp(ConfigRecord config, int level)
	{
		// Level 0, a hero not yet owned, is rated as level 1.
		if(level == 0) level = 1;
		int a = config.GetInteger("hp_a");
		int b = config.GetInteger("hp_b");
		int c = config.GetInteger("hp_c");
		return GetFormulaValue(level, a, b, c);
	}
	
	public BigInteger GetAttack(ConfigRecord config, int level)
	{
		if(level == 0) level = 1;
		int a = config.GetInteger("attack_a");
		int b = config.GetInteger("attack_b");
		int c = config.GetInteger("attack_c");
		return GetFormulaValue(level, a, b, c);
	}
	
	/// <summary>
	/// The private overload maps level 0 to 1, which is how CheckNewUnLock prices a hero not yet
	/// owned.
	/// </summary>
	public BigInteger GetUpgradeCost(ConfigRecord config, int level)
	{
		int a = config.GetInteger("upgrade_a");
		int b = config.GetInteger("upgrade_b");
		int c = config.GetInteger("upgrade_c");
		return GetUpgradeCost(level, a, b, c);
		
	}
	
	private BigInteger GetUpgradeCost(int level, int a, int b, int c)
	{
		if(level == 0) level = 1;
		return GetFormulaValue(level, a, b, c);
	}
	
	public bool Upgrade(int heroId, int levelCount)
	{
		if(levelCount <= 0)
			return false;
		ConfigRecord config = ConfigCenter.instance.GetConfigTable("Hero").GetRecord(heroId);
		SingleHeroInfo heroInfo = InfoCenter.instance.GetSingleHeroInfo(heroId);
		int ua = config.GetInteger("upgrade_a");
		int ub = config.GetInteger("upgrade_b");
		int uc = config.GetInteger("upgrade_c");
		
		int count = 0;
		// Buys one level at a time, recomputing the cost from the level just reached. It stops at
		// the first level the player cannot afford, and levels already bought are kept.
		while(levelCount > 0)
		{
			BigInteger cost = GetUpgradeCost(heroInfo._level, ua, ub, uc);
			if(UpgradeOneLevel(heroInfo, cost))
			{
				count++;
				levelCount--;
			}else
			{
				break;
			}
		}
		
		// Saving and the event happen once after the loop, only if at least one level was gained.
		// The event sends the new level under the key "hero" followed by the id.
		if(count > 0)
		{
			InfoCenter.instance._heroInfo.Save();
			InfoCenter.instance._playerInfo.Save();
			//do TD
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("hero" + heroId.ToString(), heroInfo._level);
			TalkingDataGA.OnEvent("hero", param);
		
			return true;
		}
		return false;
		
	}
	
	public List<string> GetOwnedHeroHeads()
	{
		ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");
		List<string> list = new List<string>();
		for(int i = 0; i < InfoCenter.instance._heroInfo._heroes.Length; i++)
		{
			if(InfoCenter.instance._heroInfo._heroes[i]._owned)
			{
				list.Add(table.GetRecord(i).GetString("head_image"));
			}
		}
		return list;
	}
	
	//real upgrade one level
	private bool UpgradeOneLevel(SingleHeroInfo heroInfo, BigInteger cost)
	{
		if(InfoCenter.instance._playerInfo._money < cost)
		{
			return false;
		}else
		{
			PlayerManager.instance.CostMoney(cost, false, false);
			heroInfo._level += 1;
			// Buying any level marks the hero owned, so the first purchase unlocks the slot for
			// spawning in FixedUpdate.
			heroInfo._owned = true;
			return true;
		}		
	}
	
	public void CheckNewUnLock()
	{
		int hasOwnedCount = 0;
		// Counts owned heroes from the first slot and stops at the first unowned one, so unlocks
		// are treated as sequential. Once hero_count heroes are owned, the method returns and the
		// hint is left unchanged.
		foreach(SingleHeroInfo info in InfoCenter.instance._heroInfo._heroes)
		{
			if(!info._owned)
				break;
			hasOwnedCount++;
			if(hasOwnedCount > (int)ConfigCenter.instance.GetCommonConfig("hero_count") - 1)
				return;
		}
		ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");
		ConfigRecord config = table.GetRecord(hasOwnedCount);
		// The next hero's unlock price is its level-1 cost.
		if(InfoCenter.instance._playerInfo._money >= instance.GetUpgradeCost(config, 0))
		{
			ShowHint();
		}else
		{
			HideHint();
		}
	}
	//hint
	public void ShowHint()
	{
		if(! _upGradeHint.activeSelf)
		{
			_upGradeHint.SetActive(true);
		}
	}
	public void HideHint()
	{
		if(_upGradeHint.activeSelf)
		{
			_upGradeHint.SetActive(false);
		}
	}
}
