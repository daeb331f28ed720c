/*
 * Toggles the settings dialog: one click shows it if hidden, and the next click hides it.
 */
using UnityEngine;

public class UISetButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _settingDialog;

    public void OnClicked()
    {
        if(!_settingDialog.activeSelf)
        {
            _settingDialog.SetActive(true);
        }
        else
        {
            _settingDialog.SetActive(false);
        }
    }
}
