/*
 * Portrait picker whose list holds a default portrait entry first, then one HeadItem per owned
 * hero head. Clicking any entry updates the preview, saves the key to player info, sends it to the
 * server and hides the panel. _heroHeadList records the keys already listed, so later loads only
 * append new ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeadSetting : MonoBehaviour
{
    [SerializeField]
    private GameObject _contentRoot;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private Image _selectHead;

    private List<string> _heroHeadList;

    private void Awake()
    {
        // The default entry is created only here in Awake and is never added to _heroHeadList.
        var go = GameObject.Instantiate(_itemPrefab.gameObject);
        var item = go.GetComponent<HeadItem>();
        item.SetContent("headDefault");
        item.ClickEvent += (HeadItem clickedItem) =>
        {
            _selectHead.sprite = ResourceLoader.instance.GetHeroHeadIcon(clickedItem._currentSpriteString);
            InfoCenter.instance._playerInfo._headImageSoureString = clickedItem._currentSpriteString;
            InfoCenter.instance._playerInfo.Save();
            NetManager.instance.UpdatePotrait(null);
            gameObject.SetActive(false);
        };
        go.transform.SetParent(_contentRoot.transform, false);

        _heroHeadList = new List<string>();
        LoadHeads();
    }

    private void OnEnable()
    {
        // Reloads only when the owned count differs from the listed count; for example, 4 listed
        // and 5 owned loads the one new head.
        if(_heroHeadList.Count != HeroManager.instance.GetOwnedHeroHeads().Count)
        {
            LoadHeads();
        }
    }

    private void OnDisable()
    {    
    }

    void LoadHeads()
    {
        for(int i=0;i< HeroManager.instance.GetOwnedHeroHeads().Count; i++)
        {
            // Keys already listed are skipped, so repeated loads do not duplicate entries.
            if(_heroHeadList.Contains(HeroManager.instance.GetOwnedHeroHeads()[i]) == true)
            {
                continue;
            }
            _heroHeadList.Add(HeroManager.instance.GetOwnedHeroHeads()[i]);
            var go = GameObject.Instantiate(_itemPrefab.gameObject);
            var item = go.GetComponent<HeadItem>();
            item.SetContent(_heroHeadList[i]);
            item.ClickEvent += (HeadItem clickedItem)=> 
            {
                _selectHead.sprite = ResourceLoader.instance.GetHeroHeadIcon(clickedItem._currentSpriteString);
                InfoCenter.instance._playerInfo._headImageSoureString = clickedItem._currentSpriteString;
                InfoCenter.instance._playerInfo.Save();
                NetManager.instance.UpdatePotrait(null);
                gameObject.SetActive(false);
            };

            go.transform.SetParent(_contentRoot.transform, false);
        }
    }
}
