/*
 * Rebuilds the share dialog's contents on each enable. It clears the reward list. If the cooldown
 * has passed, it lists rows from the ShareReward table: row 0 only before the first share, row 1
 * every time. Otherwise it shows a countdown to the next allowed share. OpenShareMenu opens the
 * ShareSDK menu and hides this dialog.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class Share : MonoBehaviour
{
    [SerializeField]
    private GameObject _rewardContent;
    [SerializeField]
    private GameObject _shareWarning;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _bottonText;
    [SerializeField]
    private GameObject _root;
    private ConfigTable _shareTable;

    private void Awake()
    {
        _shareTable = ConfigCenter.instance.GetConfigTable("ShareReward");
    }

    private void OnEnable()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable during this loop. The old rows remain next to the new ones until then.
        for (int i = 0; i < _root.transform.childCount; i++)
        {
            GameObject go = _root.transform.GetChild(i).gameObject;
            Destroy(go);
        }

        if (ShareManager.instance.CheckCanShare())
        {
            // Row 0 is the first-share bonus, shown only while the stored share count is below 1.
            if (InfoCenter.instance._playerInfo._shareTimes < 1)
            {
                ConfigRecord record = _shareTable.GetRecord(0);
                GameObject go = Instantiate(_rewardContent.gameObject);
                ShareReward sr = go.GetComponent<ShareReward>();
                sr.SetContent(RecordManager.instance.FindIconByRewardType((RewardType)record.GetInteger("reward_type")), ShareManager.instance.GetRewardString((RewardType)record.GetInteger("reward_type"), record.GetInteger("reward_param")));
                go.transform.SetParent(_root.transform, false);

                _title.text = StringConst.shareFirst;
            }
            else
            {
                _title.text = StringConst.shareGift;
            }
            ConfigRecord record1 = _shareTable.GetRecord(1);
            GameObject go1 = Instantiate(_rewardContent.gameObject);
            ShareReward sr1 = go1.GetComponent<ShareReward>();
            sr1.SetContent(RecordManager.instance.FindIconByRewardType((RewardType)record1.GetInteger("reward_type")), ShareManager.instance.GetRewardString((RewardType)record1.GetInteger("reward_type"), record1.GetInteger("reward_param")));
            go1.transform.SetParent(_root.transform, false);

            _bottonText.text = StringConst.shareGetGift;
        }
        else
        {
            // Remaining cooldown. With 1 h 5 min 9 s left the text reads 1:5:9. Parts are not
            // zero-padded, and days are dropped because only Hours, Minutes and Seconds are used.
            TimeSpan time = InfoCenter.instance._playerInfo._nextShareTime - DateTime.Now;
            string str = time.Hours + ":" + time.Minutes + ":" + time.Seconds;
            string message = StringConst.shareWarning + str;
            GameObject go = Instantiate(_shareWarning.gameObject);
            ShareWaring win = go.GetComponent<ShareWaring>();
            win.SetText(message);
            go.transform.SetParent(_root.transform, false);

            _title.text = StringConst.shareHint;
            _bottonText.text = StringConst.shareStill;
        }
    }

    public void OpenShareMenu()
    {
        ShareManager.instance.ShowShareMene();
        // The dialog hides right after the menu opens; the share result arrives later through
        // ShareManager's handler.
        ShareManager.instance.CloseShareDialog();
    }

    public void ColseShare()
    {
        gameObject.SetActive(false);
    }
}
