/*
 * Shows the player's current task from the "Task" config table: its description, progress toward a
 * required count, reward icon and amount, and buttons to claim or refresh. The record is looked up
 * by the player's current task id in Awake and OnEnable. LoadContent then fills the fixed fields,
 * and ReloadProgress runs every frame to keep the progress text, slider and claim button in step
 * with the stored progress count. Claiming and refreshing both write to the shared player info and
 * save it.
 */
using UnityEngine;
using UnityEngine.UI;
using BigIntegerLibrary;

public class TaskPanel : MonoBehaviour
{
    [SerializeField]
    Text _description;
    [SerializeField]
    Text _value;
    [SerializeField]
    Slider _progress;
    [SerializeField]
    Image _rewardImage;
    [SerializeField]
    Text _rewardCount;
    [SerializeField]
    Button _refreshButton;
    [SerializeField]
    Button _getRewardButton;

    /// <summary>
    /// Required progress count, read from the record's "requires" field by LoadContent and used as
    /// the divisor in ReloadProgress.
    /// </summary>
    int _requres;

    ConfigRecord task;

    // Use this for initialization
    void Awake()
    {
        task = ConfigCenter.instance.GetConfigTable("Task").GetRecord(InfoCenter.instance._playerInfo._currentTaskId);
    }

    void OnEnable()
    {
        // The task may have changed since the panel was last shown.
        task = ConfigCenter.instance.GetConfigTable("Task").GetRecord(InfoCenter.instance._playerInfo._currentTaskId);
        LoadContent();
    }

    // Update is called once per frame
    void Update()
    {
        ReloadProgress();
    }

    public void OnCloseButtonClick()
    {
        gameObject.SetActive(false);
    }

    public void ReloadProgress()
    {
        _value.text = InfoCenter.instance._playerInfo._currentTaskProgressCount.ToString() + "/" + _requres.ToString();
        // With progress 3 and _requres 10, the text reads "3/10", the slider gets 0.3, and the
        // claim button stays off until progress reaches 10.
        _progress.value = float.Parse(InfoCenter.instance._playerInfo._currentTaskProgressCount.ToString()) / float.Parse(_requres.ToString());
        if (InfoCenter.instance._playerInfo._currentTaskProgressCount >= _requres)
        {
            _getRewardButton.interactable = true;
        }
        else
        {
            _getRewardButton.interactable = false;
        }
    }

    public void LoadContent()
    {

        _requres = task.GetInteger("requires");
        // The description is a format string that takes the required count as argument {0}.
        _description.text = string.Format(task.GetString("description"), _requres);
        ReloadProgress();

        RewardType rewardType = (RewardType)task.GetInteger("reward_type");
        _rewardImage.sprite = RecordManager.instance.FindIconByRewardType(rewardType);
        if (rewardType == RewardType.DIAMOND)
        {
            _rewardCount.text = task.GetInteger("reward_count").ToString();
        }
        else if (rewardType == RewardType.GOLD)
        {
            // Gold rewards scale with the top level loot, so a reward_count of 150 gives 1.5 times
            // that loot. Reward types other than diamond and gold leave the count text as it was.
            _rewardCount.text = NumberPrinter.GetNumberDisplay(BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), task.GetInteger("reward_count") / 100.0f));
        }

        // Only one refresh is allowed until a reward is claimed, because claiming resets this
        // count to zero.
        if (InfoCenter.instance._playerInfo._taskRefreshCount >= 1)
        {
            _refreshButton.interactable = false;
        }
        else
        {
            _refreshButton.interactable = true;
        }
    }

    public void OnGetRewardButtonClick()
    {
        gameObject.SetActive(false);

        // Progress and the refresh count are reset before the next task is checked, so that task
        // starts at zero and can be refreshed again.
        InfoCenter.instance._playerInfo._currentTaskProgressCount = 0;
        InfoCenter.instance._playerInfo._taskGetReward = 1;
        InfoCenter.instance._playerInfo._taskRefreshCount = 0;
        InfoCenter.instance._playerInfo.Save();

        RecordManager.instance.CheckTask();

        // The task field still holds the claimed record, since only opening the panel and the refresh
        // handler replace it, so the reward granted matches the one shown.
        RewardType rewardType = (RewardType)task.GetInteger("reward_type");
        int rewardCount = task.GetInteger("reward_count");

        if (rewardType == RewardType.DIAMOND)
        {
            BonusManager.instance.GainDiamondReward(rewardCount);
        }
        else if (rewardType == RewardType.GOLD)
        {
            BonusManager.instance.GainGoldReward(BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), rewardCount / 100.0f).ToString());
        }
    }

    //刷新按钮点击
    public void OnRefreshButtonClick()
    {
        RecordManager.instance.RefreshTask();
        // Counting the refresh here makes the LoadContent call below disable the refresh button.
        InfoCenter.instance._playerInfo._taskRefreshCount++;
        InfoCenter.instance._playerInfo._currentTaskProgressCount = 0;
        InfoCenter.instance._playerInfo.Save();
        // The record was read when the panel opened; reading it again picks up whatever
        // _currentTaskId holds after RefreshTask.
        task = ConfigCenter.instance.GetConfigTable("Task").GetRecord(InfoCenter.instance._playerInfo._currentTaskId);

        LoadContent();
    }
}
