/*
 * Picks random rewards from two weighted drop tables and grants rewards that are not currency.
 * Awake loads the BoxDrop and EggDrop config tables into lists whose entries carry running weight
 * totals. GetBoxBonus and GetEggBonus roll against those totals and return a reward type plus its
 * parameter. Gold and diamonds are granted through GainGoldReward and GainDiamondReward.
 * GainSpecialReward handles weapons, runes and titles, updating the stored player info and pushing
 * an acquire dialog.
 */
using System;
using System.Collections.Generic;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : MonoBehaviour {
  public static BonusManager instance { get; private set; }

  /// <summary>
  /// One drop table row; weightTag is the cumulative weight up to and including this row, not the
  /// row's own weight.
  /// </summary>
  struct DropRecord
  {
    public RewardType type;
    public int param;
    public UInt32 weightTag;
  }

  private UInt32 _boxDropTotalWeight = 0;
  private List<DropRecord> _boxDropTable = new List<DropRecord>();

  private UInt32 _eggDropTableWeight = 0;
  private List<DropRecord> _eggDropTable = new List<DropRecord>();

  [SerializeField]
  private GameObject _buttonHint;
  [SerializeField]
  private GameObject _buttonRunesHint;

  void Awake()
  {
    instance = this;
    ConfigTable boxTable = ConfigCenter.instance.GetConfigTable("BoxDrop");
    foreach (ConfigRecord rec in boxTable.Records())
    {
      DropRecord record = new DropRecord();
      record.type = (RewardType)rec.GetInteger("type");
      record.param = rec.GetInteger("param");
      // Running sum: weights 10, 30 and 60 give tags 10, 40 and 100 with a total of 100, so each
      // row owns the range from the previous tag up to its own.
      _boxDropTotalWeight += (UInt32)rec.GetInteger("weight");
      record.weightTag = _boxDropTotalWeight;
      _boxDropTable.Add(record);
    }

    // The egg table is built the same way, with its own running total.
    ConfigTable eggTable = ConfigCenter.instance.GetConfigTable("EggDrop");
    foreach (ConfigRecord rec in eggTable.Records())
    {
      DropRecord record = new DropRecord();
      record.type = (RewardType)rec.GetInteger("type");
      record.param = rec.GetInteger("param");
      _eggDropTableWeight += (UInt32)rec.GetInteger("weight");
      record.weightTag = _eggDropTableWeight;
      _eggDropTable.Add(record);
    }
  }

  private int CompareDropRecord(DropRecord a, DropRecord b)
  {
    if (a.weightTag > b.weightTag)
    {
      return 1;
    }
    else if (a.weightTag < b.weightTag)
    {
      return -1;
    }
    else
    {
      return 0;
    }
  }

  public RewardType GetEggBonus(out int param)
  {
    return GetBonus(out param, _eggDropTable, _eggDropTableWeight);
  }

  public RewardType GetBoxBonus(out int param)
  {
    return GetBonus(out param, _boxDropTable, _boxDropTotalWeight);
  }

  /// <summary>
  /// Rolls a number from 0 to totalWeight-1 and returns the first row whose cumulative tag exceeds
  /// it, so rows are matched in table order. With tags 10, 40 and 100, a roll of 25 skips the first
  /// row (25 is not below 10) and picks the second.
  /// </summary>
  private RewardType GetBonus(out int param, List<DropRecord> list, UInt32 totalWeight)
  {
    // Random.value lies in [0, 1]; it is scaled to 0..1,000,000 and reduced modulo the total. An
    // empty table leaves the total at 0, and the modulo throws DivideByZeroException.
    UInt32 random = (UInt32)(UnityEngine.Random.value * 1000000) % totalWeight;
    foreach (DropRecord rec in list) {
      if (random < rec.weightTag)
      {
        param = rec.param;
        return rec.type;
      }
    }
    // Reached only if no row's tag exceeds the roll.
    throw new Exception("Get bonus error!");
  }

  /// <summary>
  /// The amount arrives as text and is parsed into a BigInteger, so it is not limited to int range.
  /// </summary>
  public void GainGoldReward(string param)
  {
    PlayerManager.instance.GainMoney(new BigInteger(param));
  }

  public void GainDiamondReward(int param)
  {
    PlayerManager.instance.GainDiamond(param);
  }

  public void GainSpecialReward(RewardType type, int param)
  {
    // Currency types return at once; they are granted through the two methods above.
    if (type == RewardType.MONEY || type == RewardType.DIAMOND ) {
      return; 
    }

    if (type == RewardType.WEAPON)
    {
      // A weapon already in the bag grants nothing and shows no dialog.
      if (!InfoCenter.instance._playerInfo._weaponBag.Contains(param))
      {
        // The guide check runs before the weapon is added to the bag.
        if (PlayerManager.instance.NeedGuide() && InfoCenter.instance._playerInfo._guideStep == 2)
        {
          PlayerManager.instance.StartGuide(2);
        }
        InfoCenter.instance._playerInfo._weaponBag.Add(param);
        InfoCenter.instance._playerInfo.Save();
        ConfigRecord rec = ConfigCenter.instance.GetConfigTable("Weapon").GetRecord(param);
        RecordManager.instance.OnWeaponGot((WeaponType)rec.GetInteger("type"), (WeaponClass)rec.GetInteger("class"));
        RecordManager.instance.PushAquireDialog(ResourceLoader.instance.GetWeaponIcon(rec.GetString("icon")), rec.GetString("name"), ResourceLoader.instance.GetWeaponFrame(rec.GetInteger("class")));
        // Save has already run, so adding the id to _weaponNew is stored only by a later save.
        InfoCenter.instance._playerInfo._weaponNew.Add(param);
        _buttonHint.SetActive(true);
      }
    }
    else if (type == RewardType.RUNE)
    {
      ConfigRecord rec = ConfigCenter.instance.GetConfigTable("Rune").GetRecord(param);
      // The level is read before RuneLevelUp, so a zero here marks the first acquisition and flags
      // the rune as new.
      if (InfoCenter.instance._runeIfo._level[param] == 0)
      {
        InfoCenter.instance._playerInfo._runeNew.Add(param);
        _buttonRunesHint.SetActive(true);
      }
      RuneManager.instance.RuneLevelUp(param);
      RecordManager.instance.OnGetRune();
      // The text uses the level after the upgrade: level 1 appends the unlocked text, and level 3
      // appends " LV2→LV3".
      RecordManager.instance.PushAquireDialog(RuneManager.instance.GetRuneSpirte(param), 
        rec.GetString("name") + (InfoCenter.instance._runeIfo._level[param] == 1 ? "已解锁" : " LV" + (InfoCenter.instance._runeIfo._level[param]-1) + "→LV" + InfoCenter.instance._runeIfo._level[param]),
        null);
      PlayerManager.instance.GetWeaponDamage();
    }
    else if (type == RewardType.TITLE)
    {
      // The title flag is set to 1 and saved before the dialog is pushed.
      InfoCenter.instance._achievementInfo._titles[param] = 1;
      InfoCenter.instance._achievementInfo.Save();
      ConfigRecord rec = ConfigCenter.instance.GetConfigTable("Title").GetRecord(param);
      RecordManager.instance.PushAquireDialog(RecordManager.instance.FindIconByRewardType(type), rec.GetString("name") + " 称号", null);
      PlayerManager.instance.GetWeaponDamage();
    }
  }
}
