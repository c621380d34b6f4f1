/*
 * Prompts the player to rate the app and records the answer under the PlayerPrefs key RateLater: 0
 * before any answer, 1 after one "later", higher after a second "later", and 99 after rating or
 * "don't ask". The static CheckAndOpenRate opens the popup through UISupport only in states 0 and
 * 1, with a separate score threshold for each. Each button restores the header that Init hid, then
 * closes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RateUs : PopupUI {

    #region Variables
    public static RateUs instance;
    Button btnRateNow;
    Button btnRateLater;
    Button btnDontAsk;
    Text lbMessage;
    #endregion

    void Start() {
    }

    public void Init() {
        // Only the first initialized instance is kept.
        if (instance == null) {
            instance = this;
        }

        SettingWindow();

        lbMessage = window.Find("Message").gameObject.GetComponent<Text>();
        lbMessage.text = LocalizationManager.instance.GetString("RATE_US_TEXT_1") + "\n" + LocalizationManager.instance.GetString("RATE_US_TEXT_2");

        btnRateNow = window.Find("BtnYes").gameObject.GetComponent<Button>();
        btnRateLater = window.Find("BtnNo").gameObject.GetComponent<Button>();
        btnDontAsk = window.Find("DontAsk").gameObject.GetComponent<Button>();

        btnRateNow.onClick.AddListener(Rate);
        btnRateLater.onClick.AddListener(RateLater);
        btnDontAsk.onClick.AddListener(DontAsk);

        UISupport.Instance.header.gameObject.SetActive(false);

        ShowPopup();
    }

    public void DontAsk() {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);

        PlayerPrefs.SetInt("RateLater", 99);
        Close();
    }

    public void Rate() {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);

        Open_RateUs();
        Close();
    }

    public void RateLater() {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.header.gameObject.SetActive(true);

        // 0 becomes 1 on the first "later" and 2 on the second, after which CheckAndOpenRate no
        // longer matches.
        PlayerPrefs.SetInt("RateLater", PlayerPrefs.GetInt("RateLater", 0) + 1);
        Close();
    }

    public void Open_RateUs() {
        string bundle = GetAppUrl();

        if (!string.IsNullOrEmpty(bundle)) {
            Application.OpenURL(bundle);
        }

        // Set whether or not a URL was opened, so the prompt is not offered again; the achievement
        // is recorded at the same point.
        PlayerPrefs.SetInt("RateLater", 99);
        AchievementData.SetInt(AchievementType.RATE_FIVE_STAR, 1);
        AnalyticHelper.Button_Click("rate_us");
    }

    public static void CheckAndOpenRate() {
        bool neverAsk = PlayerPrefs.GetInt("RateLater", 0) == 0;
        bool askLater = PlayerPrefs.GetInt("RateLater", 0) == 1;
        if (AchievementData.GetInt(AchievementType.PLAY_COUNT) >= RemoteCfg.GetInt(RemoteKey.RateAtPlayCount)) {
            if (neverAsk || askLater) {
                int newScore = AchievementData.GetInt(AchievementType.GET_SCORE);
                // && binds tighter than ||, so this reads as (score above the first threshold and
                // never asked) or (score above the second threshold and asked later once).
                if (newScore > RemoteCfg.GetInt(RemoteKey.RateAtScore) && neverAsk ||
                    newScore > RemoteCfg.GetInt(RemoteKey.RateAtSecondScore) && askLater) {
                    UISupport.Instance.ShowPopup("RateUs", 0f);
                }
            }
        }
    }

    public static string GetAppUrl() {
        string RATE_URL = "http://play.google.com/store/apps/details?id={0}";
        // Substitutes the application identifier into a store page template.
        return RATE_URL.Replace("{0}", Application.identifier);
    }
}
