/*
 * Gives access to one shared instance that spawns monsters from the "Monster" config table and
 * computes level-scaled HP, attack and loot as BigInteger values. Awake reads every tuning
 * constant from ConfigCenter into fields once, so instance must be awake before CreateMonster or
 * any stat getter is called. CreateMonster takes a pooled object, sets its sprite, HP monitor,
 * config and flags, and may swap the requested id for the gold box monster. The stat getters share
 * one pipeline: GetFormulaValueB picks a section, GetFormulaValueA computes a base number within
 * that section, and GetFormulaValue appends zeros to scale it up.
 */
using UnityEngine;

using BigIntegerLibrary;
public class MonsterManager : GameObjectPool
{
    int[] _formulaRefList;
    float _formulaParamA;
    int _formulaParamB;
    int _formulaParamC;
    int _formulaParamD;
    int _monsterHpA;
    int _monsterHpB;
    int _monsterAttackA;
    int _monsterAttackB;
    int _monsterMoneyA;
    int _monsterMoneyB;
    double _goldBoxApearRate;
    int _goldBoxMonsterId;
    float _monsterRebirthPeriodOrigin;
    public static MonsterManager instance
    {
        get; private set;
    }
    void Awake()
    {
        instance = this;
    
        _monsterRebirthPeriodOrigin = (float)ConfigCenter.instance.GetCommonConfig("monster_rebirth_period");
        
        ConfigTable monsterFormulaRefTable = ConfigCenter.instance.GetConfigTable("MonsterFormulaRef");
        _formulaRefList = new int[monsterFormulaRefTable.GetRecordCount()];
        foreach (ConfigRecord formularRef in monsterFormulaRefTable.Records())
        {
            // The array is indexed by record id, so ids must run from 0 to count-1; any other id
            // throws. Each entry holds the level where that section starts.
            _formulaRefList[formularRef.GetInteger("id")] = formularRef.GetInteger("section");
        }

        _formulaParamA = (float)ConfigCenter.instance.GetCommonConfig("monster_formula_param_a");
        _formulaParamB = (int)ConfigCenter.instance.GetCommonConfig("monster_formula_param_b");
        _formulaParamC = (int)ConfigCenter.instance.GetCommonConfig("monster_formula_param_c");
        _formulaParamD = (int)ConfigCenter.instance.GetCommonConfig("monster_formula_param_d");
        
        _monsterHpA = (int)ConfigCenter.instance.GetCommonConfig("monster_hp_a");
        _monsterHpB = (int)ConfigCenter.instance.GetCommonConfig("monster_hp_b");
        _monsterAttackA = (int)ConfigCenter.instance.GetCommonConfig("monster_attack_a");
        _monsterAttackB = (int)ConfigCenter.instance.GetCommonConfig("monster_attack_b");
        _monsterMoneyA = (int)ConfigCenter.instance.GetCommonConfig("monster_money_a");
        _monsterMoneyB = (int)ConfigCenter.instance.GetCommonConfig("monster_money_b");

        _goldBoxApearRate = ConfigCenter.instance.GetCommonConfig("goldbox_apear_rate");
        _goldBoxMonsterId = (int)ConfigCenter.instance.GetCommonConfig("monster_goldbox_id");
        
    }
    public Monster CreateMonster(int id, Transform targetTransform, Transform levelTransform, bool isBoss = false)
    {
        //生成擊敗可得金幣獎勵箱
        if (!isBoss && Random.value < _goldBoxApearRate)
        {
            id = _goldBoxMonsterId;
        }
        
        // The lookup uses the id after any gold box swap, so the gold box gets its own model and
        // stats.
        ConfigRecord config = ConfigCenter.instance.GetConfigTable("Monster").GetRecord(id);

        string modelName = config.GetString("model_name");
        GameObject go = GetObject(targetTransform);
        go.transform.SetParent(transform);
        Monster m = go.GetComponent<Monster>();
        try{
            // If the image is missing, the error is logged and the monster is still returned with
            // whatever sprite its renderer already holds.
            m._renderer.sprite = ResourceLoader.instance.GetMonsterImage(modelName);
        }catch(System.Collections.Generic.KeyNotFoundException e)
        {
            Debug.LogError(e);
            Debug.Log("Image not found monster info: \n"
                + " Monster id: "+id + " Model name: "+modelName);
        }

        GameObject monitorGo = CommonPools.instanct.GetUnitMonitor(go.transform);
        m._monitor = monitorGo.GetComponent<UnitMonitor>();
        // This must come after the sprite is set, because the bounds come from the new sprite. It
        // lifts the HP bar by the sprite's height.
        m._monitor.transform.position += Vector3.up * m._renderer.bounds.size.y;
        m._monitor.UpdateHpBar(1);
        m._configCache = config;
        m._isBoss = isBoss;
        // This is also true when a caller passes the gold box id directly, not only after a random
        // swap.
        if (id == _goldBoxMonsterId)
        {
            m._isGoldBox = true;
        }

        return m;
    }

