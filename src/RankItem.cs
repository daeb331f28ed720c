/*
 * Fills one leaderboard row. A null or empty portrait falls back to the "headDefault" key, and
 * ranks 1 to 3 hide the numeric rank text so only the frame marks them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _rank;
    [SerializeField]
    private Text _level;
    [SerializeField]
    private Image _headImage;
    [SerializeField]
    private Image _frame;
    [SerializeField]
    private GameObject _rankText;

    public void SetCountent(string name, string title, int rank, string level, string headImage, Sprite rankFrame)
    {
        _name.text = name;
        _title.text = title;
        _rank.text = rank.ToString();
        _level.text = level;
        _headImage.sprite = ResourceLoader.instance.GetHeroHeadIcon(string.IsNullOrEmpty(headImage) ? "headDefault" : headImage);
        _frame.sprite = rankFrame;

        // Nothing here turns the rank text back on; RankList creates a fresh row for each entry on
        // every refresh.
        if(rank <= 3)
        {
            _rankText.SetActive(false);
        }
    }
}
