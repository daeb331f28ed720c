using UnityEngine;
using System;
using System.Collections.Generic;

public class FeverManager : MonoBehaviour
{
    public static FeverManager instance { get; private set; }

    [SerializeField]
    private ComboDisplay _comboDisplay;

    private PlayerInfo _infoShortcut;

    // Fever points: each level takes fever_per_level of them, so level 3 starts at three times that
    // and the gauge tops out at four times that.
    private double _fever;
    private int _feverLevel;
    private double _feverPerLevel;
    private int _tirednessLevelCache;

    private int _comboCount;
    private float _lastHitTime;
    private float _comboCountDown;

    // Percent per field from the equipped weapons' fever attributes active at the current level.
    private Dictionary<EffectField, int> _effectCache = new Dictionary<EffectField, int>();

    void Awake()
    {
        instance = this;
        _infoShortcut = InfoCenter.instance._playerInfo;
        _feverPerLevel = ConfigCenter.instance.GetCommonConfig("fever_per_level");
        _comboCountDown = (float)ConfigCenter.instance.GetCommonConfig("combo_count_down");

        // Energy also comes back while the game is away; PlayerManager replaces the leave time only
        // in its Start.
        double away = (DateTime.Now - _infoShortcut._leftTime).TotalSeconds;
        if (away > 0)
        {
            GainEnergy(away * ConfigCenter.instance.GetCommonConfig("energy_regain_per_second"));
        }
        _tirednessLevelCache = GetTirednessLevel();
    }

    void Update()
    {
        GainEnergy(Time.deltaTime * ConfigCenter.instance.GetCommonConfig("energy_regain_per_second"));
        CheckTirednessLevel();

        if (_fever > 0)
        {
            _fever = Math.Max(0, _fever - Time.deltaTime * ConfigCenter.instance.GetCommonConfig("fever_decay_per_second"));
            CheckFeverLevel();
        }

        if (_comboCount > 0 && Time.time - _lastHitTime > _comboCountDown)
        {
            _comboCount = 0;
            _comboDisplay.gameObject.SetActive(false);
        }
    }

    //tap
    /// <summary>
    /// A tap on a living monster, with energy enough, hits it with the player's weapon, spends
    /// energy and builds the fever and the combo.
    /// </summary>
    public void OnMonsterTouched(Monster monster)
    {
        double cost = GetEnergyCost();
        if (monster._hp <= 0 || _infoShortcut._energy < cost)
        {
            return;
        }

        // The weapon hits the tapped monster and, up to its target count, the other monsters of the floor.
        ConfigRecord weapon = ConfigCenter.instance.GetConfigTable("Weapon").GetRecord(PlayerManager.instance.GetCurrentWeaponId());
        List<Monster> targets = monster._standPoint.GetComponentInParent<Level>().GetAllMonsters().FindAll(m => m != monster);
        targets.Insert(0, monster);
        for (int i = 0; i < Math.Min(targets.Count, weapon.GetInteger("target_count")); i++)
        {
            targets[i].TakeNormalDamange(PlayerManager.instance.GetWeaponDamage());
            if (targets[i]._hp <= 0)
            {
                RecordManager.instance.OnMonsterKilled(targets[i]._isBoss, true, (WeaponType)weapon.GetInteger("type"));
            }
        }

        _infoShortcut._energy -= cost;
        CheckTirednessLevel();

        float feverIncrease = GetWeaponFeverEffectValue(EffectField.FeverIncrease) + RuneManager.instance.GetRuneAttribute(EffectField.FeverIncrease);
        _fever = Math.Min(_feverPerLevel * 4, _fever + ConfigCenter.instance.GetCommonConfig("fever_per_tap") * (1 + feverIncrease));
        CheckFeverLevel();

        UpdateCombo();
    }

    private void UpdateCombo()
    {
        if (_comboCount > 0 && Time.time - _lastHitTime <= _comboCountDown)
        {
            _comboCount++;
        }
        else
        {
            _comboCount = 1;
        }
        _lastHitTime = Time.time;

        if (_comboCount > 1)
        {
            // ComboDisplay hides itself in Awake, and its effect is a coroutine, which needs the
            // object active.
            _comboDisplay.gameObject.SetActive(true);
            _comboDisplay.Display(_comboCount);
            RecordManager.instance.OnCombosAchievement(_comboCount);
        }
    }

    //energy
    public double GetMaxEnergy()
    {
        return ConfigCenter.instance.GetCommonConfig("energy_max")
            + ConfigCenter.instance.GetCommonConfig("energy_max_per_level") * (_infoShortcut._currentPlayerLevel - 1);
    }

    public double GetEnergyRatio()
    {
        return _infoShortcut._energy / GetMaxEnergy();
    }

    /// <summary>
    /// The fever value and the rune (capped below 90% as its description shows) both cut the cost.
    /// </summary>
    private double GetEnergyCost()
    {
        float fever = GetWeaponFeverEffectValue(EffectField.EnergyCostIncrease);
        float rune = RuneManager.instance.GetRuneAttribute(EffectField.EnergyCostIncrease);
        return ConfigCenter.instance.GetCommonConfig("energy_cost_per_tap") * (1 + fever) * (1f - 0.9f * rune / (1f + rune));
    }

