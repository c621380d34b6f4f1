/*
 * A daily gift popup driven by a seven-day table. Init shows the day number and the gift for
 * DailyGiftReceived modulo seven, and wires the claim button once. Claiming adds the gift to the
 * matching PlayerPrefs balance, counts it as received, and opens ReceiveCurrency to fly five
 * icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : PopupUI {

    #region Variables
    public static DailyReward Instance;
    //the gift of each day of a week
    readonly Currency[] giftTypes = { Currency.GOLD, Currency.DIAMOND, Currency.LIVE, Currency.GOLD, Currency.DIAMOND, Currency.LIVE, Currency.DIAMOND };
    readonly int[] gifts = { 100, 5, 2, 300, 10, 5, 30 };
    const int flyCount = 5;
    Button btnClaim;
    int day;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public void Init() {
        SettingWindow();

        // DailyGiftReceived 9 gives day 2, so the gift is 2 LIVE and the label reads "Day 10".
        // Claiming reads this field, so Init must run first.
        day = PlayerData.Instance.DailyGiftReceived % gifts.Length;
        window.Find("Day").gameObject.GetComponent<Text>().text = "Day " + (PlayerData.Instance.DailyGiftReceived + 1);
        window.Find("Gift").Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_" + giftTypes[day].ToString().ToLower());
        window.Find("Gift").Find("Value").gameObject.GetComponent<Text>().text = gifts[day].ToString();

        // The listener is added only on the first Init, so reopening the popup does not stack
        // handlers.
        if (btnClaim == null) {
            btnClaim = window.Find("BtnClaim").gameObject.GetComponent<Button>();
            btnClaim.onClick.AddListener(BtnClaim_Click);
        }

        ShowPopup();
    }

    void BtnClaim_Click() {
        SoundManager.instance.Play(SoundKey.BUY);

        switch (giftTypes[day]) {
            case Currency.GOLD:
                PlayerData.Instance.SetIntValue("PlayerGold", PlayerData.Instance.Gold + gifts[day]);
                break;
            case Currency.DIAMOND:
                PlayerData.Instance.SetIntValue("PlayerDiamond", PlayerData.Instance.Diamond + gifts[day]);
                break;
            case Currency.LIVE:
                PlayerData.Instance.SetIntValue("PlayerLive", PlayerData.Instance.Live + gifts[day]);
                break;
        }
        // Counted after paying, so the next Init moves on to the following day.
        PlayerData.Instance.DailyGiftReceived += 1;

        ReceiveCurrency receive = (ReceiveCurrency)UISupport.Instance.ShowPopup("ReceiveCurrency", 0f);
        receive.Init(giftTypes[day], gifts[day], flyCount);
    }
}
