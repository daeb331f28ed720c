/*
 * Shows one achievement row: its name, description, progress text and slider, icon, and either a
 * reward preview or a cleared marker. Setting the id stores the manager's current record for that
 * id as the last displayed one, then loads the row. After that, each frame polls RecordManager: it
 * redraws progress when told to, and reloads the whole row while the achievement is not past its
 * last step.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour {

    [SerializeField] private GameObject _rewardContentPrefab;
    [SerializeField] private Slider _achivementProgressValue;
    [SerializeField] private GameObject _rewardClearPrefab;
    [SerializeField] private GameObject _rewardRoot;
    [SerializeField] private Text _achievementDetail;
    [SerializeField] private Text _achievementProgress;
    [SerializeField] private Text _achivementName;
    [SerializeField] private Image _iconImage;

    /// <summary>
    /// Instances built in Awake from the prefabs. LoadInfo shows one and hides the other, so they
    /// must exist before the id is set.
    /// </summary>
    private GameObject rewardClear;
    private GameObject reward;
    private AchievementData _configDataByStep;
    public RecordType _type;
    private int __id;
    public int _id
    {
        get
        {
            return __id;
        }
        set
        {
            __id = value;

            // The stored entry must exist before LoadInfo runs, because LoadInfo writes the
            // current requirement into element 2 of it.
            RecordManager.instance._lastDisplayedStepAndCount[__id] = RecordManager.instance.GetAchievementStepAndCount(__id);
            
            LoadInfo();
        }
    }

    void Awake()
    {
        rewardClear = Instantiate(_rewardClearPrefab.gameObject);
        reward = Instantiate(_rewardContentPrefab.gameObject);

        rewardClear.transform.SetParent(_rewardRoot.transform,false);
        reward.transform.SetParent(_rewardRoot.transform,false);
    }

    void Update() {
        if (RecordManager.instance.IsNeedRefreshItemProgress(__id))
        {
            // Element 1 of the stored record is shown as the count and element 2 as the divisor,
            // so a record of 3 against 10 sets the slider to 0.3.
            _achievementProgress.text = RecordManager.instance._lastDisplayedStepAndCount[__id][1].ToString() + "/" + _configDataByStep.requires.ToString();
            _achivementProgressValue.value = float.Parse(RecordManager.instance._lastDisplayedStepAndCount[__id][1].ToString()) / float.Parse(RecordManager.instance._lastDisplayedStepAndCount[__id][2].ToString());
        }

        // Past the last step no reload check runs, so the cleared marker stays in place.
        if (!_configDataByStep.isOverStep && RecordManager.instance.IsNeedReloadItemDataFromDB(__id))
        {
            LoadInfo();
        }
    }

    public void LoadInfo()
    {
        _configDataByStep = RecordManager.instance.GetItemDataByAchievementId(__id);

        _achivementName.text = _configDataByStep.name;
        _achievementDetail.text = string.Format(_configDataByStep.description, _configDataByStep.requires);

        if (_configDataByStep.isOverStep)
        {
            reward.SetActive(false);
            rewardClear.SetActive(true);
        }
        else
        {
            var rc = reward.GetComponent<RewardContent>();
            rc.setContent(_configDataByStep);
            reward.SetActive(true);
            rewardClear.SetActive(false);
        }

        RecordManager.instance._lastDisplayedStepAndCount[__id][2] = _configDataByStep.requires;
        var count = RecordManager.instance.GetAchivementCount(__id);

        _achievementProgress.text = count + "/" + _configDataByStep.requires;

        // Both values become floats through their string forms before dividing, so the slider gets
        // a fraction rather than an integer quotient.
        _achivementProgressValue.value = float.Parse(count.ToString()) / float.Parse(RecordManager.instance._lastDisplayedStepAndCount[__id][2].ToString());

        _iconImage.sprite = ResourceLoader.instance.GetAchievementIcon(_configDataByStep.icon);
    }
}
