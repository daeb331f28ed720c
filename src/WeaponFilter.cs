/*
 * Select reports this filter to the parent WeaponFilterGroup only while its Toggle is on, so a
 * call made as the toggle turns off does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponFilter : MonoBehaviour
{
    public WeaponType _filterType;

    private WeaponFilterGroup _group;

    private Toggle _toggle;

    void Awake()
    {
        _group = GetComponentInParent<WeaponFilterGroup>();
        _toggle = GetComponent<Toggle>();
    }

    public void Select()
    {
        if (_toggle.isOn)
        {
            _group.OnFilterSelected(this);
        }
    }
}
