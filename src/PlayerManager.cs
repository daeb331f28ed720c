using UnityEngine;
using System;
using BigIntegerLibrary;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance { get; private set; }

    public delegate void CurrencyChangeCallback();
    public event CurrencyChangeCallback OnMoneyChanged;
    public event CurrencyChangeCallback OnDiamondChanged;

    [SerializeField]
    private WeaponBag _weaponBag;
    [SerializeField]
    private PlayerTag _playerTag;
    [SerializeField]
    private WeaponSwitcher _weaponSwitcher;
    [SerializeField]
    private Guide _guide;
    [SerializeField]
    private OfflineReport _offlineReport;

    private const int GUIDE_STEP_COUNT = 3;

    private PlayerInfo _infoShortcut;
    private ConfigTable _weaponTable;

    void Awake()
    {
        instance = this;
        _infoShortcut = InfoCenter.instance._playerInfo;
        _weaponTable = ConfigCenter.instance.GetConfigTable("Weapon");
    }

    /// <summary>
    /// Runs after every Awake, so RecordManager.CheckTask has already compared the day with the
    /// saved leave time before it is replaced here.
    /// </summary>
    void Start()
    {
        TimeSpan span = DateTime.Now - _infoShortcut._leftTime;
        _infoShortcut._leftTime = DateTime.Now;
        CheckOfflineReport(span);

        if (_infoShortcut._guideStep == 0)
        {
            StartGuide(1);
        }
        else if (NeedGuide() && (_infoShortcut._guideStep != 2 || _infoShortcut._weaponBag.Count > 0))
        {
            // An unfinished step shows again; step 2 only once a weapon has been won.
            StartGuide(_infoShortcut._guideStep);
        }
        else
        {
            _guide.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Kept current every frame; RecordManager's periodic save writes it, so the next start
    /// measures the time away from the last moment the game ran.
    /// </summary>
    void Update()
    {
        _infoShortcut._leftTime = DateTime.Now;
    }

    //currency
    public void GainMoney(BigInteger money)
    {
        float fever = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.CollectGoldIncrease);
        float rune = RuneManager.instance.GetRuneAttribute(EffectField.CollectGoldIncrease);
        money = BigInteger.MultipleReal(money, 1 + fever);
        _infoShortcut._money += BigInteger.MultipleReal(money, 1 + rune);
        NotifyMoneyChanged();
    }

    public bool CostMoney(BigInteger money, bool needSave, bool needNotify)
    {
        if (_infoShortcut._money < money)
        {
            return false;
        }
        _infoShortcut._money -= money;
        if (needSave)
        {
            _infoShortcut.Save();
        }
        if (needNotify)
        {
            NotifyMoneyChanged();
        }
        return true;
    }

    public void GainDiamond(int diamond)
    {
        _infoShortcut._diamond += diamond;
        _infoShortcut.Save();
        NotifyDiamondChanged();
    }

    public bool CostDiamond(int diamond, bool needSave, bool needNotify)
    {
        if (_infoShortcut._diamond < diamond)
        {
            return false;
        }
        _infoShortcut._diamond -= diamond;
        RecordManager.instance.OnDiamondExpense(diamond);
        if (needSave)
        {
            _infoShortcut.Save();
        }
        if (needNotify)
        {
            NotifyDiamondChanged();
        }
        return true;
    }

    private void NotifyMoneyChanged()
    {
        if (OnMoneyChanged != null)
        {
            OnMoneyChanged();
        }
    }

    private void NotifyDiamondChanged()
    {
        if (OnDiamondChanged != null)
        {
            OnDiamondChanged();
        }
    }

    //player level
    public BigInteger GetUpgradeCost()
    {
        return GetGrowthValue(ConfigCenter.instance.GetCommonConfig("player_upgrade_base"),
            ConfigCenter.instance.GetCommonConfig("player_upgrade_growth"), _infoShortcut._currentPlayerLevel);
    }

    /// <summary>
    /// Buys levels one at a time at the current level's price and stops at the first one the
    /// player cannot afford; returns whether any level was bought.
    /// </summary>
    public bool UpgradePlayer(int levelCount)
    {
        int count = 0;
        while (levelCount > 0 && CostMoney(GetUpgradeCost(), false, false))
        {
            _infoShortcut._currentPlayerLevel++;
            levelCount--;
            count++;
        }
        if (count == 0)
        {
            return false;
        }
        _infoShortcut.Save();
        NotifyMoneyChanged();
        return true;
    }

    /// <summary>
    /// The level's base attack times the current weapon's damage (the bare hand, weapon 0, has 1).
    /// </summary>
    public BigInteger GetOriginWeaponDamage()
    {
        BigInteger levelDamage = GetGrowthValue(ConfigCenter.instance.GetCommonConfig("player_attack_base"),
            ConfigCenter.instance.GetCommonConfig("player_attack_growth"), _infoShortcut._currentPlayerLevel);
        float weaponDamage = (float)_weaponTable.GetRecord(GetCurrentWeaponId()).GetDouble("damage");
        return BigInteger.MultipleReal(levelDamage, weaponDamage);
    }

    public BigInteger GetWeaponDamage()
    {
        BigInteger damage = BigInteger.MultipleReal(GetOriginWeaponDamage(), 1 + RuneManager.instance.GetWeaponsEffectRatio());
        float fever = FeverManager.instance.GetWeaponFeverEffectValue(EffectField.PlayerAttackIncrease);
        float rune = RuneManager.instance.GetRuneAttribute(EffectField.PlayerAttackIncrease);
        damage = BigInteger.MultipleReal(damage, 1 + fever);
        return BigInteger.MultipleReal(damage, 1 + rune);
    }

    /// <summary>
    /// baseValue * growth^(level-1), built like the hero formulas as a number followed by zeros so
    /// it stays exact in size past what a double prints; example base 10, growth 10, level 31
    /// gives 1 followed by 31 zeros.
    /// </summary>
    private BigInteger GetGrowthValue(double baseValue, double growth, int level)
    {
        double exponent = Math.Log10(baseValue) + (level - 1) * Math.Log10(growth);
        int zeros = Math.Max(0, (int)exponent - 6);
        long fund = (long)Math.Round(Math.Pow(10, exponent - zeros));
        return new BigInteger(fund.ToString() + new string('0', zeros));
    }

    //weapon slots
    public int GetCurrentWeaponId()
    {
        return _infoShortcut._weaponSlots[_infoShortcut._currentSlot];
    }

    public int GetAlternateWeaponId()
    {
        return _infoShortcut._weaponSlots[1 - _infoShortcut._currentSlot];
    }

    /// <summary>
    /// Fills the current slot if empty, else the alternate slot if empty, else replaces the
    /// current weapon.
    /// </summary>
    public void EquipWeapon(int id)
    {
        int slot = _infoShortcut._currentSlot;
        if (_infoShortcut._weaponSlots[slot] != 0 && _infoShortcut._weaponSlots[1 - slot] == 0)
        {
            slot = 1 - slot;
        }
        int oldId = _infoShortcut._weaponSlots[slot];
        _infoShortcut._weaponSlots[slot] = id;
        OnSlotsChanged(oldId, id, slot);

        if (NeedGuide() && _infoShortcut._guideStep == 2)
        {
            CompleteGuide(2);
        }
    }

    public void UnequipWeapon(int slot)
    {
        int oldId = _infoShortcut._weaponSlots[slot];
        if (oldId == 0)
        {
            return;
        }
        _infoShortcut._weaponSlots[slot] = 0;
        OnSlotsChanged(oldId, 0, slot);
    }

    /// <summary>
    /// Swaps the weapons of the two slots, so the weapon in hand stays in the current slot, which
    /// WeaponBag unequips as slot 0.
    /// </summary>
    public void SwitchCurrentSlot()
    {
        int[] slots = _infoShortcut._weaponSlots;
        int current = _infoShortcut._currentSlot;
        int id = slots[current];
        slots[current] = slots[1 - current];
        slots[1 - current] = id;
        _infoShortcut.Save();

        // A hidden tag refreshes its slots in OnEnable; while hidden it can't see its old items.
        if (_playerTag.isActiveAndEnabled)
        {
            _playerTag.UpdateWeaponSlots();
        }
        UpdatePlayerTagContent();
        _weaponSwitcher.UpdateSlots();
    }

    private void OnSlotsChanged(int oldId, int newId, int slot)
    {
        _infoShortcut.Save();
        if (oldId != 0)
        {
            _weaponBag.UpdateItem(oldId);
        }
        if (newId != 0)
        {
            _weaponBag.UpdateItem(newId);
        }
        if (_playerTag.isActiveAndEnabled)
        {
            _playerTag.UpdateWeaponSlot(slot);
        }
        UpdatePlayerTagContent();
        _weaponSwitcher.UpdateSlots();
        FeverManager.instance.OnWeaponsChanged();
    }

    /// <summary>
    /// The strength shown depends on the weapon in hand; a hidden tag refreshes itself in OnEnable.
    /// </summary>
    private void UpdatePlayerTagContent()
    {
        if (_playerTag.isActiveAndEnabled)
        {
            _playerTag.UpdateContent();
        }
    }

    //guide
    public bool NeedGuide()
    {
        return _infoShortcut._guideStep <= GUIDE_STEP_COUNT;
    }

    public void StartGuide(int step)
    {
        _infoShortcut._guideStep = step;
        _infoShortcut.Save();
        _guide.gameObject.SetActive(true);
        _guide.SetStep(step);
    }

    /// <summary>
    /// Step 2 waits for a weapon to be won unless one is already in the bag; step 3 follows step 2
    /// at once.
    /// </summary>
    public void CompleteGuide(int step)
    {
        _infoShortcut._guideStep = step + 1;
        _infoShortcut.Save();
        _guide.gameObject.SetActive(false);

        if (step == 1 && _infoShortcut._weaponBag.Count > 0)
        {
            StartGuide(2);
        }
        else if (step == 2)
        {
            StartGuide(3);
        }
    }

    //offline
    /// <summary>
    /// Plain estimate: every spawn an owned hero would have made while away (time / its
    /// generate_period) brings offline_gold_ratio of the top floor's loot.
    /// </summary>
    private void CheckOfflineReport(TimeSpan span)
    {
        if (span.TotalSeconds < ConfigCenter.instance.GetCommonConfig("offline_report_min_seconds"))
        {
            return;
        }

        ConfigTable table = ConfigCenter.instance.GetConfigTable("Hero");
        double spawns = 0;
        for (int i = 0; i < (int)ConfigCenter.instance.GetCommonConfig("hero_count"); i++)
        {
            if (InfoCenter.instance.GetSingleHeroInfo(i)._owned)
            {
                spawns += span.TotalSeconds / table.GetRecord(i).GetDouble("generate_period");
            }
        }
        if (spawns <= 0)
        {
            return;
        }

        float ratio = (float)(spawns * ConfigCenter.instance.GetCommonConfig("offline_gold_ratio"));
        BigInteger money = BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), ratio);
        _offlineReport.gameObject.SetActive(true);
        _offlineReport.SetContent(span, NumberPrinter.GetNumberDisplay(money));
        // Paid as shown, without the buffs GainMoney adds.
        _infoShortcut._money += money;
        _infoShortcut.Save();
        NotifyMoneyChanged();
    }
}
