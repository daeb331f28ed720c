using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the common settings and the config tables, each read from Resources/Config/Name.json: the
/// common file is one object of key and number, a table is an array of records.
/// </summary>
public class ConfigCenter : MonoBehaviour
{
    public static ConfigCenter instance { get; private set; }
    public bool _loaded { get; private set; }

    private static readonly string[] _tableNames = {
        "Achievement", "BoxDrop", "EggDrop", "FirstName", "LastName", "Hero", "HeroFormulaRef", "Monster",
        "MonsterFormulaRef", "Rune", "Shop", "ShareReward", "Task", "Title", "Weapon", "WeaponFeverAttribute"
    };

    private Dictionary<string, double> _commonConfig = new Dictionary<string, double>();
    private Dictionary<string, ConfigTable> _tables = new Dictionary<string, ConfigTable>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
        _loaded = false;
    }

    public void Init()
    {
        JsonData common = LoadJson("Common");
        foreach (string key in common.Keys)
        {
            _commonConfig[key] = ConfigRecord.ToDouble(common[key]);
        }

        foreach (string name in _tableNames)
        {
            JsonData records = LoadJson(name);
            // The weapon table also answers the bag's filter by weapon type.
            _tables[name] = name == "Weapon" ? new WeaponConfigTable(records) : new ConfigTable(records);
        }
        _loaded = true;
    }

    public double GetCommonConfig(string key)
    {
        return _commonConfig[key];
    }

    public ConfigTable GetConfigTable(string name)
    {
        return _tables[name];
    }

    private JsonData LoadJson(string name)
    {
        return JsonMapper.ToObject(Resources.Load<TextAsset>("Config/" + name).text);
    }
}
