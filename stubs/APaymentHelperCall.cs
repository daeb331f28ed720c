// Stand-in for the platform billing bridge: every payment answers 0 (not paid) through payCallBack. Only a test's
// own SetNextAnswerForTest call can make the next payment answer otherwise (1 paid, 2 failed); the game never does.
using UnityEngine;

public class APaymentHelperCall
{
    public delegate void PayCallBack(int result);

    static APaymentHelperCall _instance;
    static int? _nextAnswer;

    public static APaymentHelperCall instance { get { return _instance ?? (_instance = new APaymentHelperCall()); } }

    public PayCallBack payCallBack;

    public void myPay(string purchaseIndex)
    {
        int answer = _nextAnswer ?? 0;
        _nextAnswer = null;
        Debug.Log("Payment " + purchaseIndex + " answered " + answer);
        if (payCallBack != null) payCallBack(answer);
    }

    public static void SetNextAnswerForTest(int answer) { _nextAnswer = answer; }

    internal static void ResetForTest() { _nextAnswer = null; }
}
