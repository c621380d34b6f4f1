/*
 * Shows the current sale. Init sets up the fade, writes GSetting.saleItem's name, old and new
 * prices and discount, and PlayerData's time string into window children found by name, then opens
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaleShop : PopupUI {

    #region Variables
    public static SaleShop Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public void Init() {
        SettingWindow();

        SaleItem item = GSetting.saleItem;
        window.Find("PackName").gameObject.GetComponent<Text>().text = item.PackName;
        window.Find("PriceOld").gameObject.GetComponent<Text>().text = item.PriceOld.ToString();
        window.Find("PriceNew").gameObject.GetComponent<Text>().text = item.PriceNew.ToString();
        // SalePercent 50 shows as "-50%".
        window.Find("Percent").gameObject.GetComponent<Text>().text = "-" + item.SalePercent + "%";
        window.Find("Time").gameObject.GetComponent<Text>().text = PlayerData.Instance.GetSaleTimeString(false);

        ShowPopup();
    }
}
