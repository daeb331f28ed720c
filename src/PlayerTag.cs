/*
 * Fills a player summary panel: weapon slot icons, level, strength, energy, upgrade cost, and an
 * upgrade button whose interactable state follows the player's money. OnEnable refreshes
 * everything and subscribes a cached callback to PlayerManager's money event. OnDisable removes
 * that same delegate. UpdateContent caches the upgrade cost, so a money change only needs
 * CheckAffordable to compare against it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTag : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _weaponSlots;

    [SerializeField]
    private WeaponItem _itemPrefab;

    [SerializeField]
    private Text _level;

    [SerializeField]
    private Text _strength;

    [SerializeField]
    private Text _energy;

    [SerializeField]
    private Text _upgradeCost;

    private Button _upgradeButton;

    PlayerManager.CurrencyChangeCallback _moneyChangeCallback;

    private BigIntegerLibrary.BigInteger _upgradeCostCache;

    void Awake()
    {
        // GetComponentInParent also searches the text's own object before its ancestors.
        _upgradeButton = _upgradeCost.GetComponentInParent<Button>();

        // Kept in a field so OnDisable can remove the same delegate reference; a new lambda there
        // would not match the subscribed one.
        _moneyChangeCallback = () => { CheckAffordable(); };
    }

    void OnEnable()
    {
        UpdateWeaponSlots();
        UpdateContent();
        PlayerManager.instance.OnMoneyChanged += _moneyChangeCallback;
    }

    void OnDisable()
    {
        PlayerManager.instance.OnMoneyChanged -= _moneyChangeCallback;
    }

    public void UpdateWeaponSlots()
    {
        for (var i = _weaponSlots.Length - 1; i >= 0; i--)
        {
            UpdateWeaponSlot(i);
        }
    }

    public void UpdateWeaponSlot(int index)
    {
        // A slot value of 0 means empty. The panel's slot array and the player info's slot array
        // share indexes.
        int weaponId = InfoCenter.instance._playerInfo._weaponSlots[index];
        WeaponItem weaponItem = _weaponSlots[index].GetComponentInChildren<WeaponItem>();
        if (weaponId == 0)
        {
            if (weaponItem != null)
            {
                Destroy(weaponItem.gameObject);
            }
        }
        else
        {
            if (weaponItem != null)
            {
                // The slot already shows this weapon, so nothing is rebuilt.
                if (weaponItem._id != weaponId)
                {
                    Destroy(weaponItem.gameObject);
                }
                else
                {
                    return;
                }
            }

            GameObject item = Instantiate(_itemPrefab.gameObject);

            WeaponItem weaponScript = item.GetComponent<WeaponItem>();
            weaponScript.SetId(weaponId, false);
            // The closure captures this slot's index, so clicking the icon unequips that slot.
            weaponScript.ClickEvent += delegate(WeaponItem myWeaponItem)
            {
                PlayerManager.instance.UnequipWeapon(index);
            };
            item.transform.SetParent(_weaponSlots[index].transform, false);
            // Gives the icon the same size as its slot's rect.
            item.GetComponent<RectTransform>().sizeDelta =
                _weaponSlots[index].gameObject.GetComponent<RectTransform>().sizeDelta;

            item.transform.localPosition = Vector3.zero;
            weaponScript.HideSelectedMark();
        }
    }

    public void UpdateContent()
    {
        _level.text = InfoCenter.instance._playerInfo._currentPlayerLevel.ToString();

        _strength.text = NumberPrinter.GetNumberDisplay(PlayerManager.instance.GetOriginWeaponDamage());

        _energy.text = FeverManager.instance.GetMaxEnergy().ToString("#0");

        _upgradeCostCache = PlayerManager.instance.GetUpgradeCost();
        _upgradeCost.text = NumberPrinter.GetNumberDisplay(_upgradeCostCache);

        CheckAffordable();
    }

    private void CheckAffordable()
    {
        // The button is disabled only when the cost is strictly greater than the money; equal
        // money allows the upgrade.
        if (_upgradeCostCache > InfoCenter.instance._playerInfo._money)
        {
            _upgradeButton.interactable = false;
        }
        else
        {
            _upgradeButton.interactable = true;
        }
    }

    public void UpgradePlayerLevelOne()
    {
        // Content refreshes, including the cost cache, only when the upgrade reports success.
        if (PlayerManager.instance.UpgradePlayer(1))
        {
            UpdateContent();
        }
    }
}
