using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUI : PopupUI {

    #region Variables
    public static LeaderboardUI Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    //the ranking of that song; the ranking service is not here, so it lists nobody
    public void Init(string song) {
        SettingWindow();

        window.Find("Title").gameObject.GetComponent<Text>().text = song.Replace("_", " ");

        ShowPopup();
    }
}
