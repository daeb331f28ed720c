using UnityEngine;
using System;
using UnityEngine.UI;

public class OfflineReport : MonoBehaviour {
    [SerializeField]
    private Text _content;

    public void Close () {
        gameObject.SetActive (false);
    }

    public void SetContent (TimeSpan span, string money) {
        // Fields are not padded, so 26h 5m 3s shows as 26:5:3.
        _content.text = "在您离开期间，您的勇士们自动战斗了" + string.Format ("\n{0}:{1}:{2}", (int)span.TotalHours, span.Minutes, span.Seconds) +
            "\n并获得了" + money + "金币";
    }

}
