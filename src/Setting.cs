/*
 * Settings dialog shell. Enabling it shows the basic panel, and disabling it hides whichever of
 * the basic, head, title and name-list panels are active, so it reopens on the basic view. The
 * buttons open the title or head panel over it, and closing also hides those two.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
    [SerializeField]
    private GameObject _basic;
    [SerializeField]
    private GameObject _head;
    [SerializeField]
    private GameObject _title;
    [SerializeField]
    private GameObject _nameList;

    private void OnEnable()
    {
        _basic.SetActive(true);
    }

    private void OnDisable()
    {
        if(_basic.activeSelf)
        {
            _basic.SetActive(false);
        }
        if(_head.activeSelf)
        {
            _head.SetActive(false);
        }
        if(_title.activeSelf)
        {
            _title.SetActive(false);
        }
        if(_nameList.activeSelf)
        {
            _nameList.SetActive(false);
        }
    }

    public void OnTitleButtonClicked()
    {
        _title.SetActive(true);
    }

    public void OnHeadButtionClicked()
    {
        _head.SetActive(true);
    }

    public void OnCloseButtonClicked()
    {
        gameObject.SetActive(false);
        _head.SetActive(false);
        _title.SetActive(false);
    }

    public void HideSetting()
    {
        gameObject.SetActive(false);
    }
}
