/*
 * Shows a combo count with a pop-and-shake effect. Awake reads the count-down duration from
 * config, remembers the resting position and hides the object. Each Display call sets the number
 * text and starts a coroutine that cancels running tweens, resets the position, then shrinks the
 * number from 1.5 scale and shakes the display.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ComboDisplay : MonoBehaviour
{
    [SerializeField]
    private Text _number;

    private float _comboClock;

    private Vector3 _originPosition;

    private float _countDown;

    void Awake()
    {
        _countDown = (float)ConfigCenter.instance.GetCommonConfig("combo_count_down");

        _originPosition = transform.position;

        gameObject.SetActive(false);
    }

    public void Display(int count)
    {
        _number.text = count.ToString();
        // StartCoroutine runs only while this object is active, and Awake deactivates it, so the
        // object has to be enabled before Display is called.
        StartCoroutine(PlayComboEffect());
    }

    IEnumerator PlayComboEffect()
    {
        iTween.Stop(_number.gameObject);
        iTween.Stop(gameObject);

        // Going back to the remembered origin keeps a shake cut short by a new combo from leaving
        // the display offset.
        transform.position = _originPosition;

        yield return new WaitForEndOfFrame();

        _number.transform.localScale = Vector3.one * 1.5f;
        iTween.ScaleTo(_number.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", _countDown,
            "easetype", "easeInCubic"));

        // The shake lasts 30% of the count-down (0.3 s for a 1 s count-down), while the number
        // shrinks over the full duration.
        iTween.ShakePosition(gameObject, iTween.Hash(
            "x", 10f,
            "time", _countDown * 0.3f));
    }
}
