/*
 * Keeps a list of hero entries under this object and has each entry check whether the player can
 * afford it. Enabling rebuilds the list and subscribes to money changes. Disabling unsubscribes
 * using the same delegate instance created in Awake, which is why it is kept in a field.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroList : MonoBehaviour {

    [SerializeField] private HeroListItem _heroItemPrefab;

    private PlayerManager.CurrencyChangeCallback _moneyChangeCallback;

    private Dictionary<int, HeroListItem> _heroItemDic = new Dictionary<int, HeroListItem>();

    private void Awake()
    {
        _moneyChangeCallback = delegate()
        {
            CheckAllAffordable();
        };
    }

    private void OnEnable()
    {
        UpdateList();
        PlayerManager.instance.OnMoneyChanged += _moneyChangeCallback;
    }

    private void OnDisable()
    {
        PlayerManager.instance.OnMoneyChanged -= _moneyChangeCallback;
    }

    /// <summary>
    /// 更新UI上英雄列表的显示
    /// </summary>
    public void UpdateList()
    {
        int heroCount = (int)ConfigCenter.instance.GetCommonConfig("hero_count");

        // Entries are created once per id and reused on later calls. Creation stops after the
        // first hero that is not owned, so that hero gets an entry but later ids do not.
        for (int i = 0; i < heroCount; ++i)
        {
            if (!_heroItemDic.ContainsKey(i))
            {
                GameObject heroItem = Instantiate(_heroItemPrefab.gameObject);
                HeroListItem item = heroItem.GetComponent<HeroListItem>();
                item._id = i;

                heroItem.transform.SetParent(this.transform, false);              
                _heroItemDic[i] = item;
            }

            SingleHeroInfo heroInfo = InfoCenter.instance.GetSingleHeroInfo(i);

            // 英雄未解锁，之后的的也肯定未解锁
            if (!heroInfo._owned)
            {
                break;
            }
        }

        CheckAllAffordable();
    }

    /// <summary>
    /// 检查所有的英雄是否全部可以购买，如果可以购买则高亮显示购买按钮
    /// </summary>
    private void CheckAllAffordable()
    {
        foreach (var item in _heroItemDic)
        {
            // Runs for every entry created so far, including the first hero that is not yet owned.
            item.Value.CheckAffordable();
        }
    }
}
