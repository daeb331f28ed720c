/*
 * Plays a timed speech-bubble popup. SetDialog sets the face sprite and the text, with one line
 * per '@'-separated segment. A coroutine then pops in the character and then the bubble, reveals
 * the text, and hides the object after _delayTimeDisplay seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;

public class DeveilTalk : MonoBehaviour
{
    [SerializeField]
    private Text _dialog;
    [SerializeField]
    private GameObject _devil;
    [SerializeField]
    private GameObject _dialogGB;
    [SerializeField]
    private Image _face;
    public int _delayTimeDisplay;

    private string[] _subTitle;
    private int _count;

    public void SetDialog(string dialog, Sprite face)
    {
        _face.sprite = face;
        // For example "Hi@Go" gives two segments and the text Hi, newline, Go, newline: every
        // line, the last included, ends in a newline.
        _subTitle = dialog.Split('@');
        _count = _subTitle.Length;
        string text = string.Empty;
        for(int i = 0; i < _subTitle.Length; i++)
        {
            text += _subTitle[i] + "\n";
        }
        _dialog.text = text;
        // A coroutine cannot start on an inactive object, so the caller must activate this one
        // first, as SubtitleManager does.
        StartCoroutine(StartDisplay());
    }

    IEnumerator StartDisplay()
    {
        _dialogGB.SetActive(false);
        iTween.ScaleFrom(_devil, iTween.Hash("scale", new Vector3(0.1f, 0.1f, 1.0f), "time", 2.5f, "easeType", iTween.EaseType.easeOutElastic));
        // The text stays hidden until the bubble has scaled for 0.5 s. The popup closes 2 s plus
        // _delayTimeDisplay after it starts.
        yield return new WaitForSeconds(1.5f);
        _dialog.gameObject.SetActive(false);
        _dialogGB.SetActive(true);
        iTween.ScaleFrom(_dialogGB, iTween.Hash("scale", new Vector3(0.1f, 0.1f, 1.0f), "time", 1.0f, "easeType", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.5f);
        _dialog.gameObject.SetActive(true);
        yield return new WaitForSeconds(_delayTimeDisplay);
        Colse();
    }

    public void Colse()
    {
        gameObject.SetActive(false);
    }
}
