/*
 * A reusable confirmation popup for shop actions. A shop button calls SetMessage to record the
 * pending action and, for diamond packs, the shop row id, and to show the matching prompt.
 * OnOkClicked then runs the lottery, gold-exchange or paid diamond path, and both OK and cancel
 * reset the pending id and hide the dialog. The paid path sends a request to APaymentHelperCall,
 * and the static payResult callback later grants diamonds from the shop row kept in the static
 * record field, so only one paid purchase's row is held at a time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ConfirmDialog : MonoBehaviour
{
    [SerializeField]
    private Text _messageContent;
    [SerializeField]
    private GameObject _lottery;

    private ConfirmType _type;
    private string _message = string.Empty;
    private int _shopItemId = -1;
    /// <summary>
    /// Static so the static payResult callback can read the shop row of the purchase in flight;
    /// each new DoDiamondBuy overwrites it.
    /// </summary>
    private static ConfigRecord record;

    public void SetMessage(ConfirmType type ,int id = -1)
    {
        _type = type;
        // Only BuyDiamond uses the id, and other callers leave the default -1. A type other than
        // the three below leaves the previous text in place.
        _shopItemId = id;
        if(type == ConfirmType.Lottory)
        {
            _messageContent.text = StringConst.shopLottory;
        }
        else if (type == ConfirmType.BuyDiamond)
        {
            _messageContent.text = StringConst.shopBuy;
        }
        else if (type == ConfirmType.BuyGold)
        {
            _messageContent.text = StringConst.shopBuy;
        }
    }

    /// <summary>
    /// 购买钻石成功
    /// </summary>
    private void DoDiamondBuy()
    {
        ConfigRecord record = ConfigCenter.instance.GetConfigTable("Shop").GetRecord(_shopItemId);

        APaymentHelperCall call = APaymentHelperCall.instance;
        // The shop row's gold column, turned into text, is the purchase index sent to the payment
        // helper and later reported again by payResult.
        String strPurchaseIndex = record.GetInteger("gold").ToString();
        if (strPurchaseIndex != null && strPurchaseIndex != String.Empty)
        {
            ConfirmDialog.record = record;
            Debug.Log("@@@@@@@@@@@@@@@@@@@@");
            // Clearing the delegate before adding payResult leaves exactly one handler, so a later
            // purchase does not fire the callback twice.
            call.payCallBack = null;
            call.payCallBack += payResult;
            call.myPay(strPurchaseIndex);
            TalkingDataCallScript tdcs = Camera.main.GetComponent<TalkingDataCallScript>();
            if (tdcs)
            {
                tdcs.ChargeRequest(strPurchaseIndex, record.GetDouble("money"), record.GetInteger("diamond"));
            }

        }
        else
        {
            ConfirmDialog.record = null;
        }
    }
    /// <summary>
    /// The payment helper calls this with a result flag. Only 1 grants the stored row's diamond
    /// count and reports success; 0 and 2 do nothing. It reads the static record, so DoDiamondBuy
    /// must have stored it first.
    /// </summary>
    public static void payResult(int resultFlag)
    {

        switch (resultFlag)
        {
            case 0:
                break;
            case 1:
                BonusManager.instance.GainDiamondReward(ConfirmDialog.record.GetInteger("diamond"));
                TalkingDataCallScript tdcs = Camera.main.GetComponent<TalkingDataCallScript>();
                if (tdcs)
                {
                    tdcs.ChargeSuccess(ConfirmDialog.record.GetInteger("gold").ToString());
                }
                break;
            case 2:
                break;
        }


    }
    /// <summary>
    /// 购买金币
    /// </summary>
    private void DoGoldBuy()
    {
        // Price and multiplier come from common config. The gold granted uses the same keys and
        // the same top-tower-loot product that ShopItemGold shows on its card.
        int diamondNeed = (int)ConfigCenter.instance.GetCommonConfig("change_gold_need_diamond");
        float mult = (float)ConfigCenter.instance.GetCommonConfig("change_gold_magnification");

        // Nothing is granted or reported when CostDiamond returns false.
        if (PlayerManager.instance.CostDiamond(diamondNeed, true, true))
        {
            TalkingDataCallScript.instance.PurchaseItem("金币", 97500, diamondNeed);
            BonusManager.instance.GainGoldReward(BigIntegerLibrary.BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), mult).ToString());
            RecordManager.instance.OnChangeMoney();
        }
    }

    /// <summary>
    /// 扭蛋
    /// </summary>
    private void DoLottory()
    {
        int diamondNeed = (int)ConfigCenter.instance.GetCommonConfig("lottery_need_diamond");
        if (PlayerManager.instance.CostDiamond(diamondNeed, true, true))
        {
            TalkingDataCallScript.instance.PurchaseItem("扭蛋", 1, diamondNeed);
            // Activating the lottery panel runs Lottery.OnEnable, which draws the reward. The
            // diamonds are already spent by then.
            _lottery.SetActive(true);
            RecordManager.instance.OnLottoryOver();
        }
    }

    public void OnOkClicked()
    {
        if(_type == ConfirmType.Lottory)
        {
            DoLottory();
        }
        else if(_type == ConfirmType.BuyDiamond)
        {
            DoDiamondBuy();
        }
        else if(_type == ConfirmType.BuyGold)
        {
            DoGoldBuy();
        }

        // The reset runs after any branch, so the next SetMessage starts clean. _type is not
        // reset, but every shown opener sets it before activating the dialog.
        _message = string.Empty;
        _shopItemId = -1;
        gameObject.SetActive(false);
    }

    public void OnCancalClicked()
    {
        _message = string.Empty;
        _shopItemId = -1;
        gameObject.SetActive(false);
    }
}
