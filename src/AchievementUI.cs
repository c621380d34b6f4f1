/*
 * The achievements popup keeps the first instance as Instance. Init lists unlocked ids not yet
 * received, comma-separated, then shows the window.
 */
using System.Collections.Generic;
using System.Linq;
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

        List<int> received = PlayerData.Instance.ReceivedAchievement;
        // Unlocked 1, 2, 3 with 2 received gives "1, 3".
        window.Find("Waiting").gameObject.GetComponent<Text>().text = string.Join(", ", PlayerData.Instance.UnlockedAchievement.Where(id => !received.Contains(id)));

        ShowPopup();
    }
}
