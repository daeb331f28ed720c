/*
 * Lists weapon items in a group, either every weapon in the player's bag or every configured
 * weapon of one type. One item is created per weapon id and kept in _itemCache. A later load
 * reactivates the cached item, refreshes its status and reorders it, while a filter change first
 * deactivates every item in the group. Clicking an acquired item equips it; clicking an equipped
 * one unequips slot 0 or 1. Disabling the bag clears the set of new weapons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WeaponBag : MonoBehaviour
{
    [SerializeField]
    private GameObject _itemGroup;

    [SerializeField]
    private WeaponItem _itemPrefab;

    [SerializeField]
    private GameObject _buttonHint;

    private WeaponConfigTable _configShortcut;

    private Dictionary<int, WeaponItem> _itemCache = new Dictionary<int, WeaponItem>();

    private WeaponType _currentFilter = WeaponType.All;

    void Awake()
    {
        _configShortcut = ConfigCenter.instance.GetConfigTable("Weapon") as WeaponConfigTable;
        // On the first enable both Awake and OnEnable load; the second pass finds the items cached
        // and only reactivates and refreshes them.
        LoadType(_currentFilter);
    }

    void OnEnable()
    {
        LoadType(_currentFilter);
    }

    void OnDisable()
    {
        // Because the set is cleared here, "new" marks show only until the bag is closed once, and
        // the hint button is hidden with them.
        if (InfoCenter.instance._playerInfo._weaponNew.Count > 0)
        {
            InfoCenter.instance._playerInfo._weaponNew.Clear();
            _buttonHint.SetActive(false);
        }
    }

    public void Filt(WeaponType type)
    {
        // Everything is deactivated first, so items outside the new filter stay hidden while
        // LoadType re-shows the matching ones.
        ClearItems();
        _currentFilter = type;
        LoadType(type);
    }

    public void UpdateItem(int weaponId)
    {
        WeaponItem weaponItem;
        if (!_itemCache.TryGetValue(weaponId, out weaponItem))
        {
            return;
        }

        // Filtered-out items are inactive and are skipped here; LoadItem refreshes them when it
        // reactivates them.
        if (!weaponItem.isActiveAndEnabled)
        {
            return;
        }

        weaponItem.UpdateStatus(false);
    }

    private void ClearItems()
    {
        var weaponItems = _itemGroup.gameObject.GetComponentsInChildren<WeaponItem>();

        foreach (var item in weaponItems)
        {
            item.gameObject.SetActive(false);
        }
    }

    private void LoadAll()
    {
        int index = 0;
        foreach (var weaponId in InfoCenter.instance._playerInfo._weaponBag)
        {
            // The running index follows the bag's order and sets each item's position in the
            // group.
            LoadItem(weaponId, index++, InfoCenter.instance._playerInfo._weaponNew.Contains(weaponId));
        }
    }

    private void LoadType(WeaponType type)
    {
        if (type == WeaponType.All)
        {
            LoadAll();
            return;
        }

        int index = 0;
        // The type filter reads the config table, so it can list weapons not in the bag; the key
        // becomes the item id, while the new flag is checked against the record's "id" field.
        var weapons = _configShortcut.GetAllWeaponsOfType(type);
        foreach (KeyValuePair<int, ConfigRecord> kvp in weapons)
        {
            LoadItem(kvp.Key, index++, InfoCenter.instance._playerInfo._weaponNew.Contains(kvp.Value.GetInteger("id")));
        }
    }

    private void LoadItem(int id, int siblingIndex, bool isNew = false)
    {
        WeaponItem item;
        if (!_itemCache.TryGetValue(id, out item))
        {
            // SetParent with worldPositionStays false keeps the prefab's local layout under the
            // group.
            GameObject itemGameObject = Instantiate(_itemPrefab.gameObject);
            itemGameObject.transform.SetParent(_itemGroup.transform, false);
            item = itemGameObject.GetComponent<WeaponItem>();
            _itemCache[id] = item;
            item.SetId(id, isNew);
            item.ClickEvent += delegate(WeaponItem weaponItem)
            {
                // isNew is a captured parameter; after equipping, it is re-read from the
                // new-weapon set so the refreshed status matches the current set.
                if (weaponItem._status == WeaponItem.Status.Acquired)
                {
                    PlayerManager.instance.EquipWeapon(weaponItem._id);

                    // reget isNew
                    if (InfoCenter.instance._playerInfo._weaponNew.Count > 0)
                    {
                        isNew = InfoCenter.instance._playerInfo._weaponNew.Contains(weaponItem._id);
                    }
                    else
                    {
                        isNew = false;
                    }

                    weaponItem.UpdateStatus(isNew);
                }
                else if (weaponItem._status == WeaponItem.Status.Equiped)
                {
                    int slotId = 1;
                    // An equipped weapon that matches the current weapon id is unequipped from
                    // slot 0; any other equipped weapon is taken as slot 1.
                    if (item._id == PlayerManager.instance.GetCurrentWeaponId())
                    {
                        slotId = 0;
                    }

                    PlayerManager.instance.UnequipWeapon(slotId);
                }
            };
        }
        else
        {
            item.gameObject.SetActive(true);
            item.UpdateStatus(isNew);
        }
        // Sibling index sets the display order, so the third loaded weapon moves to position 2
        // whether it was just created or reused.
        item.transform.SetSiblingIndex(siblingIndex);
    }
}
