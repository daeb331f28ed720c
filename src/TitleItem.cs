/*
 * One title entry: SetName stores the id and shows its title text from RecordManager, and a click
 * raises ClickEvent so the owner can read GetId.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleItem : MonoBehaviour
{
    public delegate void TitleItemClickCallback(TitleItem item);
    public event TitleItemClickCallback ClickEvent;

    [SerializeField]
    private Text _text;

    private int _id;

    public void SetName(int id)
    {
        _id = id;
        _text.text = RecordManager.instance.GetTitle (id);
    }

    public int GetId()
    {
        return _id;
    }

    public void OnClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent(this);
        }
    }
}
