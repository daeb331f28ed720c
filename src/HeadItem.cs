/*
 * One selectable portrait: SetContent shows the sprite for a key and keeps that key, and a click
 * raises ClickEvent with this item so the owner can read _currentSpriteString.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadItem : MonoBehaviour
{
    public delegate void HeadItemClickCallback(HeadItem item);
    public event HeadItemClickCallback ClickEvent;

    [SerializeField]
    private Image _headImage;
    private int _id;

    public string _currentSpriteString;

    public void SetContent(string spriteString)
    {
        _headImage.sprite = ResourceLoader.instance.GetHeroHeadIcon(spriteString);
        _currentSpriteString = spriteString;
    }

    public void OnClick()
    {
        if(ClickEvent != null)
        {
            ClickEvent(this);
        }
    }
}
