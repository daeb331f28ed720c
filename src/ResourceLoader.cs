/*
 * Load fills one dictionary per kind of sprite from the Resources folders. The keys are the names
 * in the Hero, Monster, Achievement, Weapon and Rune tables, plus two lists of buff icon names.
 * The getters then only index those dictionaries. Awake loads nothing, so Load must run after
 * ConfigCenter's tables are ready and before any getter is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads once and keeps the sprites that the config tables and the buff bar name. A name it did not
/// load throws KeyNotFoundException.
/// </summary>
public class ResourceLoader : MonoBehaviour
{
    public static ResourceLoader instance { get; private set; }
    /// <summary>
    /// False from Awake until the last line of Load, so callers can poll it before asking for
    /// sprites.
    /// </summary>
    public bool _loaded { get; private set; }

    /// <summary>
    /// The weapon buff icons that Buff.UpdateWeaponBuffs names.
    /// </summary>
    private static readonly string[] _buffIconNames = {
        "buff_heropowerup_icon", "buff_herospeedup_icon", "buff_heronumberup_icon", "buff_herodefendup_icon",
        "buff_powerup_icon", "buff_devilborn_icon", "buff_devilpowerdown_icon", "buff_goldup_icon",
        "buff_helthup_icon", "buff_angryup_icon"
    };

    private Dictionary<string, Sprite> _heroHeadIcons = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> _monsterImages = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> _buffIcons = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> _achievementIcons = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> _weaponIcons = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by the weapon class number rather than by a name.
    /// </summary>
    private Dictionary<int, Sprite> _weaponFrames = new Dictionary<int, Sprite>();
    private Dictionary<string, Sprite> _runeIcons = new Dictionary<string, Sprite>();

    void Awake()
    {
        // Kept across scene loads, so the loaded sprites stay cached for later scenes.
        DontDestroyOnLoad(gameObject);
        instance = this;
        _loaded = false;
    }

    public void Load()
    {
        // The default head is stored first, so it exists even when no hero record names it.
        LoadSprite(_heroHeadIcons, "Heroes/Heads/", "headDefault");
        foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Hero").Records())
        {
            LoadSprite(_heroHeadIcons, "Heroes/Heads/", record.GetString("head_image"));
        }
        foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Monster").Records())
        {
            LoadSprite(_monsterImages, "Monsters/", record.GetString("model_name"));
        }
        // Empty entries in Buff's list name no icon and are skipped.
        foreach (string name in Buff.strengthBuffIconStrings)
        {
            if (name != string.Empty)
            {
                LoadSprite(_buffIcons, "Buffs/", name);
            }
        }
        foreach (string name in _buffIconNames)
        {
            LoadSprite(_buffIcons, "Buffs/", name);
        }
        foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Achievement").Records())
        {
            LoadSprite(_achievementIcons, "Achievements/", record.GetString("icon"));
        }
        foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Weapon").Records())
        {
            LoadSprite(_weaponIcons, "Weapons/", record.GetString("icon"));
        }
        // Loads one frame for each class from Normal through Myth inclusive, with the file name
        // built from the class number; a class value of 2 loads "Weapons/Frames/frame2".
        for (int weaponClass = (int)WeaponClass.Normal; weaponClass <= (int)WeaponClass.Myth; weaponClass++)
        {
            _weaponFrames[weaponClass] = Resources.Load<Sprite>("Weapons/Frames/frame" + weaponClass);
        }
        foreach (ConfigRecord record in ConfigCenter.instance.GetConfigTable("Rune").Records())
        {
            // Each rune has two sprites, stored under its icon name plus "_take" or "_none".
            // GetRuneIcon must therefore be given the name with its suffix.
            LoadSprite(_runeIcons, "Runes/", record.GetString("icon") + "_take");
            LoadSprite(_runeIcons, "Runes/", record.GetString("icon") + "_none");
        }
        _loaded = true;
    }

    private void LoadSprite(Dictionary<string, Sprite> cache, string folder, string name)
    {
        // Assigning through the indexer lets a name listed twice simply overwrite. A resource that
        // is not found stores null, so its getter returns null instead of throwing.
        cache[name] = Resources.Load<Sprite>(folder + name);
    }

    public Sprite GetHeroHeadIcon(string name)
    {
        return _heroHeadIcons[name];
    }

    public Sprite GetMonsterImage(string name)
    {
        return _monsterImages[name];
    }

    public Sprite GetBuffIcon(string name)
    {
        return _buffIcons[name];
    }

    public Sprite GetAchievementIcon(string name)
    {
        return _achievementIcons[name];
    }

    public Sprite GetWeaponIcon(string name)
    {
        return _weaponIcons[name];
    }

    public Sprite GetWeaponFrame(int weaponClass)
    {
        // Takes the class as its number, matching the keys filled in Load.
        return _weaponFrames[weaponClass];
    }

    public Sprite GetRuneIcon(string name)
    {
        return _runeIcons[name];
    }
}
