/*
 * Rebuilds a panel that lists buff descriptions, one prefab text line each, and grows its
 * background so the lines fit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using BigIntegerLibrary;

/// <summary>
/// 界面上显示人物buff列表的控制器
/// </summary>
public class BuffTip : MonoBehaviour 
{
    //该提示框中用于拼接每条rt的prefab
    [SerializeField] private GameObject _itemPrefab;

    //本条tip的高度
    private float _height;

    //初始高度宽度
    private float _initHeight;
    private float _initWidth;

    /// <summary>
    /// 初始化
    /// 获取原始背景宽度 高度
    /// </summary>
    void Awake() 
    {
        _initHeight = this.gameObject.GetComponent<RectTransform>().rect.height;
        _initWidth = this.gameObject.GetComponent<RectTransform>().rect.width;
    }

    /// <summary>
    /// 刷新界面显示的buff列表
    /// </summary>
    /// <param name="descriptions"></param>
    public void SetContent(List<string> descriptions)
    {
        // The height is recomputed from zero on each call and added to the size captured in Awake,
        // so repeated calls do not keep growing the panel.
        _height = 0;

        //清空列表
        for(int i = 0 ; i < this.gameObject.transform.childCount ; i++)
        {
            var rt = this.gameObject.transform.GetChild(i).gameObject;
            // Destroy is deferred to the end of the frame, so the child count does not change
            // while this loop runs.
            Destroy(rt);
        }

        //遍历buff列表，每添加一个buff，就扩展高度
        foreach(var str in descriptions)
        {
            var rt = Instantiate<GameObject>(_itemPrefab.gameObject);
            rt.GetComponent<Text>().text = str;
            rt.transform.SetParent(this.gameObject.transform, false);            
            rt.SetActive(true);
            // Each line adds its LayoutElement minimum height: three lines of 30 make the panel 90
            // taller than its original size.
            _height += rt.GetComponent<LayoutElement>().minHeight;            
        }

        StartCoroutine(SetBGHeight());
    }

    IEnumerator SetBGHeight()
    {
        // The new size is applied at the end of the frame, after this frame's deferred destroys
        // have run.
        yield return new WaitForEndOfFrame();
        this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_initWidth, _height + _initHeight);
    }
}
