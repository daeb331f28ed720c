/*
 * Free gold card paid for with a Unity Ads video. Each enable shows the gold offered, computed
 * from the top tower loot and the free-gold multiplier, and enables the button only if an ad is
 * ready. A click shows the default placement and grants the gold only when the viewer finishes the
 * ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using BigIntegerLibrary;

public class ShopItemGoldFree : MonoBehaviour
{
    [SerializeField]
    private Image _frame;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Button _buyButton;
    private BigInteger _addGold;

    private void OnEnable()
    {
        LoadInfo();
    }

    public void LoadInfo()
    {
        float mult = (float)ConfigCenter.instance.GetCommonConfig("free_gold_magnification");
        _addGold = BigInteger.MultipleReal(TowerManager.instance.GetTopLevelLoot(), mult);
        string text = StringConst.get + NumberPrinter.GetNumberDisplay(_addGold) + StringConst.gold;
        _frame.sprite = ResourceLoader.instance.GetWeaponFrame((int)WeaponClass.Myth);
        _title.text = text;

        if (Advertisement.IsReady())
        {
            _buyButton.interactable = true;
        }
        else
        {
            _buyButton.interactable = false;
        }
    }

    public void OnBuyButtonClick()
    {
        if(!Advertisement.IsReady())
        {
            return;
        }

        ShowOptions options = new ShowOptions();
        // Skipped or failed ads grant nothing. After a finished ad the button stays disabled until
        // the next enable runs LoadInfo again.
        options.resultCallback = result =>
        {
            if (result == ShowResult.Finished)
            {
                // Grants the amount computed in the last LoadInfo; it is not recomputed here.
                PlayerManager.instance.GainMoney(_addGold);
                _buyButton.interactable = false;
            }
        };
       Advertisement.Show(null,options);
    }
}
