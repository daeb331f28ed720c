/*
 * Shows the buff bar: a tiredness icon plus one icon per active fever effect, and a tooltip
 * listing them that opens after the bar is held. UpdateBuff drives both parts, reading the
 * tiredness level, fever level and effect list from FeverManager. The tiredness icon is one reused
 * object, while effect icons are destroyed and rebuilt on each call. Pointer down starts a timer
 * that Update advances. Once the timer passes the threshold the tooltip opens and is refreshed by
 * any UpdateBuff call, and pointer up closes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Buff : MonoBehaviour
,IPointerDownHandler
,IPointerUpHandler
{
  public static Buff instance;
  /// <summary>
  /// Single reused tiredness icon; it is kept out of _weaponBuffItemList, so the per-call rebuild
  /// leaves it in place.
  /// </summary>
  private GameObject _strenthBuff;
  private List<GameObject> _weaponBuffItemList = new List<GameObject>();
  /// <summary>
  /// Tooltip lines, rebuilt with the effect icons: the energy line first, then one line per effect.
  /// </summary>
  private List<string> _tipItemList = new List<string>();

  [SerializeField]
  GameObject _itemPrefab;
  [SerializeField]
  GameObject _buffList;
  [SerializeField]
  GameObject _tipList;
  /// <summary>
  /// -1 matches no level, so the first UpdateStrengthBuff always applies one.
  /// </summary>
  private int _levelCache = -1;
  private bool _tipDisplayTimerStarted = false;
  private float _tipDisplayTimer = 0;
  private bool _tipDisplayed = false;
  [SerializeField]
  private float _tipDisplayThreshold = 0.5f;

  void Awake()
  {
    instance = this;
  }

  public void UpdateBuff()
  {
      UpdateStrengthBuff();
      UpdateWeaponBuffs(FeverManager.instance.GetBuffs());

    // Keeps an open tooltip in step with the lines just rebuilt.
    if (_tipDisplayed)
    {
      UpdateToolTip();
    }
  }

  void Start()
  {
    UpdateBuff();
  }

  /// <summary>
  /// Indexed by tiredness level; entry 0 has no icon.
  /// </summary>
  public static string[] strengthBuffIconStrings = new string[]{string.Empty, "debuff_lv01", "debuff_lv02", "debuff_lv03"};
  public void UpdateStrengthBuff()
  {
    int level = FeverManager.instance.GetTirednessLevel();
    // Icon work runs only when the level differs from the cached one.
    if (_levelCache != level)
    {
      _levelCache = level;
      if (level == (int)StrengthLevel.Normal)
      {
        HideStrengthBuff();
      }
      else {
        ShowStrengthBuff(level);
      }
    }
  }

  /// <summary>
  /// Any level other than the three named gives an empty string, so the tooltip's first line can be
  /// blank.
  /// </summary>
  public string GetEnergyString(int level)
  {
    String result = String.Empty;
    if (level == (int)StrengthLevel.Level3)
    {
      result = "能量所剩不多啦";
    }
    else if (level == (int)StrengthLevel.Level2)
    {
      result = "能量还有一丢丢";
    }
    else if (level == (int)StrengthLevel.Level1)
    {
      result = "能量已经开始减少";
    }
    return result;
  }

  public void UpdateWeaponBuffs(List<int[]> buffs)
  {
    // The previous effect icons are destroyed on every call, so repeated calls leave no
    // duplicates.
    foreach (var item in _weaponBuffItemList)
    {
      Destroy(item);
    }
    _weaponBuffItemList.Clear();
    _tipItemList.Clear();
    _tipItemList.Add(GetEnergyString(FeverManager.instance.GetTirednessLevel()));
    String buffString = String.Empty;
    // Below fever level 1 no effect icons are built, and the tooltip holds only the energy line.
    if (FeverManager.instance.GetFeverLevel()<1)
    {
      return;
    }
    // Each entry is a pair: index 0 is the EffectField and index 1 the percentage. For
    // {HeroAttackIncrease, 20}, the icon label is "20%" and the tip line is the attack-boost text
    // followed by "20%".
    for (int i = 0; i < buffs.Count; i++)
    {
      EffectField field = (EffectField)(buffs[i][0]);
      GameObject obj = Instantiate(_itemPrefab.gameObject);
      BuffItem item = obj.GetComponent<BuffItem>();
      if (field == EffectField.HeroAttackIncrease)
      {
        item.SetImage("buff_heropowerup_icon");
        buffString = "战鼓:随从攻击力提升";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.HeroSpeedIncrease)
      {
        item.SetImage("buff_herospeedup_icon");
        buffString = "冲锋:随从移动速度提升";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.HeroPeriodIncrease)
      {
        item.SetImage("buff_heronumberup_icon");
        buffString = "号角:随从生成速度提升";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.HeroHpIncrease)
      {
        item.SetImage("buff_herodefendup_icon");
        buffString = "坚韧:随从血量增加";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.PlayerAttackIncrease)
      {
        item.SetImage("buff_powerup_icon");
        buffString = "英勇:主角攻击提升";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.MonsterPeriodIncrease)
      {
        item.SetImage("buff_devilborn_icon");
        buffString = "挑衅:敌人生成速度增加";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.MonsterAttackIncrease)
      {
        item.SetImage("buff_devilpowerdown_icon");
        buffString = "虚弱:敌人攻击力降低";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.CollectGoldIncrease)
      {
        item.SetImage("buff_goldup_icon");
        buffString = "点金:金币收集增加";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.EnergyCostIncrease)
      {
        item.SetImage("buff_helthup_icon");
        buffString = "耐久:体力消耗减少";
        buffString += buffs[i][1].ToString() + "%";
      }
      else if (field == EffectField.FeverIncrease)
      {
        item.SetImage("buff_angryup_icon");
        buffString = "狂暴:获得能量的速度增加";
        buffString += buffs[i][1].ToString() + "%"; 
      }
      // A field that matches no branch still gets an icon showing only its label, and it adds an
      // empty tip line.
      item.SetLable(buffs[i][1].ToString() + "%");
      _weaponBuffItemList.Add(obj);
      _tipItemList.Add(buffString);
      buffString = String.Empty;
      obj.SetActive(true);
      // Passing false to SetParent keeps the prefab's local layout instead of its world position.
      obj.transform.SetParent(_buffList.transform, false);
    }
  }

  void HideStrengthBuff()
  {
    if (_strenthBuff != null)
    {
      _strenthBuff.SetActive(false);
    }
  }

  void ShowStrengthBuff(int level)
  {
    // The icon is created the first time a level other than normal arrives; after that it is only
    // shown again and given a new image.
    if (_strenthBuff == null)
    {
      _strenthBuff = GameObject.Instantiate(_itemPrefab.gameObject);
      BuffItem strenthBuff = _strenthBuff.GetComponent<BuffItem>();
      strenthBuff.SetImage(strengthBuffIconStrings[level]);
      strenthBuff.SetLable(String.Empty);
      strenthBuff.transform.SetParent(_buffList.transform, false);
      _strenthBuff.SetActive(true);
    }
    else {
      _strenthBuff.SetActive(true);
      BuffItem strenthBuff = _strenthBuff.GetComponent<BuffItem>();
      strenthBuff.SetImage(strengthBuffIconStrings[level]);
    }
  }

  public void OnPointerDown(PointerEventData eventData)
  {
      // Each press restarts the timer and clears the shown flag.
      _tipDisplayTimerStarted = true;
      _tipDisplayed = false;
      _tipDisplayTimer = 0;
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    // A release before the threshold shows nothing and only stops the timer.
    if (_tipDisplayed)
    {
      HideToolTip();
    }
      _tipDisplayTimerStarted = false;
  }

  void Update()
  {
    if (_tipDisplayTimerStarted)
    {
      _tipDisplayTimer += Time.deltaTime;
      // ShowToolTip clears the started flag, so this fires once per press.
      if (_tipDisplayTimer >= _tipDisplayThreshold)
      {
        ShowToolTip();
        _tipDisplayed = true;
      }
    }
  }

  void HideToolTip()
  {
    _tipDisplayed = false;
    if (_tipList != null)
    {
      _tipList.SetActive(false);
    }
  }

  void ShowToolTip()
  {
      // _tipDisplayed is set before UpdateBuff, so that call also refreshes the open tooltip.
      _tipDisplayTimerStarted = false;
      _tipDisplayed = true;
    UpdateBuff();
      if (_tipList != null)
      {
        _tipList.SetActive(true);
        BuffTip tip = _tipList.GetComponent<BuffTip>();
        tip.SetContent(_tipItemList);
      }
  }

  void UpdateToolTip()
  {
    // Turns the tooltip back on if it was hidden, then replaces its lines.
    BuffTip tip = _tipList.GetComponent<BuffTip>();
    if (!_tipList.activeSelf)
    {
      _tipList.SetActive(true);
    }
    tip.SetContent(_tipItemList);
  }
}
