/*
 * Shared Chinese display texts: purchase and currency labels, obtained and not-obtained states,
 * the share feature's titles, prompts and reward names, and shop confirmations.
 */
using UnityEngine;

/// <summary>
/// 常用的文本信息
/// </summary>
public static class StringConst 
{
    /// <summary>
    /// These are static fields rather than constants, so any code can reassign them at runtime.
    /// </summary>
    public static string purchers = "购买";
    public static string gold = "金币";
    public static string get = "获取";
    public static string getNot = "未获取";

    public static string shareContent = "新游《恶魔塔传说》隆重上线，1月8日 - 1月15日，冲排行，赢iphone！战斗的号角已经吹响！";
    public static string shareTitle = "玩游戏也可以免费赢iphone6s啦！";
    public static string shareDescription = "玩恶魔塔传说，得iphone6s大奖！";
    public static string shareSite = "恶魔塔传说";
    public static string shareFuwen = "符文";
    public static string shareWuqi = "高级武器一把";
    public static string shareDiamond = "魔魂币";

    public static string shareBiaoti = "新游《恶魔塔传说》隆重上线，1月8日 - 1月15日，冲排行，赢iphone！战斗的号角已经吹响！";
    public static string shareGet = "领取";
    public static string shareSuccess = "分享成功";
    /// <summary>
    /// Ends with a line break, so any text appended after it starts on a new line.
    /// </summary>
    public static string shareWarning = "距离下次分享获得豪礼还剩余\n";
    public static string shareHint = "温馨提示";
    public static string shareOk = "确认";
    public static string shareFirst = "首次分享";
    public static string shareGift = "分享有礼";
    public static string shareGetGift = "获取礼物";
    public static string shareStill = "仍去分享";

    public static string shopLottory = "确认抽奖？";
    public static string shopBuy = "是否愿意支付购买";
}