    private void GainEnergy(double amount)
    {
        _infoShortcut._energy = Math.Min(GetMaxEnergy(), _infoShortcut._energy + amount);
    }

    /// <summary>
    /// Normal above tiredness_level1_ratio of the max energy, then Level1, Level2 and, at or below
    /// tiredness_level3_ratio, Level3.
    /// </summary>
    public int GetTirednessLevel()
    {
        double ratio = GetEnergyRatio();
        if (ratio > ConfigCenter.instance.GetCommonConfig("tiredness_level1_ratio"))
        {
            return (int)StrengthLevel.Normal;
        }
        else if (ratio > ConfigCenter.instance.GetCommonConfig("tiredness_level2_ratio"))
        {
            return (int)StrengthLevel.Level1;
        }
        else if (ratio > ConfigCenter.instance.GetCommonConfig("tiredness_level3_ratio"))
        {
            return (int)StrengthLevel.Level2;
        }
        return (int)StrengthLevel.Level3;
    }

    private void CheckTirednessLevel()
    {
        int level = GetTirednessLevel();
        if (level != _tirednessLevelCache)
        {
            _tirednessLevelCache = level;
            Buff.instance.UpdateBuff();
        }
    }

    //fever
    public int GetFeverLevel()
    {
        return _feverLevel;
    }

    /// <summary>
    /// How far the fever is into the given level, 0 to 1.
    /// </summary>
    public float GetFeverRatio(int level)
    {
        return Mathf.Clamp01((float)((_fever - level * _feverPerLevel) / _feverPerLevel));
    }

    private void CheckFeverLevel()
    {
        int level = Math.Min(3, (int)(_fever / _feverPerLevel));
        if (level == _feverLevel)
        {
            return;
        }
        _feverLevel = level;
        UpdateEffects();

        RecordManager.instance.OnFeverAchieveLevel(level);
        ApplyEffects();
    }

    /// <summary>
    /// Called by PlayerManager after a weapon is equipped or unequipped; the buffs change only while
    /// a fever is on.
    /// </summary>
    public void OnWeaponsChanged()
    {
        UpdateEffects();
        if (_feverLevel > 0)
        {
            ApplyEffects();
        }
    }

    /// <summary>
    /// Shows the buffs and hands the new values to the heroes.
    /// </summary>
    private void ApplyEffects()
    {
        Buff.instance.UpdateBuff();
        HeroManager.instance.UpdateGenerateReduceCache();
        HeroManager.instance.UpdateAllHeroesAttack();
        HeroManager.instance.UpdateAllHeroesSpeed();
    }

    /// <summary>
    /// Sums, per field, the value (a percent) of every fever attribute of the equipped weapons whose
    /// level is reached; none at level 0.
    /// </summary>
    private void UpdateEffects()
    {
        _effectCache.Clear();
        if (_feverLevel == 0)
        {
            return;
        }
        ConfigTable weaponTable = ConfigCenter.instance.GetConfigTable("Weapon");
        ConfigTable attributeTable = ConfigCenter.instance.GetConfigTable("WeaponFeverAttribute");
        int attributeCount = (int)ConfigCenter.instance.GetCommonConfig("weapon_fever_attribute_count_max");
        foreach (int weaponId in _infoShortcut._weaponSlots)
        {
            if (weaponId == 0)
            {
                continue;
            }
            ConfigRecord weapon = weaponTable.GetRecord(weaponId);
            for (int i = 1; i <= attributeCount; i++)
            {
                int attributeId = weapon.GetInteger("fever_attr" + i);
                if (attributeId == 0)
                {
                    continue;
                }
                ConfigRecord attribute = attributeTable.GetRecord(attributeId);
                if (attribute.GetInteger("level") > _feverLevel)
                {
                    continue;
                }
                EffectField field = (EffectField)attribute.GetInteger("field");
                int value;
                _effectCache.TryGetValue(field, out value);
                _effectCache[field] = value + attribute.GetInteger("value");
            }
        }
    }

    /// <summary>
    /// Each entry is {(int)field, percent}; the percent is shown without its sign since the buff
    /// text already says whether it raises or lowers.
    /// </summary>
    public List<int[]> GetBuffs()
    {
        List<int[]> buffs = new List<int[]>();
        foreach (KeyValuePair<EffectField, int> kvp in _effectCache)
        {
            if (kvp.Value != 0)
            {
                buffs.Add(new int[] { (int)kvp.Key, Math.Abs(kvp.Value) });
            }
        }
        return buffs;
    }

    /// <summary>
    /// The active fever value of a field as a fraction, e.g. -25 percent gives -0.25; 0 when none.
    /// </summary>
    public float GetWeaponFeverEffectValue(EffectField field)
    {
        int value;
        if (!_effectCache.TryGetValue(field, out value))
        {
            return 0;
        }
        return value / 100f;
    }
}
