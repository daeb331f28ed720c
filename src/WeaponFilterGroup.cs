/*
 * Maps child filters by their type and passes each selection to the scene's WeaponBag, playing a
 * click sound when sound effects are on. Start selects the All filter, so a child filter of type
 * WeaponType.All must exist or the dictionary lookup throws.
 */
using UnityEngine;

public class WeaponFilterGroup : MonoBehaviour
{
    private WeaponBag _bag;

    private System.Collections.Generic.Dictionary<WeaponType, WeaponFilter>
        _filters = new System.Collections.Generic.Dictionary<WeaponType, WeaponFilter>();

    void Awake()
    {
        WeaponFilter[] filters = GetComponentsInChildren<WeaponFilter>();
        foreach (WeaponFilter filter in filters)
        {
            // If two filters share a type, the later one overwrites the earlier.
            _filters[filter._filterType] = filter;
        }

        _bag = GameObject.FindObjectOfType<WeaponBag>();
    }

    void Start()
    {
        OnFilterSelected(_filters[WeaponType.All]);
    }

    public void OnFilterSelected(WeaponFilter filter)
    {
        if (SoundLoad.instance._sfxIsOn)
        {
            GetComponent<AudioSource>().Play();
        }
        _bag.Filt(filter._filterType);
    }
}
