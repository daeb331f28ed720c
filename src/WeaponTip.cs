/*
 * Tooltip panel filled by WeaponItem. SetContent replaces the attribute rows and sets the texts
 * and sprites. It then resizes the panel at frame end, so the panel grows from its starting height
 * by the attribute rows and the flavour text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WeaponTip : MonoBehaviour
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _feverTitle;

    [SerializeField]
    private Image _frame;
    //名称
    [SerializeField]
    private Text _name;
    //等级与类型
    [SerializeField]
    private Text _levelAndType;
    //伤害
    [SerializeField]
    private Text _damage;
    //攻击范围
    [SerializeField]
    private Text _range;
    //属性
    [SerializeField]
    private Text _descriptionPrefab;
    //趣味描述
    [SerializeField]
    private GameObject _funnyDescrition;

    private GameObject _descriptionRoot;
    public string[] _descritionStrings;

    // 默认tip高度
    private float tipHeight;

    /// <summary>
    /// Sums the minHeight of the current attribute rows; tipHeight, read once in Start, is the base
    /// that the resize adds to.
    /// </summary>
    private float _descriptionHeight = 0.0f;
    
    // Use this for initialization
    void Start ()
    {
        _descriptionRoot = GameObject.Find("Canvas/MenuGroup/PlayerMenu/Tip/Description");
        tipHeight = gameObject.GetComponent<RectTransform>().rect.height;
    }

    public void SetContent(Sprite iconSprite, Sprite frameSprite, string name, string level, string damage, string range, List<string> descriptions, string funnyDescription)
    {
        for (int i = 0; i < _descriptionRoot.transform.childCount; i++)
        {
            var child = _descriptionRoot.transform.GetChild(i).gameObject;
            // Destroy takes effect at frame end, so childCount stays the same while every old row
            // is visited.
            Destroy(child);
        }

        _descriptionHeight = 0.0f;
        foreach(var each in descriptions)
        {
            var go = GameObject.Instantiate(_descriptionPrefab.gameObject);
            go.GetComponent<Text>().text = each;
            go.transform.SetParent(_descriptionRoot.transform, false);
            go.SetActive(true);
            // Each row's LayoutElement minHeight is added, so the row prefab must carry that
            // component.
            _descriptionHeight += go.GetComponent<LayoutElement>().minHeight;
        }
        // The fever title is shown only when there are attributes.
        if(descriptions.Count > 0)
        {
            _feverTitle.text = "【Fever特效】";
        }
        else
        {
            _feverTitle.text = string.Empty;
        }
        _funnyDescrition.GetComponent<Text>().text = funnyDescription;
        _icon.sprite = iconSprite;
        _frame.sprite = frameSprite;
        _name.text = name;
        _levelAndType.text = level;
        _damage.text = "武器伤害 " + damage;
        _range.text = range;

        StartCoroutine(SetBGHeight());
    }

    IEnumerator SetBGHeight()
    {
        // Waiting lets layout size the flavour text before its height is read.
        yield return new WaitForEndOfFrame();
        float funnyHeight = _funnyDescrition.GetComponent<RectTransform>().rect.height;
        float tipWidth = gameObject.GetComponent<RectTransform>().rect.width;
        float funnyHeightAndSpace = funnyHeight + 20*(Screen.height/MenuGroup._desighHeight);
        
        if (_funnyDescrition.GetComponent<Text>().text == string.Empty)
        {
            funnyHeightAndSpace = 0;
        }
        // Example at design resolution: a base of 200, two rows of 30 and flavour text of 40 give
        // 200 + 60 + 40 + 20 = 320; empty flavour text adds nothing.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tipWidth, tipHeight + _descriptionHeight + funnyHeightAndSpace);
        // The flavour text is then anchored to the bottom edge, inset by half its height plus 10
        // scaled units, with half its height as its size.
        _funnyDescrition.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, funnyHeight / 2 + 10 * (Screen.height / MenuGroup._desighHeight), funnyHeight / 2);
    }
}
