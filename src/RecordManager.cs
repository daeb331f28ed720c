/*
 * Tracks achievement progress and one daily task for the player. Game events arrive through the
 * On... methods, which raise counters on InfoCenter's achievement info and then run
 * CheckAchievementGet for the matching RecordType. That method compares each unfinished
 * achievement's current stage requirement with its counter, advances the step, grants gold or
 * diamonds and queues a completion popup. The two popup queues show one entry at a time, gated by
 * their UI scripts' isDisplaying flags. Awake must run before any event, since it builds the
 * lookup tables and then runs CheckTask. Update saves both info objects about once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RecordManager : MonoBehaviour
{
    #region for achievament
    // Referdce
    public static RecordManager instance;
    [SerializeField]
    private GameObject _aquireNotification;
    [SerializeField]
    private GameObject _completeMessage;
    [SerializeField]
    private GameObject _taskButton;
    [SerializeField]
    private Sprite _goldIcon;
    [SerializeField]
    private Sprite _diamondIcon;
    [SerializeField]
    private Sprite _titleIcon;
    [SerializeField]
    private Sprite _weaponIcon;
    [SerializeField]
    private Sprite _runesIcon;
    // Achievement dictionary
    private Dictionary<RecordType, List<ConfigRecord>> _achievementsDicByType = new Dictionary<RecordType, List<ConfigRecord>>();
    /// <summary>
    /// Maps the row order used in Awake's loop (0 to achievement_count - 1) to its record;
    /// GetRecordByID reads it.
    /// </summary>
    private Dictionary<int, ConfigRecord> _achievementDicByOrder = new Dictionary<int, ConfigRecord>();

    // Record should display data
    public int[][] _lastDisplayedStepAndCount;

    // Fever count
    private int _currentFeverLevel = -1;
    /// <summary>
    /// When the current fever level was entered; the gap to the next level change is credited to
    /// that level.
    /// </summary>
    private DateTime startDateTime;

    // Achivement reward data
    private Queue<AchivementRewardData> _achievementCompleteQueue = new Queue<AchivementRewardData>();
    /// <summary>
    /// Acquire popups queued by PushAquireDialog, shown one at a time.
    /// </summary>
    public Queue<Aquire> _aquireQueue = new Queue<Aquire>();

    // Shortcut
    private PlayerInfo _infoShortcut;
    private ConfigTable _titleTable;
    private AchievementGet _achievmentGetScript;
    private AcquireNodification _aquireScript;

    /// <summary>
    /// Starts equal to _saveInterval so the first Update saves at once, then saves roughly once per
    /// second.
    /// </summary>
    private float _timeSinceLastSave = 1.0f;
    private float _saveInterval = 1.0f;

    void Awake()
    {
        instance = this;
        // Awake reads the InfoCenter and ConfigCenter instances, so both must already be set when
        // this component wakes.
        _infoShortcut = InfoCenter.instance._playerInfo;

        // Create config tables
        ConfigTable achievementTable = ConfigCenter.instance.GetConfigTable("Achievement");
        // Rows 0 to achievement_count - 1 are read from the Achievement table, so the table must
        // supply a record for each of them.
        _lastDisplayedStepAndCount = new int[(int)ConfigCenter.instance.GetCommonConfig("achievement_count")][];
        for (int i = 0; i < (int)ConfigCenter.instance.GetCommonConfig("achievement_count"); i++)
        {
            ConfigRecord record = achievementTable.GetRecord(i);
            _achievementDicByOrder[i] = record;
            int type = record.GetInteger("type");
            List<ConfigRecord> recordList;
            // The first record of a type creates its list and later ones append, keeping table
            // order, which is the order CheckAchievementGet walks them in.
            if (!_achievementsDicByType.TryGetValue((RecordType)type, out recordList))
            {
                recordList = new List<ConfigRecord>();
                _achievementsDicByType[(RecordType)type] = recordList;
            }
            recordList.Add(record);
            // Starting at zero makes the first IsNeed... query report a change as soon as the step
            // or the count is above zero.
            _lastDisplayedStepAndCount[i] = new int[3];
            _lastDisplayedStepAndCount[i][0] = 0;
            _lastDisplayedStepAndCount[i][1] = 0;
            _lastDisplayedStepAndCount[i][2] = 0;
        }

        int titleRecordCount = (int)ConfigCenter.instance.GetCommonConfig("title_count");
        _titleTable = ConfigCenter.instance.GetConfigTable("Title");

        // The popup objects must carry these components, since the queue methods read and set
        // their isDisplaying flags.
        _achievmentGetScript = _completeMessage.GetComponent<AchievementGet>();
        _aquireScript = _aquireNotification.GetComponent<AcquireNodification>();
        // Runs the daily task check at start-up, after _infoShortcut is set, which CheckTask
        // reads.
        CheckTask();
    }

    void Update()
    {
        _timeSinceLastSave += Time.deltaTime;
        // Saving on a timer persists counters that some event methods change without saving, such
        // as kill counts, fever counts and task progress.
        if (_timeSinceLastSave >= _saveInterval)
        {
            InfoCenter.instance._achievementInfo.Save();
            _infoShortcut.Save();
            _timeSinceLastSave = 0.0f;
        }
    }

    /// <summary>
    /// Advances one achievement to its next stage and saves at once; id indexes _steps, so it must
    /// be within that array.
    /// </summary>
    public void AddStep(int id)
    {
        InfoCenter.instance._achievementInfo._steps[id]++;
        InfoCenter.instance._achievementInfo.Save();
    }

    #region Achievement events

    /// <summary>
    /// Every kill raises slot 0 of _monster_dead_count, then slots for how it happened: touch kills
    /// count under KillByClick and others under slot 3, and slot 5 only counts touch kills with no
    /// weapon. Task progress is counted for click, boss and weapon-type kills. One
    /// MOUNSTER_DEAD_COUNT check covers all slots, since each record reads its own slot through
    /// type_param.
    /// </summary>
    public void OnMonsterKilled(bool isBoss, bool isKilledByTouch = false, WeaponType type = WeaponType.NoWeapon)
    {
        // The fever level is read first, so a kill during level 2 also lands in slot 4.
        int feverLevel = FeverManager.instance.GetFeverLevel();

        InfoCenter.instance._achievementInfo._monster_dead_count[0]++;
        if (isKilledByTouch)
        {
            InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick]++;
            DoKillTask(KillMonsterType.KillByClick);
        }
        else
        {
            InfoCenter.instance._achievementInfo._monster_dead_count[3]++;
        }
        if (isBoss)
        {
            InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillBoss]++;
            DoKillTask(KillMonsterType.KillBoss);
        }
        if (type == WeaponType.NoWeapon && isKilledByTouch)
        {
            InfoCenter.instance._achievementInfo._monster_dead_count[5]++;
        }
        if (type == WeaponType.Far)
        {
            DoKillTask(KillMonsterType.KillByFarWeapon);
        }
        else if (type == WeaponType.Long)
        {
            DoKillTask(KillMonsterType.KillByLongWeapon);
        }
        else if (type == WeaponType.Heavy)
        {
            DoKillTask(KillMonsterType.KillByHeavyWeapon);
        }
        else if (type == WeaponType.Light)
        {
            DoKillTask(KillMonsterType.KillByLightWeapon);
        }
        if (feverLevel == 2)
        {
            InfoCenter.instance._achievementInfo._monster_dead_count[4]++;
        }

        CheckAchievementGet(RecordType.MOUNSTER_DEAD_COUNT);
    }

    /// <summary>
    /// The clear level itself lives in player info and is read directly by the LEVEL case, so only
    /// the check and the task count run here.
    /// </summary>
    public void OnLevelAdded()
    {
        CheckAchievementGet(RecordType.LEVEL);
        DoRushLevelTask();
    }

    public void OnCombosAchievement(int combo_current)
    {
        // Only a new best combo is stored and checked; an equal or lower combo does nothing.
        if (combo_current > InfoCenter.instance._achievementInfo._combos_max)
        {
            InfoCenter.instance._achievementInfo._combos_max = combo_current;
            CheckAchievementGet(RecordType.COMBO);
        }
    }

    /// <summary>
    /// Counts each entry into a level and, on a change of level, credits the seconds spent in the
    /// old one. Example: level 1 at 0 s starts the timer; level 2 at 12.4 s credits 12 s to level 1
    /// and restarts the timer; a repeat call for level 2 only raises its count.
    /// </summary>
    public void OnFeverAchieveLevel(int level)
    {
        InfoCenter.instance._achievementInfo._fever_count[level]++;
        
        if (_currentFeverLevel != level) 
        {
			if (_currentFeverLevel == -1)
            {
                startDateTime = DateTime.Now;
			} 
            else 
            {
                DateTime nowDateTime = DateTime.Now;
                TimeSpan ts = nowDateTime - startDateTime;
                double totalTime = ts.TotalSeconds;
                // Math.Round with no mode rounds halves to even, so 12.5 s counts as 12 and 13.5 s
                // as 14.
                int elapsedSeconds = (int)Math.Round(totalTime,0);
                // The elapsed time is credited to the level just left.
                OnFeverLastInLevel(_currentFeverLevel, elapsedSeconds);
                CheckAchievementGet(RecordType.FEEVER_LAST);
                startDateTime = nowDateTime;
            }
			_currentFeverLevel = level;
		}

        CheckAchievementGet(RecordType.FEVERE_LEVEL);
    }

    /// <summary>
    /// Adds the seconds to that level's total and counts the same seconds toward the daily task
    /// when it is a matching fever-duration task.
    /// </summary>
    public void OnFeverLastInLevel(int level, int lastTime)
    {
        InfoCenter.instance._achievementInfo._fever_last_time[level] += lastTime;
        DoFeverLastInFeverTask(level, lastTime);
        CheckAchievementGet(RecordType.FEEVER_LAST);
    }

    public void OnHeroCreate()
    {
        InfoCenter.instance._achievementInfo._hero_creat_count++;
        CheckAchievementGet(RecordType.HERO);
    }

    public void OnChangeMoney()
    {
        // Counts money purchases by times, not by amount, then saves and checks.
        InfoCenter.instance._achievementInfo._buy_money_times++;
        InfoCenter.instance._achievementInfo.Save();
        CheckAchievementGet(RecordType.MONEY_CHANGE);
    }

    public void OnDiamondExpense(int diamond)
    {
        // Adds the amount spent, so DIAMOND achievements compare a running total rather than a
        // number of purchases.
        InfoCenter.instance._achievementInfo._diamond_expense += diamond;
        InfoCenter.instance._achievementInfo.Save();
        CheckAchievementGet(RecordType.DIAMOND);
    }

    public void OnLottoryOver()
    {
        InfoCenter.instance._achievementInfo._lottory_times++;
        InfoCenter.instance._achievementInfo.Save();
        CheckAchievementGet(RecordType.LOTTORY);
    }

    /// <summary>
    /// Task progress is counted before the counters change; type and wClass index the count arrays
    /// directly, so both must be in range.
    /// </summary>
    public void OnWeaponGot(WeaponType type, WeaponClass wClass)
    {
        DoColectWeaponTask(type);
        InfoCenter.instance._achievementInfo._weapon_count_type[(int)type]++;
        InfoCenter.instance._achievementInfo._weapon_count_class[(int)wClass]++;
        // The All slot is the running total of weapons of any type.
        InfoCenter.instance._achievementInfo._weapon_count_type[(int)WeaponType.All]++;
        InfoCenter.instance._achievementInfo.Save();
        CheckAchievementGet(RecordType.WEAPON_TYPE);
        CheckAchievementGet(RecordType.WEAPON_CLASS);
    }

    /// <summary>
    /// runeId is not read; the RUNE check asks RuneManager for the highest rune level instead.
    /// </summary>
    public void OnGetRune(int runeId = -1)
    {
        CheckAchievementGet(RecordType.RUNE);
    }

    /// <summary>
    /// For each achievement of this type with stages left, parses its current stage's requirement
    /// and reward from achievement_item and compares the requirement with the counter the type
    /// tracks (typeParam picks the slot for array counters). On success it queues the popup,
    /// advances the step and grants gold or diamonds. Only one stage per record advances per call.
    /// Example: stages requiring 10 then 50, step 0 and 60 kills clear stage 0 only; 50 is tested
    /// on the next kill.
    /// </summary>
    private void CheckAchievementGet(RecordType type)
    {
        if (!_achievementsDicByType.ContainsKey(type))
        {
            return;
        }
        bool isFinished = false;
        AchievementInfo achievementInfo = InfoCenter.instance._achievementInfo;

        // Bind the action will call this function and change the step of achievementInfo
        foreach (var bindedRecord in _achievementsDicByType[type])
        {
            int id = bindedRecord.GetInteger("id");
            int currentStep = achievementInfo._steps[id];
            int stageCount = bindedRecord.GetInteger("require_sum");
            // A record whose step has reached require_sum is done; skipping it keeps
            // GetAchievementItem from reading a stage past the list.
            if (currentStep >= stageCount)
            {
                continue;
            }

            string name = bindedRecord.GetString("name");
            int typeParam = bindedRecord.GetInteger("type_param");
            string iconName = bindedRecord.GetString("icon");

            // Each stage is requirement@reward type@reward count; the count stays a string because
            // gold is passed on as text while diamonds are parsed to int.
            int requireForLevelUp = Int32.Parse(GetAchievementItem(currentStep, bindedRecord)[0]);
            RewardType rewardType = (RewardType)(Int32.Parse(GetAchievementItem(currentStep, bindedRecord)[1]));
            string rewardCount = GetAchievementItem(currentStep, bindedRecord)[2];

            switch (type)
            {
                case RecordType.LEVEL:
                    if (InfoCenter.instance._playerInfo._currentClearLevel >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.MOUNSTER_DEAD_COUNT:
                    if (InfoCenter.instance._achievementInfo._monster_dead_count[typeParam] >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.COMBO:
                    if (InfoCenter.instance._achievementInfo._combos_max >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.FEVERE_LEVEL:
                    if (InfoCenter.instance._achievementInfo._fever_count[typeParam] >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.FEEVER_LAST:
                    if (InfoCenter.instance._achievementInfo._fever_last_time[typeParam] >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.HERO:
                    if (InfoCenter.instance._achievementInfo._hero_creat_count >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.MONEY_CHANGE:
                    if (InfoCenter.instance._achievementInfo._buy_money_times >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.DIAMOND:
                    if (InfoCenter.instance._achievementInfo._diamond_expense >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.LOTTORY:
                    if (InfoCenter.instance._achievementInfo._lottory_times >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.WEAPON_TYPE:
                    if (InfoCenter.instance._achievementInfo._weapon_count_type[typeParam] >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.WEAPON_CLASS:
                    if (InfoCenter.instance._achievementInfo._weapon_count_class[typeParam] >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                case RecordType.RUNE:
                    if (RuneManager.instance.GetHighestLevel() >= requireForLevelUp)
                    {
                        isFinished = true;
                    }
                    break;
                default:
                    break;
            }
            if (isFinished)
            {
                // The popup gets the step before it advances, which is the index of the stage just
                // cleared.
                PushCompleteDialog(id, currentStep);
                AddStep(id);
                if (rewardType == RewardType.MONEY)
                {
                    BonusManager.instance.GainGoldReward(rewardCount);
                }
                else if (rewardType == RewardType.DIAMOND)
                {
                    BonusManager.instance.GainDiamondReward(Int32.Parse(rewardCount));
                }
                // The flag is declared outside the loop, so it is cleared here to keep the next
                // record from inheriting a success.
                isFinished = false;
            }
        }
    }
    #endregion

    #region Achievement complete diaglog
    /// <summary>
    /// Queues the cleared stage and tries to show it at once; if a popup is already up, it waits in
    /// the queue.
    /// </summary>
    public void PushCompleteDialog(int id, int step)
    {
        AchivementRewardData data = new AchivementRewardData();
        data.achievementId = id;
        data.achievementStep = step;
        _achievementCompleteQueue.Enqueue(data);
        UpdateCompleteMessageQueue();
    }

    public void PushAquireDialog(Sprite icon, string descriptions, Sprite frame = null)
    {
        Aquire aquire = new Aquire();
        aquire.icon = icon;
        aquire.descripiont = descriptions;
        aquire.frame = frame;
        _aquireQueue.Enqueue(aquire);
        UpdateAquireQueur();
    }


    /// <summary>
    /// Shows the next queued entry only when no acquire popup is on screen and marks it as
    /// displaying, so further calls leave the queue alone; an empty queue or a busy popup returns
    /// with no change.
    /// </summary>
    public void UpdateAquireQueur()
    {
        if (_aquireQueue.Count > 0 && !_aquireScript.isDisplaying)
        {
            _aquireScript.isDisplaying = true;
            Aquire aquire = _aquireQueue.Dequeue();
            _aquireNotification.SetActive(true);
            _aquireScript.SetContent(aquire.descripiont, aquire.icon, aquire.frame);
        }
    }

    /// <summary>
    /// Same one-at-a-time rule for completion popups: it must be called again once isDisplaying is
    /// false to show the next entry.
    /// </summary>
    public void UpdateCompleteMessageQueue()
    {
        if (_achievementCompleteQueue.Count > 0 && !_achievmentGetScript.isDisplaying)
        {
            _achievmentGetScript.isDisplaying = true;
            AchivementRewardData data = _achievementCompleteQueue.Dequeue();
            _completeMessage.SetActive(true);
            _achievmentGetScript.SetContent(data.achievementId, data.achievementStep);
        }
    }
    #endregion

    #region Titles
    /// <summary>
    /// A title counts as owned when its slot in _titles equals 1; the list holds slot indices in
    /// ascending order and is empty if none are owned.
    /// </summary>
    public List<int> GetTitlesHadGot()
    {
        List<int> ret = new List<int>();
        for (int i = 0; i < InfoCenter.instance._achievementInfo._titles.Length; ++i)
        {
            if (InfoCenter.instance._achievementInfo._titles[i] == 1)
            {
                ret.Add(i);
            }
        }
        return ret;
    }

    public string GetTitle(int id)
    {
        // id is a row of the Title table loaded in Awake.
        return _titleTable.GetRecord(id).GetString("name");
    }
    #endregion

    #region Reward Item description
    public Sprite FindIconByRewardType(RewardType type)
    {
        // Gold is the fallback icon for any reward type not listed below.
        Sprite ret = _goldIcon;
        switch (type)
        {
            case RewardType.WEAPON:
                ret = _weaponIcon;
                break;
            case RewardType.RUNE:
                ret = _runesIcon;
                break;
            case RewardType.MONEY:
                ret = _goldIcon;
                break;
            case RewardType.DIAMOND:
                ret = _diamondIcon;
                break;
            case RewardType.TITLE:
                ret = _titleIcon;
                break;
            default:
                break;
        }
        return ret;
    }
    #endregion

    #region Instence achievement
    public int GetAchievementStep(int id)
    {
        return InfoCenter.instance._achievementInfo._steps[id];
    }

    /// <summary>
    /// [0] is the saved step, [1] the live counter from GetAchivementCount and [2] is always 0.
    /// </summary>
    public int[] GetAchievementStepAndCount(int id)
    {
        int[] retArray = new int[3];
        retArray[0] = GetAchievementStep(id);
        retArray[1] = GetAchivementCount(id);
        retArray[2] = 0;
        return retArray;
    }

    /// <summary>
    /// Reads the same counter that CheckAchievementGet tests for this achievement's type, so the
    /// progress shown matches the completion check; a type without a case gives 0.
    /// </summary>
    public int GetAchivementCount(int id)
    {
        AchievementInfo info = InfoCenter.instance._achievementInfo;
        int count = 0;
        int typeParam = GetRecordByID(id).GetInteger("type_param");
        switch (GetAchievementTypeById(id))
        {
            case RecordType.LEVEL:
                count = InfoCenter.instance._playerInfo._currentClearLevel;
                break;
            case RecordType.MOUNSTER_DEAD_COUNT:
                count = info._monster_dead_count[typeParam];
                break;
            case RecordType.COMBO:
                count = info._combos_max;
                break;
            case RecordType.FEVERE_LEVEL:
                count = info._fever_count[typeParam];
                break;
            case RecordType.FEEVER_LAST:
                count = info._fever_last_time[typeParam];
                break;
            case RecordType.HERO:
                count = info._hero_creat_count;
                break;
            case RecordType.MONEY_CHANGE:
                count = info._buy_money_times;
                break;
            case RecordType.DIAMOND:
                count = info._diamond_expense;
                break;
            case RecordType.LOTTORY:
                count = info._lottory_times;
                break;
            case RecordType.WEAPON_TYPE:
                count = info._weapon_count_type[typeParam];
                break;
            case RecordType.WEAPON_CLASS:
                count = info._weapon_count_class[typeParam];
                break;
            case RecordType.RUNE:
                count = RuneManager.instance.GetHighestLevel();
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// Returns true once per rise of the counter and stores the new value, so repeated calls
    /// without progress return false; a counter that drops is never reported.
    /// </summary>
    public bool IsNeedRefreshItemProgress(int id)
    {
        if (_lastDisplayedStepAndCount[id][1] < GetAchivementCount(id))
        {
            _lastDisplayedStepAndCount[id][1] = GetAchivementCount(id);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same one-shot rule for the saved step, signalling that the item's stage, and with it the
    /// requirement and reward, has changed.
    /// </summary>
    public bool IsNeedReloadItemDataFromDB(int id)
    {
        if (_lastDisplayedStepAndCount[id][0] < GetAchievementStep(id))
        {
            _lastDisplayedStepAndCount[id][0] = GetAchievementStep(id);
            return true;
        }
        return false;
    }

    public RecordType GetAchievementTypeById(int id)
    {
        ConfigRecord bindedRecord = GetRecordByID(id);
        return (RecordType)bindedRecord.GetInteger("type");
    }

    /// <summary>
    /// Builds display data for one achievement; when every stage is cleared it shows the last stage
    /// instead of reading past the list. Example: require_sum 3 and step 3 give isOverStep true and
    /// stage index 2.
    /// </summary>
    public AchievementData GetItemDataByAchievementId(int id)
    {
        ConfigRecord bindedRecord = GetRecordByID(id);
        AchievementData ret = new AchievementData();
        ret.id = bindedRecord.GetInteger("id");
        ret.name = bindedRecord.GetString("name");
        ret.icon = bindedRecord.GetString("icon");
        ret.description = bindedRecord.GetString("description");
        ret.require_sum = bindedRecord.GetInteger("require_sum");
        int currentStep = InfoCenter.instance._achievementInfo._steps[id];
        if (currentStep >= ret.require_sum)
        {
            ret.isOverStep = true;
            ret.requires = Int32.Parse(GetAchievementItem(currentStep - 1, bindedRecord)[0]);
            ret.reward_type = Int32.Parse(GetAchievementItem(currentStep - 1, bindedRecord)[1]);
            ret.reward_count = GetAchievementItem(currentStep - 1, bindedRecord)[2];
        }
        else
        {
            ret.isOverStep = false;
            ret.requires = Int32.Parse(GetAchievementItem(currentStep, bindedRecord)[0]);
            ret.reward_type = Int32.Parse(GetAchievementItem(currentStep, bindedRecord)[1]);
            ret.reward_count = GetAchievementItem(currentStep, bindedRecord)[2];
        }
        return ret;
    }

    // Return a string array that contain step require, reward type and reward count
    public string[] GetAchievementItem(int step, ConfigRecord record)
    {
        // achievement_item holds stages separated by ';', each with fields separated by '@'; step
        // picks the stage and its first three fields are returned, so step must be below the stage
        // count and each stage needs at least three fields.
        string info = record.GetString("achievement_item");
        char[] splitter1 = { ';' };
        string[] stepList = info.Split(splitter1);
        char[] splitter2 = { '@' };
        string[] retString = stepList[step].Split(splitter2);
        string[] retArray = new string[3];
        retArray[0] = retString[0];
        retArray[1] = retString[1];
        retArray[2] = retString[2];
        return retArray;
    }

    public ConfigRecord GetRecordByID(int id)
    {
        // id is the load order from Awake; an id that was not loaded makes the dictionary indexer
        // throw KeyNotFoundException.
        return _achievementDicByOrder[id];
    }
    #endregion
    #endregion

    #region for tasks

    /// <summary>
    /// New day, or no task and no reward state, rolls a fresh task and resets the refresh counter
    /// and the progress.
    /// </summary>
    public void CheckTask()
    {
        if (System.DateTime.Now.Date != _infoShortcut._leftTime.Date || (_infoShortcut._currentTaskId == -1 && _infoShortcut._taskGetReward == -1))
        {
            RefreshTask();
            _infoShortcut._taskRefreshCount = 0;
            _infoShortcut._currentTaskProgressCount = 0;
        }

        // With a task set, the button hides once its reward was taken (value 1) and shows
        // otherwise; with no task the button is left as it is.
        if (_infoShortcut._currentTaskId != -1)
        {
            if (_infoShortcut._taskGetReward == 1)
            {
                _taskButton.SetActive(false);
            }
            else
            {
                _taskButton.SetActive(true);
            }
        }
        // Saves even when nothing changed, so a reset above persists before the next autosave.
        _infoShortcut.Save();
    }

    public void RefreshTask()
    {
        int maxTaskNum = (int)ConfigCenter.instance.GetCommonConfig("task_count");
        System.Random random = new System.Random();
        // Next excludes its upper bound, so task_count 5 gives ids 0 to 4; Math.Max keeps a
        // negative count from throwing, and a count of 0 yields id 0.
        _infoShortcut._currentTaskId = random.Next(0, Math.Max(maxTaskNum, 0));
        // -1 marks the new task as not yet rewarded, the state in which CheckTask shows the
        // button.
        _infoShortcut._taskGetReward = -1;
        _infoShortcut.Save();
    }

    private void DoRushLevelTask()
    {
        DoTask(RecordType.LEVEL);
    }

    private void DoKillTask(KillMonsterType killType)
    {
        DoTask(RecordType.MOUNSTER_DEAD_COUNT, (int)killType);
    }

    public void DoFeverLastInFeverTask(int level, int seconds)
    {
        DoTask(RecordType.FEEVER_LAST, level, seconds);
    }

    public void DoColectWeaponTask(WeaponType type)
    {
        DoTask(RecordType.WEAPON_TYPE, (int)type);
    }

    /// <summary>
    /// Counts progress toward the current task when the event matches its type. Timed events
    /// (second not -1) must match type_param exactly and add their seconds; other events add one,
    /// and a type_param of -1 matches any task param. Example: a WEAPON_TYPE task with param 2
    /// gains one when a type-2 weapon is got; a LEVEL event passes -1 and counts for any LEVEL
    /// task.
    /// </summary>
    void DoTask(RecordType type, int type_param = -1, int second = -1)
    {
        // Reads the Task table on every call using the stored task id, so a task id must already
        // be set, which CheckTask in Awake provides.
        ConfigRecord currentTask = ConfigCenter.instance.GetConfigTable("Task").GetRecord(_infoShortcut._currentTaskId);
        RecordType currentType = (RecordType)currentTask.GetInteger("type");
        int currentTypeParam = currentTask.GetInteger("type_param");
        if (second != -1)
        {
            if (type == currentType && type_param == currentTypeParam)
            {
                _infoShortcut._currentTaskProgressCount += second;
            }
        }
        else
        {
            if (type == currentType && (type_param == currentTypeParam || type_param == -1))
            {
                _infoShortcut._currentTaskProgressCount++;
            }
        }
    }
    #endregion
}

/// <summary>
/// Display data filled by GetItemDataByAchievementId; when isOverStep is true every stage is
/// cleared and the requirement and reward fields describe the last stage.
/// </summary>
public class AchievementData
{
    public int id;
    public RecordType type;
    public string name;
    public string type_param;
    public int require_sum;
    public int requires;
    public int reward_type;
    public string reward_count;
    public string icon;
    public string description;
    public bool isOverStep;
}

/// <summary>
/// Queue entry naming the achievement and the index of the stage just cleared, as passed to the
/// completion popup.
/// </summary>
public class AchivementRewardData
{
    public int achievementId;
    public int achievementStep;
}

/// <summary>
/// Queue entry for one acquire popup; frame may be null.
/// </summary>
public class Aquire
{
    public Sprite icon;
    public string descripiont;
    public Sprite frame;
}
