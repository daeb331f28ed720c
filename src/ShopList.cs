/*
 * Builds the diamond shop at Start. It creates shop_count cards from the prefab, gives card i the
 * Shop config row i, and wires each card's click to open ConfirmDialog in diamond mode with that
 * card's id.
 */
using UnityEngine;

public class ShopList : MonoBehaviour
{
    [SerializeField]
    private GameObject _itemPrefabDiamond;
    [SerializeField]
    private GameObject _messageDialog;

    private void Start()
    {
        LoadList();
    }

    public void LoadList()
    {
        int count = (int)ConfigCenter.instance.GetCommonConfig("shop_count");
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(_itemPrefabDiamond.gameObject);
            ShopItem item = go.GetComponent<ShopItem>();
            // Setting _id loads the card. With shop_count 3 the cards use rows 0, 1 and 2.
            item._id = i;

            item.ClickEvent += delegate (ShopItem itemParam)
            {
                // Reads the id from the card passed in, not from the loop variable.
                _messageDialog.GetComponent<ConfirmDialog>().SetMessage(ConfirmType.BuyDiamond, itemParam._id);
                _messageDialog.SetActive(true);
            };

            go.transform.SetParent(transform, false);
        }
    }
}
