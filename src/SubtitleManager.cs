/*
 * Singleton entry point for in-game dialog. OpenSubtitle ignores null or empty messages. Otherwise
 * it activates the DeveilTalk popup before calling SetDialog, because that call starts a coroutine
 * and needs an active object, and it passes the message with a randomly chosen face.
 */
using UnityEngine;
using System;

public class SubtitleManager : MonoBehaviour
{
    public static SubtitleManager instance;

    [SerializeField]
    private GameObject _subtitleBlackScreen;
    [SerializeField]
    private GameObject _subtitleDeveilTalk;
    [SerializeField]
    private Sprite[] _faces;

    private void Awake()
    {
        instance = this;
    }

    public void OpenSubtitle(string message)
    {
        if(!string.IsNullOrEmpty(message))
        {
            _subtitleDeveilTalk.SetActive(true);
            DeveilTalk talk = _subtitleDeveilTalk.GetComponent<DeveilTalk>();
            System.Random ran = new System.Random();
            // Next excludes its upper bound, so the index stays inside _faces and any face can be
            // chosen.
            int i = ran.Next(0, _faces.Length);
            talk.SetDialog(message, _faces[i]);
        }
    }
}
