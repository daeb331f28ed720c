/*
 * Persisted player profile, saved and loaded through InfoBase and InfoCenter; money is a
 * BigInteger at run time and is mirrored into the string _larry for storage.
 */
using UnityEngine;
using System;
using BigIntegerLibrary;
using System.Collections.Generic;

public class PlayerInfo : InfoBase
{
  /// <summary>
  /// Decimal text of _money; Save writes it and OnInfoLoaded parses it back.
  /// </summary>
  public string _larry = "0";
  public BigInteger _money = new BigInteger();
  public double _energy = 9000d;

  public List<int> _weaponBag = new List<int>();
  public List<int> _weaponNew = new List<int>();
  public List<int> _runeNew = new List<int>();
  public int[] _weaponSlots = new int[2];
  public DateTime _leftTime = DateTime.Now;
  public DateTime _nextShareTime = DateTime.Now;

  public string _name;
  public int _titleId;
  public int _currentTowerLevel = 1;
  public int _currentClearLevel;
  public int _currentPlayerLevel = 1;
  public string _headImageSoureString = "headDefault";
  public int _diamond;
  public int _currentSlot;
  public string _UUID = String.Empty;
  public int _shareTimes;

  public int _currentTaskProgressCount;
  public int _currentTaskId = -1;
  public int _taskRefreshCount = -1;
  public int _taskGetReward = -1;

  public int _guideStep;

  public PlayerInfo()
  {
    for (int i = 0; i < _weaponSlots.Length; i++)
    {
      _weaponSlots[i] = 0;
    }
    _weaponNew.Clear();
    _runeNew.Clear();
  }

  public override void Save()
  {
    // Copied before base.Save so the stored text matches the current money.
    _larry = _money.ToString();
    base.Save();
  }

  public override void OnInfoLoaded()
  {
    base.OnInfoLoaded();
    // Rebuilds money from the loaded text, replacing whatever the field held.
    _money = new BigInteger(_larry);
  }
}
