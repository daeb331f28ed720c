/*
 * Shows an achievement reward in one of three layouts, chosen by the reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardContent : MonoBehaviour
{

    [SerializeField] private Image _rewardImage;
    [SerializeField] private Image _touxianImage;
    [SerializeField] private Text _rewardCount;
    [SerializeField] private Image _runesAndWeapon;

    public bool setContent(AchievementData data)
    {
        var type = (RewardType)data.reward_type;
        // Runes and weapons show only a type icon with no count. Titles show only the title image.
        // Every other type shows its icon and the formatted reward count.
        if (type == RewardType.RUNE || type == RewardType.WEAPON)
        {
            _runesAndWeapon.gameObject.SetActive(true);
            _runesAndWeapon.sprite = RecordManager.instance.FindIconByRewardType(type);
            _rewardImage.gameObject.SetActive(false);
            _rewardCount.gameObject.SetActive(false);
            _touxianImage.gameObject.SetActive(false);
        }
        else if (type == RewardType.TITLE)
        {
            _runesAndWeapon.gameObject.SetActive(false);
            _rewardImage.gameObject.SetActive(false);
            _rewardCount.gameObject.SetActive(false);
            _touxianImage.gameObject.SetActive(true);
        }
        else
        {
            _runesAndWeapon.gameObject.SetActive(false);
            _rewardImage.gameObject.SetActive(true);
            _rewardCount.gameObject.SetActive(true);
            _touxianImage.gameObject.SetActive(false);
            _rewardImage.sprite = RecordManager.instance.FindIconByRewardType(type);
            _rewardCount.text = NumberPrinter.GetNumberDisplay(data.reward_count);
        }
        // Every path returns true, so callers get no failure signal from this method.
        return true;
    }
}
