using UnityEngine;
using UnityEngine.UI;

public class AchievementUI : PopupUI {

    #region Variables
    public static AchievementUI Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    //the achievements unlocked and waiting to be claimed
    public void Init() {
        SettingWindow();

        string waiting = string.Empty;
        foreach (int achievementID in PlayerData.Instance.UnlockedAchievement) {
            if (!PlayerData.Instance.ReceivedAchievement.Contains(achievementID)) {
                waiting += (waiting == string.Empty ? string.Empty : ", ") + achievementID;
            }
        }
        window.Find("Waiting").gameObject.GetComponent<Text>().text = waiting;

        ShowPopup();
    }
}
