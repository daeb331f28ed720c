/*
 * Name and title editor. The dropdown holds one TitleItem per earned title, and new titles are
 * appended as they appear. Picking an entry records its id in _selectTitle, shows its text in
 * _listFirst and closes the dropdown. OK then saves and uploads the name, plus the chosen title
 * when _listFirst has text. RandomName is static and is shared with the first-login prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TitleSetting : MonoBehaviour
{
    [SerializeField]
    private InputField _newName;
    [SerializeField]
    private Text _listFirst;
    [SerializeField]
    private Text _displayName;
    [SerializeField]
    private Text _displayTitle;
    [SerializeField]
    private GameObject _titlePrefeb;
    [SerializeField]
    private GameObject _list;
    [SerializeField]
    private GameObject _listRoot;
    [SerializeField]
    private Button _okButton;

    /// <summary>
    /// Ids of the titles that already have an entry in the dropdown.
    /// </summary>
    private List<int> _titleIdList;

    /// <summary>
    /// Id of the last clicked entry; it stays 0 until an entry is clicked.
    /// </summary>
    private int _selectTitle;

    private void Awake()
    {
        _titleIdList = new List<int>();
        LoadTitleList();
    }

    private void OnEnable()
    {
        // Reloads only on a count difference; for example, 3 entries against 4 earned titles
        // appends the one new title.
        if(_titleIdList.Count != RecordManager.instance.GetTitlesHadGot().Count)
        {
            LoadTitleList();
        }
        // The field always starts from the saved name, discarding any unsaved edit.
        _newName.text = InfoCenter.instance._playerInfo._name;
    }

    private void LoadTitleList()
    {
        for (int i = 0; i < RecordManager.instance.GetTitlesHadGot().Count; i++)
        {
            var each = RecordManager.instance.GetTitlesHadGot()[i];
            // _titleIdList holds title ids that already have entries, so reloading adds only new
            // ones.
            if(_titleIdList.Contains(each) == true)
            {
                continue;
            }
            var go = GameObject.Instantiate(_titlePrefeb.gameObject);
            var item = go.GetComponent<TitleItem>();
            item.SetName(each);
            _titleIdList.Add(each);
            item.ClickEvent += (TitleItem clickedItem) =>
            {
                _selectTitle = clickedItem.GetId();
                _listFirst.text = RecordManager.instance.GetTitle(_selectTitle);
                _listRoot.SetActive(false);
            };
            go.transform.SetParent(_list.transform, false);
            // Keeps the dropdown closed after each load, including the first one in Awake.
            _listRoot.SetActive(false);
        }
    }

    public void OnOKButtonClick()
    {
        _displayName.text = _newName.text;
        InfoCenter.instance._playerInfo._name = _newName.text;
        InfoCenter.instance._playerInfo.Save();
        NetManager.instance.UpdateName(null);
        gameObject.SetActive(false);

        if(_listRoot.activeSelf)
        {
            _listRoot.SetActive(false);
        }
        
        // The title is applied only when _listFirst shows text, which a click on an entry sets.
        if(!string.IsNullOrEmpty(_listFirst.text))
        {
            _displayTitle.text = RecordManager.instance.GetTitle(_selectTitle);
            InfoCenter.instance._playerInfo._titleId = _selectTitle;
            InfoCenter.instance._playerInfo.Save();
            NetManager.instance.UpdateTitle(null);
        }
    }

    public void OnCancelButtonClick()
    {
        gameObject.SetActive(false);
        if (_listRoot.activeSelf)
        {
            _listRoot.SetActive(false);
        }
    }

    public void OnShowNamesClick()
    {
        if (_listRoot.activeSelf)
        {
            _listRoot.SetActive(false);
        }
        else
        {
            _listRoot.SetActive(true);
        }
    }

    public void GetRandomName()
    {
        _newName.text = RandomName();
    }

    public void CheckText()
    {
        if(string.IsNullOrEmpty( _newName.text))
        {
            _okButton.interactable = false;
        }
        else
        {
            _okButton.interactable = true;
        }
    }

    static public string RandomName()
    {
        System.Random r = new System.Random();
        int firstCount =(int) ConfigCenter.instance.GetCommonConfig("first_name_count");
        int lastCount = (int)ConfigCenter.instance.GetCommonConfig("last_name_count");
        // Next excludes its upper bound, so indexes run from 0 to count minus 1; with 50 first
        // names, that is 0 to 49.
        int firstIndex = r.Next(0, firstCount);
        int lastIndex = r.Next(0,lastCount);
        var firstRecord = ConfigCenter.instance.GetConfigTable("FirstName").GetRecord(firstIndex);
        var lastRecord = ConfigCenter.instance.GetConfigTable("LastName").GetRecord(lastIndex);
        var firstString = firstRecord.GetString("name");
        var lastString = lastRecord.GetString("name");
        // The two parts are joined with no separator.
        return firstString + lastString;
    }
}
