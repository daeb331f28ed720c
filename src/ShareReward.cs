/*
 * Fills one reward row of the share dialog with an icon and a caption. Share instantiates it and
 * calls SetContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareReward : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _count;

    public void SetContent(Sprite icon, string count)
    {
        _icon.sprite = icon;
        _count.text = count;
    }
	
}
