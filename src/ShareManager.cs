/*
 * Singleton that owns the share dialogs and the ShareSDK instance. Awake registers the instance
 * and routes SDK results to ShareResultHandler, which opens the result dialog on success and only
 * logs failures and cancels. The class also builds the content for the SDK share menu, formats
 * reward captions for the share dialog, and decides from the player's next-share time whether
 * sharing is allowed.
 */
using UnityEngine;
using System.Collections;
using System;
using cn.sharesdk.unity3d;

public class ShareManager : MonoBehaviour {
    public static ShareManager instance;
    /// <summary>
    /// ShareSDK的实例
    /// </summary>
    public ShareSDK ssdk;
    [SerializeField]
    private GameObject _shareDialog;
    [SerializeField]
    private GameObject _shareResultDialog;

    void Awake()
    {
        // Other scripts reach this object only through instance, so it must be awake before they
        // call it; if several exist, the last one to wake is used.
        instance = this;
        ssdk.shareHandler = ShareResultHandler;
    }

    public void OpenShareDialog()
    {
        _shareDialog.SetActive(true);
    }

    public void CloseShareDialog()
    {
        _shareDialog.SetActive(false);
    }

    public void OpenShareResultDialog()
    {
        _shareResultDialog.SetActive(true);
    }

    public void CloseShareResultDialog()
    {
        _shareResultDialog.SetActive(false);
    }

    /// <summary>
    /// Only rune, weapon and diamond rewards get a caption. Any other type, gold included, returns
    /// the fixed fallback string.
    /// </summary>
    public string GetRewardString(RewardType type, int param)
    {
        if(type == RewardType.RUNE)
        {
            return StringConst.shareFuwen + RuneManager.instance.GetName(param);
        }
        else if(type == RewardType.WEAPON)
        {
            return StringConst.shareWuqi;
        }
        else if(type == RewardType.DIAMOND)
        {
            return StringConst.shareDiamond + param.ToString();
        }

        return "数据库配置错误";
    }

    /// <summary>
    /// 检查是否可以分享
    /// </summary>
    public bool CheckCanShare()
    {
        // Sharing is allowed once local time reaches _nextShareTime; a difference of exactly zero
        // counts as allowed.
        TimeSpan time = (System.DateTime.Now - InfoCenter.instance._playerInfo._nextShareTime);
        float totalSeconds = (float)time.TotalSeconds;

        if (totalSeconds >= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 显示分享面板
    /// </summary>
    public void ShowShareMene()
    {
        // Key names are the ones the ShareSDK share menu reads, and the text values come from
        // StringConst.
        Hashtable content = new Hashtable();
        //内容
        content["content"] = StringConst.shareContent;
        //图片路径
        content["image"] = "http://www.mob.com/files/apps/icon/1452043541.png";
        //标题
        content["title"] = StringConst.shareTitle;
        //描述
        content["description"] = StringConst.shareDescription;
        //分享链接
        content["url"] = "http://baidu.com";
        //内容类型
        content["type"] = "1";
        //网站URL，用于微信
        content["siteUrl"] = "http://qq.com";
        //面板类型
        content["shareTheme"] = "classic";
        //分享描述
        content["site"] = StringConst.shareSite;

        // The result comes back later, asynchronously, to the handler registered in Awake.
        ssdk.ShowShareMenu(0, null, content, 100, 100);
    }

    private void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@share successfully - share result :");
            print("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@s" + MiniJSON.jsonEncode(result));
            // Success only opens the result dialog; nothing in this class grants a reward.
            OpenShareResultDialog();
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
}
