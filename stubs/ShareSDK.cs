// Stand-in for the ShareSDK share service (cn.sharesdk.unity3d) and its MiniJSON helper: showing the share menu
// reports a successful share to shareHandler at once; MiniJSON encodes with LitJson.
using System.Collections;
using LitJson;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Begin, Success, Fail, Cancel }

    public enum PlatformType { SinaWeibo, WeChat, WeChatMoments, QQ }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        public void ShowShareMenu(int reqID, PlatformType[] platforms, Hashtable content, int x, int y)
        {
            Debug.Log("ShareSDK: shared " + MiniJSON.jsonEncode(content));
            if (shareHandler != null) shareHandler(reqID, ResponseState.Success, PlatformType.WeChatMoments, new Hashtable());
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return JsonMapper.ToJson(json); }
    }
}
