/*
 * Card for one buff: an icon looked up by name through ResourceLoader and a text label, each set
 * separately by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// buff的显示卡片
/// </summary>
public class BuffItem : MonoBehaviour 
{
    //buff对应的图标
    [SerializeField] private Image _buffImage;
    //buff对应的详细属性数值描述
    [SerializeField] private Text _buffLable;

    private BuffType type;

    public void SetImage(string spriteString)
    {
        _buffImage.sprite = ResourceLoader.instance.GetBuffIcon(spriteString);
    }

    public void SetLable(string lableText)
    {
        _buffLable.text = lableText;
    }
}
