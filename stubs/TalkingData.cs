// Stand-in for the TalkingData game analytics SDK (TalkingDataGA and the TalkingDataCallScript bridge): every
// event is logged and kept in TalkingDataGA.events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TalkingDataGA
{
    /// <summary>Not the SDK's: the events recorded so far, one line each.</summary>
    public static readonly List<string> events = new List<string>();

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Record(actionId + (parameters == null ? "" : " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value))));
    }

    internal static void Record(string line)
    {
        events.Add(line);
        Debug.Log("TalkingData: " + line);
    }
}

public class TalkingDataCallScript : MonoBehaviour
{
    public static TalkingDataCallScript instance;

    void Awake()
    {
        instance = this;
    }

    public void ChargeRequest(string orderId, double currencyAmount, int virtualCurrencyAmount)
    {
        TalkingDataGA.Record("ChargeRequest " + orderId + " " + currencyAmount + " " + virtualCurrencyAmount);
    }

    public void ChargeSuccess(string orderId)
    {
        TalkingDataGA.Record("ChargeSuccess " + orderId);
    }

    public void PurchaseItem(string item, int number, int price)
    {
        TalkingDataGA.Record("PurchaseItem " + item + " " + number + " " + price);
    }
}
