/*
 * Confirmation popup that shows a message in its text field and hides its own GameObject when
 * either the OK or the Cancel button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonConfirm : MonoBehaviour {
    private ConfirmType _type;
    [SerializeField]
    private MenuGroup _menueGroup;
    [SerializeField]
    private Text _message;

    public void SetMessage (string message, ConfirmType type) {
        _message.text = message;
    }

    public void OnOKClick () {
        gameObject.SetActive (false);
    }

    public void OnCancelClick () {
        gameObject.SetActive (false);
    }
}
