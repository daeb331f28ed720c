/*
 * Shop card that trades diamonds for gold. Each enable reads the diamond price and the gold
 * multiplier from common config, computes the gold offered from the top tower level's loot, and
 * shows both. While enabled it follows PlayerManager's diamond-change event, keeping the buy
 * button enabled only when the player has enough diamonds. The button opens ConfirmDialog in gold
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;
using BigIntegerLibrary;

public class ShopItemGold : MonoBehaviour
{
    [SerializeField]
    private Image _frame;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _needDiamond;
    [SerializeField]
    private Button _buyButton;
    [SerializeField]
    private GameObject _messageDialog;

    private PlayerManager.CurrencyChangeCallback _diamondChangeBuyGoldCallback;

    private int _diamondCount;
    private BigInteger _addGold;

    private void Awake()
    {
        // Held in a field so OnDisable removes the same delegate that OnEnable added.
        _diamondChangeBuyGoldCallback = () =>
        {
            CheckAffordable();
        };
    }

    private void OnEnable()
    {
        PlayerManager.instance.OnDiamondChanged += _diamondChangeBuyGoldCallback;
        // LoadInfo runs on every enable, so the offer follows tower progress each time the card
        // reappears.
        LoadInfo();
    }

    private void OnDisable()
    {
        PlayerManager.instance.OnDiamondChanged -= _diamondChangeBuyGoldCallback;
    }

    public void LoadInfo()
    {
        _diamondCount = (int)ConfigCenter.instance.GetCommonConfig("change_gold_need_diamond");
        float mult = (float)ConfigCenter.instance.GetCommonConfig("change_gold_magnification");
        // ConfirmDialog.DoGoldBuy recomputes this with the same config keys, so the shown and
        // granted amounts match unless tower loot changes in between.
        _addGold = BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), mult);
        string text = StringConst.purchers + NumberPrinter.GetNumberDisplay(_addGold) + StringConst.gold;
        _frame.sprite = ResourceLoader.instance.GetWeaponFrame((int)WeaponClass.Myth);
        _needDiamond.text = _diamondCount.ToString();
        _title.text = text;

        CheckAffordable();
    }

    public void CheckAffordable()
    {
        if (_diamondCount > InfoCenter.instance._playerInfo._diamond)
        {
            _buyButton.interactable = false;
        }
        else
        {
            _buyButton.interactable = true; 
        }
    }

    public void OnBuyButtonClick()
    {
        _messageDialog.GetComponent<ConfirmDialog>().SetMessage(ConfirmType.BuyGold);
        _messageDialog.SetActive(true);
    }
}
