/*
 * Shop card for the egg lottery. Start reads the diamond price from common config and shows it,
 * and the buy button opens ConfirmDialog in lottery mode. While enabled, the card follows
 * PlayerManager's diamond-change event and enables the buy button only when the player has at
 * least the price.
 */
using UnityEngine;
using UnityEngine.UI;
using BigIntegerLibrary;

public class ShopItemEgg : MonoBehaviour
{
    [SerializeField]
    private Image _frame;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _cost;
    [SerializeField]
    private Button _buyButton;
    [SerializeField]
    private GameObject _messageDialog;

    private int _diamondCount;
    private PlayerManager.CurrencyChangeCallback _diamondChangeLotteryCallback;

    private void Awake()
    {
        // Stored once so OnDisable removes the same delegate instance that OnEnable added; a fresh
        // lambda would not unsubscribe.
        _diamondChangeLotteryCallback = () =>
        {
            CheckAffordable();
        };
    }

    private void Start()
    {
        LoadInfo();
    }

    private void OnEnable()
    {
        PlayerManager.instance.OnDiamondChanged += _diamondChangeLotteryCallback;
        // On the first enable this runs before Start loads the price, while _diamondCount is still
        // 0, so the button starts enabled until LoadInfo checks again.
        CheckAffordable();
    }

    private void OnDisable()
    {
        PlayerManager.instance.OnDiamondChanged -= _diamondChangeLotteryCallback;
    }

    public void CheckAffordable()
    {
        // An equal balance is enough: with a price of 50, a balance of 50 enables the button and
        // 49 disables it.
        if (_diamondCount > InfoCenter.instance._playerInfo._diamond)
        {
            _buyButton.interactable = false;
        }
        else
        {
            _buyButton.interactable = true;
        }
    }

    public void LoadInfo()
    {
        _diamondCount = (int)ConfigCenter.instance.GetCommonConfig("lottery_need_diamond");
        _cost.text = _diamondCount.ToString();
        _frame.sprite = ResourceLoader.instance.GetWeaponFrame((int)WeaponClass.Myth);

        CheckAffordable();
    }

    public void OnBuyButtonClick()
    {
        _messageDialog.GetComponent<ConfirmDialog>().SetMessage(ConfirmType.Lottory);
        _messageDialog.SetActive(true);
    }
}
