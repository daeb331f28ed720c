/*
 * One diamond-pack card in the shop. Setting _id loads the card's price, diamond count,
 * description and frame from the Shop config row with that id. The buy button raises ClickEvent
 * with the card, which ShopList uses to open the confirmation dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public delegate void BuyClickCallback(ShopItem item);

    [SerializeField]
    private Image _frame;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _moneyText;

    private int _diamondCount;
    private float _needCostMoney;
    private int __id;
    /// <summary>
    /// The setter reloads the card on every assignment, so setting the id is what fills the UI. The
    /// backing field stays 0 until it is set.
    /// </summary>
    public int _id
    {
        get { return __id; }
        set
        {
            __id = value;
            
            LoadInfo();
        }
    }

    public event BuyClickCallback ClickEvent;

    public void LoadInfo()
    {
        ConfigRecord record = ConfigCenter.instance.GetConfigTable("Shop").GetRecord(__id);

        _needCostMoney = (float)record.GetDouble("money");
        _diamondCount = record.GetInteger("diamond");
        string des = record.GetString("description");
        _frame.sprite = ResourceLoader.instance.GetWeaponFrame(record.GetInteger("class"));
        _moneyText.text = "￥" + _needCostMoney.ToString();
        _title.text = des;
    }

    public void OnBuyButtonClick()
    {
        // With no subscriber the click does nothing.
        if (ClickEvent != null)
        {
            ClickEvent(this);
        }
    }
}
