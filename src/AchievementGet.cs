/*
 * Shows an achievement-unlocked popup. SetContent fills in the icons, the name with its tier and a
 * reward widget chosen by reward type, then slides the panel from its start position to screen
 * centre with iTween. When that move ends, OnDialogIn starts a stamp scale-in and a delayed slide
 * out to the mirrored position. OnDialogOut puts the panel back, grants rune, title or weapon
 * rewards and has RecordManager advance its completion queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementGet : MonoBehaviour
{
    [SerializeField]
    private GameObject _clear;

    [SerializeField]
    private Image AchievementIcon;

    [SerializeField]
    private Image AchievementRwardIcon;

    [SerializeField]
    private Text AchievmentName;

    [SerializeField]
    private Image _backGround;

    [SerializeField]
    private Text _count;
    
    [SerializeField]
    private Image _touXian;

    [SerializeField]
    private Image _runesAndWeapon;

    private RewardType _type;

    private string _rewardParam;

    private string _iconName;

    private int _step;

    private string _name;

    private Vector3 _initPos;

    private Vector3 _stayPos;

    private Vector3 _outPos;

    public bool isDisplaying = false;

    private void Awake()
    {
        _initPos = this.gameObject.transform.position;
        // Mirrors the start x across the screen width so the panel leaves on the opposite side;
        // for example, width 1080 and start x -300 give an exit x of 1380.
        _outPos = new Vector3(Screen.width - _initPos.x, _initPos.y, _initPos.z);
        // Screen.width / 2 is integer division, so an odd width is rounded down before it becomes
        // the centre x.
        _stayPos = new Vector3(Screen.width / 2, _initPos.y, _initPos.z);
        // The positions are captured before the panel is hidden, so they come from its placed
        // layout position.
        this.gameObject.SetActive(false);
    }

    public void SetContent(int achievementId,int step)
    {
        this.gameObject.SetActive(true);
        // The stamp stays hidden until SetClear runs after the slide-in ends.
        _clear.SetActive(false);
        GetContentDetail(achievementId,step);
        AchievementIcon.sprite = ResourceLoader.instance.GetAchievementIcon(_iconName);
        AchievementRwardIcon.sprite = RecordManager.instance.FindIconByRewardType(_type);
        // step is zero-based, so step 0 is shown as tier 1.
        AchievmentName.text = _name+"【"+(step+1).ToString()+"阶】";
        // Only HP, MONEY and DIAMOND show a numeric amount. Any reward type not listed in these
        // branches leaves the widgets as the previous popup set them.
        if(_type == RewardType.HP || _type == RewardType.MONEY || _type == RewardType.DIAMOND)
        {
            _touXian.gameObject.SetActive(false);
            _count.gameObject.SetActive(true);
            _count.text = NumberPrinter.GetNumberDisplay(_rewardParam);
            _runesAndWeapon.gameObject.SetActive(false);
        }else if(_type == RewardType.TITLE)
        {
            _runesAndWeapon.gameObject.SetActive(false);
            _touXian.gameObject.SetActive(true);
            _count.gameObject.SetActive(false);
        }else if(_type == RewardType.WEAPON || _type == RewardType.RUNE)
        {
            _runesAndWeapon.gameObject.SetActive(true);
            _runesAndWeapon.sprite = RecordManager.instance.FindIconByRewardType(_type);
            _touXian.gameObject.SetActive(false);
            _count.gameObject.SetActive(false);
        }
        StartCoroutine(SetDialogIn());
    }

    public void GetContentDetail(int id,int step)
    {
        ConfigRecord achievementRecord = RecordManager.instance.GetRecordByID(id);
        _name = achievementRecord.GetString("name");
        _iconName = achievementRecord.GetString("icon");
        // Index 1 of the item holds the reward type as an integer and index 2 holds its parameter.
        // int.Parse throws if the text is not numeric.
        _type = (RewardType)(int.Parse(RecordManager.instance.GetAchievementItem(step, achievementRecord)[1]));
        _rewardParam = RecordManager.instance.GetAchievementItem(step, achievementRecord)[2];
    }

    private IEnumerator SetDialogIn()
    {
        yield return new WaitForEndOfFrame();
        // When the move completes, iTween calls OnDialogIn by name on this object.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", _stayPos, "time", 1.2, "oncomplete", "OnDialogIn", "oncompletetarget", gameObject, "oncompleteparams", this.gameObject.name, "easetype", iTween.EaseType.easeOutElastic));
    }

    private void OnDialogIn()
    {
        StartCoroutine(SetDialogOut());
        StartCoroutine(SetClear());
    }

    private void OnDialogOut()
    {
        gameObject.transform.position = _initPos;
        isDisplaying = false;
        this.gameObject.SetActive(false);
        // Only these three types are granted here, and _rewardParam is parsed as their integer
        // argument. HP, MONEY and DIAMOND are not granted by this class.
        if (_type == RewardType.RUNE || _type == RewardType.TITLE || _type == RewardType.WEAPON)
        {
            BonusManager.instance.GainSpecialReward(_type, int.Parse(_rewardParam));
        }
        // This runs after the panel is hidden and reset, so the next queued popup can start from
        // the initial position.
        RecordManager.instance.UpdateCompleteMessageQueue();
    }

    private IEnumerator SetClear()
    {
        yield return new WaitForEndOfFrame();
        _clear.SetActive(true);
        // ScaleFrom starts the stamp at 4x and shrinks it to its own scale over 0.8 seconds.
        iTween.ScaleFrom(_clear, iTween.Hash("scale", new Vector3(4f, 4f,1f), "time", 0.8f, "easetype", iTween.EaseType.easeInQuint));
    }

    private IEnumerator SetDialogOut()
    {
        yield return new WaitForEndOfFrame();
        // The 1.2 second delay holds the panel at the centre before a 1 second linear exit.
        iTween.MoveTo(this.gameObject, iTween.Hash("delay",1.2f,"position", _outPos, "time", 1f, "oncomplete", "OnDialogOut", "oncompletetarget", gameObject, "oncompleteparams", this.gameObject.name, "easetype", iTween.EaseType.linear));
    }
}
