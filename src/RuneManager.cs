/*
 * Holds the rune table and turns saved rune levels into effect values, icons, texts and the
 * highest level used by achievement checks. Awake indexes each rune both by row and by its effect
 * field; GetRuneAttribute uses the field index, the display helpers use the row index, and each
 * reads the level from InfoCenter's rune info. RuneLevelUp raises a level, saves and refreshes the
 * rune list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneManager : MonoBehaviour
{
    static public RuneManager instance;

    /// <summary>
    /// One record per effect field; if two runes share a field, the later row wins.
    /// </summary>
    Dictionary<EffectField, ConfigRecord> _runeTypeDic = new Dictionary<EffectField, ConfigRecord>();
    Dictionary<int, ConfigRecord> _runeDic = new Dictionary<int, ConfigRecord>();

    WeaponConfigTable _configShortcut;

    [SerializeField]
    Sprite _bgGot;
    [SerializeField]
    Sprite _bgGetNot;

    [SerializeField]
    RuneList _list;

    void Awake()
    {
        instance = this;
        ConfigTable runeConfig = ConfigCenter.instance.GetConfigTable("Rune");
        int runeCount = (int)ConfigCenter.instance.GetCommonConfig("rune_count");
        for (int i = 0; i < runeCount; i++)
        {
            ConfigRecord record = runeConfig.GetRecord(i);
            _runeDic[i] = record;
            EffectField field = (EffectField)record.GetInteger("field");
            _runeTypeDic[field] = record;
        }

        _configShortcut = ConfigCenter.instance.GetConfigTable("Weapon") as WeaponConfigTable;
    }

    /// <summary>
    /// An unknown field or level 0 gives 0; otherwise init_value plus add_per_level for each level
    /// above 1. Example: init 0.1, step 0.05 and level 3 give 0.2.
    /// </summary>
    public float GetRuneAttribute(EffectField effectField)
    {
        ConfigRecord record;
        if (!_runeTypeDic.TryGetValue(effectField, out record))
        {
            return 0.0f;
        }
        int level = InfoCenter.instance._runeIfo._level[record.GetInteger("id")];
        if (level == 0)
        {
            return 0;
        }
        else
        {
            double initValue = record.GetDouble("init_value");
            double addPerLevel = record.GetDouble("add_per_level");
            return (float)(initValue + addPerLevel * (level - 1));
        }
    }

    /// <summary>
    /// Sums damage_factor over bag weapons of the current weapon's type, then scales by that type's
    /// rune value; with no weapon or no rune for the type the result is 0. Example: two Heavy
    /// weapons at 1.5 each and a Heavy rune value of 0.2 give 0.6.
    /// </summary>
    public float GetWeaponsEffectRatio()
    {
        ConfigRecord record = _configShortcut.GetRecord(PlayerManager.instance.GetCurrentWeaponId());
        WeaponType type =  (WeaponType)record.GetInteger("type");
        float factorBase = 0.0f;

        foreach (int weaponId in InfoCenter.instance._playerInfo._weaponBag)
        {
            record = _configShortcut.GetRecord(weaponId);
            if ((int)type == record.GetInteger("type"))
            {
                factorBase += (float)record.GetDouble("damage_factor");
            }
        }
        float runeFactor = 0.0f;
        switch (type)
        {
            case WeaponType.NoWeapon:
                runeFactor = 0f;
                break;
            case WeaponType.Heavy:
                runeFactor = GetRuneAttribute(EffectField.WeaponHeavyEffectincrease);
                break;
            case WeaponType.Light:
                runeFactor = GetRuneAttribute(EffectField.WeaponLightEffectincrease);
                break;
            case WeaponType.Long:
                runeFactor = GetRuneAttribute(EffectField.WeaponLongEffectincrease);
                break;
            case WeaponType.Far:
                runeFactor = GetRuneAttribute(EffectField.WeaponFarEffectincrease);
                break;
            default:
                break;
        }
        return factorBase * runeFactor;
    }

    /// <summary>
    /// The icon name gets _take once the rune has any level and _none before that.
    /// </summary>
    public Sprite GetRuneSpirte(int id)
    {
        if (InfoCenter.instance._runeIfo._level[id] > 0)
        {
            return ResourceLoader.instance.GetRuneIcon(_runeDic[id].GetString("icon") + "_take");
        }
        else
        {
            return ResourceLoader.instance.GetRuneIcon(_runeDic[id].GetString("icon") + "_none");
        }
    }

    public string GetName(int id)
    {
        return _runeDic[id].GetString("name");
    }

    public string GetDescription(int id)
    {
        string description;
        if (InfoCenter.instance._runeIfo._level[id] > 0)
        {
            int level = InfoCenter.instance._runeIfo._level[id];
            float initValue = (float)_runeDic[id].GetDouble("init_value");
            float addPerLevel = (float)_runeDic[id].GetDouble("add_per_level");
            float value = initValue + addPerLevel * (level - 1);
            // These two fields are shown as k*v/(1+v), which stays below k. Example: v 0.5 with k
            // 0.6 gives 0.6*0.5/1.5 = 0.2, shown as 20.00 after the scaling by 100 below.
            if (_runeDic[id].GetInteger("field") == (int)EffectField.HeroPeriodIncrease)
                value = 0.6f * value / (1.0f + value);
            if (_runeDic[id].GetInteger("field") == (int)EffectField.EnergyCostIncrease)
                value = 0.9f * value / (1.0f + value);
            value *= 100.0f;
            // The description holds a format placeholder filled with the percentage at two
            // decimals.
            description = string.Format(_runeDic[id].GetString("description"), value.ToString("#0.00"));
        }
        else
        {
            description = _runeDic[id].GetString("description_before_get");
        }
        return description;
    }

    public Sprite GetBackGround(int id)
    {
        if (InfoCenter.instance._runeIfo._level[id] > 0)
        {
            return _bgGot;
        }
        else
        {
            return _bgGetNot;
        }
    }

    public string GetLevelString(int id)
    {
        string levelString;
        if (InfoCenter.instance._runeIfo._level[id] > 0)
        {
            levelString = "LV" + InfoCenter.instance._runeIfo._level[id].ToString();
        }
        else
        {
            levelString = StringConst.getNot;
        }
        return levelString;
    }

    /// <summary>
    /// Scans rune ids 0 to rune_count - 1 and returns the largest level, or 0 if no rune is owned;
    /// the RUNE achievements compare this value.
    /// </summary>
    public int GetHighestLevel()
    {
        int retLevel = 0;
        int runeCount = (int)ConfigCenter.instance.GetCommonConfig("rune_count");
        for (int i = 0; i < runeCount; ++i)
        {
            if (InfoCenter.instance._runeIfo._level[i] > retLevel)
            {
                retLevel = InfoCenter.instance._runeIfo._level[i];
            }
        }
        return retLevel;
    }

    public void OnGetRune(int id)
    {
        _list.UpdateList();
    }
    /// <summary>
    /// Raises the level by one with no upper limit checked here, saves, then rebuilds the rune list
    /// through OnGetRune.
    /// </summary>
    public void RuneLevelUp(int id)
    {
        ++ InfoCenter.instance._runeIfo._level[id];
        InfoCenter.instance._runeIfo.Save();
        OnGetRune(id);

    }
}
