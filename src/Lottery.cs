/*
 * Drives the egg reward panel. Each enable draws a reward from BonusManager.GetEggBonus and shows
 * that reward's icon. The reward is credited only in OnCloseLottery, and only after OnEggOpen has
 * marked the egg as opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lottery : MonoBehaviour
{
    [SerializeField]
    private Image _reward;
    [SerializeField]
    private GameObject _lotterPanel;

    private Animator anim;
    private RewardType _type;
    private int _param;
    private bool canClose;

    private void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // Reset on every enable so a new draw cannot be closed before its egg opens.
        canClose = false;
        // The reward is fixed before any animation plays. _param is passed as the amount for gold
        // and diamonds, and as a weapon record id or rune id otherwise.
        _type = BonusManager.instance.GetEggBonus(out _param);
        //金币
        if(_type == RewardType.GOLD || _type == RewardType.DIAMOND)
        {
            _reward.sprite = RecordManager.instance.FindIconByRewardType(_type);
        }
        else if(_type == RewardType.TITLE)
        {
            _reward.sprite = RecordManager.instance.FindIconByRewardType(_type);
        }
        else if(_type == RewardType.WEAPON)
        {
            ConfigRecord record = ConfigCenter.instance.GetConfigTable("Weapon").GetRecord(_param);
            _reward.sprite = ResourceLoader.instance.GetWeaponIcon(record.GetString("icon"));
        }
        else if(_type == RewardType.RUNE)
        {
            _reward.sprite = RuneManager.instance.GetRuneSpirte(_param);
        }
    }

    public void OnEggOpen()
    {
        // Until this runs, OnCloseLottery ignores clicks.
        canClose = true;
    }

    public void OnEndOpen()
    {
        anim.SetTrigger("idle");
    }

    public void OnCloseLottery()
    {
        if(canClose)
        {
            _lotterPanel.SetActive(false);
            if (_type == RewardType.DIAMOND)
            {
                BonusManager.instance.GainDiamondReward(_param);
            }
            else if (_type == RewardType.GOLD)
            {
                BonusManager.instance.GainGoldReward(_param.ToString());
            }
            else
            {
                // Every type other than gold and diamond, including title, weapon and rune, goes
                // through GainSpecialReward with the drawn param.
                BonusManager.instance.GainSpecialReward(_type, _param);
            }
        }
    }
}
