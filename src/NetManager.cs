/*
 * Every request goes through Send, which starts a coroutine on this object. The coroutine waits
 * for the WWW to finish, then passes it to the callback if one was given. Login posts the whole
 * profile at once, while each Update method posts a single field to "update". GetRank is the only
 * request built without a form.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Talks to the game server: sends the player's name, portrait, title and best cleared floor,
/// and fetches the ranking. A failed request still calls back, with an empty text.
/// </summary>
public class NetManager : MonoBehaviour
{
    public static NetManager instance;

    [SerializeField]
    private string _serverUrl;

    void Awake()
    {
        instance = this;
        // Kept across scene loads, so request coroutines started here keep running when the scene
        // changes.
        DontDestroyOnLoad(gameObject);
    }

    public void Login(Action<WWW> callback)
    {
        PlayerInfo info = InfoCenter.instance._playerInfo;
        WWWForm form = GetForm();
        // A null name is sent as an empty string.
        form.AddField("name", info._name ?? String.Empty);
        form.AddField("portrait", info._headImageSoureString);
        form.AddField("title", info._titleId.ToString());
        form.AddField("clear_level", info._currentClearLevel.ToString());
        Send(new WWW(GetUrl("login"), form), callback);
    }

    public void UpdateName(Action<WWW> callback)
    {
        SendUpdate("name", InfoCenter.instance._playerInfo._name ?? String.Empty, callback);
    }

    public void UpdatePotrait(Action<WWW> callback)
    {
        SendUpdate("portrait", InfoCenter.instance._playerInfo._headImageSoureString, callback);
    }

    public void UpdateTitle(Action<WWW> callback)
    {
        SendUpdate("title", InfoCenter.instance._playerInfo._titleId.ToString(), callback);
    }

    public void UpdateClearLevel(Action<WWW> callback)
    {
        SendUpdate("clear_level", InfoCenter.instance._playerInfo._currentClearLevel.ToString(), callback);
    }

    /// <summary>
    /// The best floors first; the list also holds the player's own row.
    /// </summary>
    public void GetRank(Action<WWW> callback)
    {
        // With no form, WWW sends a GET, so the UUID travels in the query string instead of a form
        // field.
        Send(new WWW(GetUrl("rank?uuid=" + InfoCenter.instance._playerInfo._UUID)), callback);
    }

    private WWWForm GetForm()
    {
        WWWForm form = new WWWForm();
        // Each form starts with the player's UUID. Login and SendUpdate add their own fields after
        // it.
        form.AddField("uuid", InfoCenter.instance._playerInfo._UUID);
        return form;
    }

    private void SendUpdate(string field, string value, Action<WWW> callback)
    {
        WWWForm form = GetForm();
        form.AddField(field, value);
        Send(new WWW(GetUrl("update"), form), callback);
    }

    private string GetUrl(string path)
    {
        // Trailing slashes are cut from the configured address so exactly one slash joins it to
        // the path. A base ending in "/" plus "login" still gives a single "/login".
        return _serverUrl.TrimEnd('/') + "/" + path;
    }

    private void Send(WWW www, Action<WWW> callback)
    {
        StartCoroutine(Wait(www, callback));
    }

    private IEnumerator Wait(WWW www, Action<WWW> callback)
    {
        // Yielding a WWW resumes the coroutine once the request has finished, whether it succeeded
        // or not.
        yield return www;
        if (callback != null)
        {
            callback(www);
        }
    }
}
