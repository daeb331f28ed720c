/*
 * Black-screen subtitle. SetMessage splits the text on '@' into lines. Enabling the object fades
 * the background in over 2 s with iTween and then reveals one line every _delayTimeDisplay
 * seconds, so SetMessage must have run by the time the fade-in ends. After all lines are shown,
 * OnClose may clear the text and fade out over 0.4 s, and the object then disables itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;

public class Subtitle : MonoBehaviour
{
    [SerializeField]
    private Text _subtitle;

    public float _delayTimeDisplay;

    private Image _bg;
    private Color _black;
    private Color _aplpha;
    private string _displayString;
    private string[] _lines;
    private int _count;
    private int _index;
    public bool canClose;

    private void Awake()
    {
        _bg = gameObject.GetComponent<Image>();
        // The image's color at Awake is one end of the fade. _black keeps the same RGB with alpha
        // 1 as the opaque end.
        _aplpha = _bg.color;
        _black = new Color(_bg.color.r, _bg.color.g, _bg.color.b, 1);
    }

    public void SetMessage(string message)
    {
        canClose = false;
        _index = 0;
        _displayString = string.Empty;

        _lines = message.Split('@');
        _count = _lines.Length;
    }

    private void OnEnable()
    {
        _subtitle.text = string.Empty;
        StartCoroutine(StarFadeIn(2.0f));
    }

    public void OnAlphaFadeUpdate(float value)
    {
        // value runs from 0 to 1 on fade-in and from 1 to 0 on fade-out; 0.5 gives the color
        // halfway between the two ends.
        _bg.color = Color.Lerp(_aplpha, _black, value);
    }

    public void OnAlphaFadeInOver()
    {
        StartCoroutine(StartDisplay());
    }

    public void OnAlphaFadeOutOver()
    {
        gameObject.SetActive(false);
    }

    IEnumerator StarFadeIn(float time)
    {
        yield return new WaitForEndOfFrame();
        // iTween calls the update and complete methods by their string names on this object, so
        // renaming those methods breaks the fade.
        iTween.ValueTo(gameObject, iTween.Hash("onupdate", "OnAlphaFadeUpdate", "oncomplete", "OnAlphaFadeInOver", "time", time, "from", 0.0f, "to", 1.0f, "easeType", iTween.EaseType.linear));
    }

    IEnumerator StarFadeOut(float time)
    {
        yield return new WaitForEndOfFrame();
        iTween.ValueTo(gameObject, iTween.Hash("onupdate", "OnAlphaFadeUpdate", "oncomplete", "OnAlphaFadeOutOver", "time", time, "from", 1.0f, "to", 0.0f, "easeType", iTween.EaseType.linear));
    }

    public void Paint()
    {
        _subtitle.text = _displayString;
    }

    public void GetDisplayString(int index)
    {
        // Lines accumulate: after two steps the text holds the first two lines, each followed by a
        // newline.
        _displayString += _lines[index] + "\n";
    }

    IEnumerator StartDisplay()
    {
        while(_index < _count)
        {
            yield return new WaitForSeconds(_delayTimeDisplay);
            GetDisplayString(_index);
            Paint();
            _index++;
        }
        // OnClose ignores clicks until this point; SetMessage clears the flag again.
        canClose = true;
    }

    public void OnClose()
    {
        if(canClose)
        {
            _subtitle.text = string.Empty;
            StartCoroutine(StarFadeOut(0.4f));
        }
    }
}
