/*
 * A popup shop opened through Init, which sets up the fade, shows only the child of the window's
 * Tabs whose name matches the chosen tab, and then opens the popup.
 */
using UnityEngine;

public class PremiumShop : PopupUI {

    #region Variables
    public static PremiumShop Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    //opens on the tab of that type, or of that currency
    public void Init(ShopType type, Currency currency) {
        SettingWindow();

        // With NONE, the tab is picked by the currency's name instead of the type's.
        string tab = type != ShopType.NONE ? type.ToString() : currency.ToString();
        Transform tabs = window.Find("Tabs");
        for (int i = 0; i < tabs.childCount; i++) {
            tabs.GetChild(i).gameObject.SetActive(tabs.GetChild(i).name == tab);
        }

        ShowPopup();
    }
}
