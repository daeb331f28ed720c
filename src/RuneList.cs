/*
 * Rune grid. Awake creates one unparented RuneItem per configured rune id. Every refresh detaches
 * them, reloads their data with the new flag from player info, sorts them, and reparents them so
 * their sibling order follows the sort. Leaving the panel clears the new-rune set and hides the
 * button hint.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RuneList : MonoBehaviour
{
    [SerializeField]
    private GameObject _runeItem;
    [SerializeField]
    private GameObject _buttonHint;

    private List<RuneItem> _runsList = new List<RuneItem>();

    private void Awake()
    {
        InitList();
    }

    private void OnEnable()
    {
        UpdateList();
    }

    private void OnDisable()
    {
        if(InfoCenter.instance._playerInfo._runeNew.Count > 0)
        {
            InfoCenter.instance._playerInfo._runeNew.Clear();
            _buttonHint.SetActive(false);
        }
    }

    private void Start()
    {
        UpdateList();
    }

    public void InitList()
    {
        var runeCount =(int) ConfigCenter.instance.GetCommonConfig("rune_count");

        for(int i=0; i< runeCount; i++)
        {
            GameObject go = GameObject.Instantiate(_runeItem.gameObject);
            RuneItem item = go.GetComponent<RuneItem>();
            item._id = i;
            _runsList.Add(item);
        }
    }

    public void UpdateList()
    {
        transform.DetachChildren();
        for(int i=0;i< _runsList.Count; i++)
        {
            // Loading must come before Sort, since CompareTo reads the _currentLevel that LoadInfo
            // sets.
            _runsList[i].LoadInfo(InfoCenter.instance._playerInfo._runeNew.Contains(_runsList[i]._id));
        }
        _runsList.Sort();
        foreach(var item in _runsList)
        {
            item.transform.localScale = Vector3.one;
            item.transform.SetParent(transform, false);
        }
    }
}
