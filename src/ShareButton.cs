/*
 * Toggles the share dialog through ShareManager, choosing by the dialog's own active flag.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _shareDialog;

    public void OnClicked()
    {
        if (!_shareDialog.activeSelf)
        {
            ShareManager.instance.OpenShareDialog();
        }
        else
        {
            ShareManager.instance.CloseShareDialog();
        }
    }
}
