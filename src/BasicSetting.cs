/*
 * Each time the panel is enabled, it refreshes the shown player name and head icon from the stored
 * player info.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicSetting : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Image _headImage;

    private void OnEnable()
    {
        _name.text = InfoCenter.instance._playerInfo._name;
        _headImage.sprite = ResourceLoader.instance.GetHeroHeadIcon(InfoCenter.instance._playerInfo._headImageSoureString);
    }
}
