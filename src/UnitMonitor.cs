/*
 * Drives a unit's HP slider. It can also rescale the bar's width against the width it had on
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitMonitor : MonoBehaviour
{
    [SerializeField]
    Slider _hpSlider;
    float _originSliderWidth;
    RectTransform _barRectTransform;

    void Awake()
    {
        _barRectTransform = _hpSlider.gameObject.GetComponent<RectTransform>();
        // The width is stored once, so repeated SetBarScale calls are not compounded. A scale of 2
        // always means twice the original width.
        _originSliderWidth = _barRectTransform.sizeDelta.x;
    }
    
    void OnEnable()
    {
        transform.LookAt(transform.position + new Vector3(0f, 0f, 1f));
    }
    public void UpdateHpBar(float ratio)
    {
        // The ratio is the fraction of HP left, so 1 means a full bar.
        _hpSlider.value = ratio;
    }
    public void SetBarScale(float scale)
    {
        _barRectTransform.sizeDelta = new Vector2(_originSliderWidth*scale,_barRectTransform.sizeDelta.y);
    }
}
