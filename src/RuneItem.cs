/*
 * One rune card. LoadInfo pulls the icon, name, description, level text and background for _id
 * from RuneManager, reads the player's level for that rune and toggles the new marker. CompareTo
 * gives the order RuneList sorts by. Between a zero and a non-zero level the higher level sorts
 * first, so a positive level precedes zero; otherwise the lower id sorts first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RuneItem : MonoBehaviour , IComparable
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private GameObject _new;
    [SerializeField]
    private Image _back;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Text _level;

    public int _currentLevel;

    private int __id;
    public int _id
    {
        get
        {
            return __id;
        }
        set
        {
            __id = value;
        }
    }

    public void LoadInfo(bool isNew = false)
    {
        _icon.sprite = RuneManager.instance.GetRuneSpirte(__id);
        _name.text = RuneManager.instance.GetName(__id);
        _description.text = RuneManager.instance.GetDescription(__id);
        _level.text = RuneManager.instance.GetLevelString(__id);
        _back.sprite = RuneManager.instance.GetBackGround(__id);
        // _currentLevel caches the level so CompareTo needs no lookup; level zero forms its own
        // group when sorting.
        _currentLevel = InfoCenter.instance._runeIfo._level[__id];
        if(isNew)
        {
            _new.SetActive(true);
        }
        else
        {
            _new.SetActive(false);
        }
    }

    public int CompareTo(object obj)
    {
        int result = 0;
        try
        {
            RuneItem item = (RuneItem)obj;
            // Within the same group only the id decides, so two levelled runes are not ordered by
            // level. In the mixed case, level 2 against level 0 returns -1 and sorts first.
            if((_currentLevel == 0 && item._currentLevel == 0 ) || (_currentLevel != 0 && item._currentLevel != 0))
            {
                if(__id > item.__id)
                {
                    result = 1;
                }
                else if (__id < item.__id)
                {
                    result = -1;
                } 
                else if(__id == item.__id)
                {
                    result = 0;
                }
            }
            else
            {
                if(_currentLevel > item._currentLevel)
                {
                    result = -1;
                }
                else if(_currentLevel < item._currentLevel)
                {
                    result = 1;
                }
                else if(_currentLevel == item._currentLevel)
                {
                    result = 0;
                }
            }
        }
        catch(Exception e)
        {
            throw new Exception("比较异常", e.InnerException);
        }
        return result;
    }
}