    //y = a * x^p / (b + x^p)
    int GetFormulaValueA(int level,  int a, int b, int section)
    {
        int l = 0;
        // A section past the end of the list falls back to the last section's start level.
        if (section >= _formulaRefList.Length)
        {
            l = level - _formulaRefList[_formulaRefList.Length - 1];
        }
        else
        {
            l = level - _formulaRefList[section];
        }
        // Example: starts [0,10,50], section 1, level 15 gives l=5. With p=2 that is 25, and
        // a=1000, b=75 gives 1000*25/100=250. The cast truncates.
        float levelPow = Mathf.Pow(l, _formulaParamA);
       return (int)(a * levelPow / (b + levelPow));
    }

    //x / (k + x)
    int GetFormulaValueB(int level)
    {
        // This uses integer division. Example: C=10, D=90, level 10 gives 100/100=1, so level 10
        // maps to section 1.
        return (level * _formulaParamC / (level + _formulaParamD));
    }

    BigInteger GetFormulaValue(int level,int a,int b)
    {
        // Computed first because it is the section index for GetFormulaValueA, before it is reused
        // below.
        int section = GetFormulaValueB(level);
        int fund = GetFormulaValueA(level, a,b, section);
        // section becomes the number of zeros appended to fund, so the result is
        // fund * 10^(section*B - 2). Example: fund=123, section=3, B=2 gives 4 zeros, 1230000.
        section = (section * _formulaParamB) - 2;

        if (section > 0)
        {
            // D-format of 0 yields section zeros, e.g. "{0:D4}" gives "0000".
            string format = "{0:D" + section+ "}";
            // The digits of fund are joined with the zeros and parsed as a decimal string, which
            // avoids int overflow for large results.
            return new BigInteger(fund + string.Format(format,0));
        }
        else
        {
            // When the shift is zero or negative, fund is returned unscaled.
            return fund;
        }
    }

    public float GetMonsterRebirthPeriod()
    {
        float addAmount = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.MonsterPeriodIncrease);
        // The fever effect is a fraction added to 1. An amount of 0.5 makes the period 1.5 times
        // its configured base.
        return _monsterRebirthPeriodOrigin * (1 + addAmount);
    }

    /// <summary>
    /// The HP, attack and loot getters differ only in the a/b pair they pass.
    /// </summary>
    public BigInteger GetRepeatLevelMonsterHp(int level)
    {
        return GetFormulaValue(level,_monsterHpA,_monsterHpB);
    }
    public BigInteger GetRepeatLevelMonsterAttack(int level)
    {
        return GetFormulaValue(level, _monsterAttackA, _monsterAttackB);
    }
    public BigInteger GetRepeatLevelMonsterLoot(int level)
    {
        return GetFormulaValue(level, _monsterMoneyA, _monsterMoneyB);
    }
}
