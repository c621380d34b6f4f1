/*
 * The challenge popup shows GSetting.CurrentChallenge, which must be set first. It falls back to
 * the path when no song matches and shows progress as Earn/Cap, for example 3/10.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUI : PopupUI {

    #region Variables
    public static ChallengeUI Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public void Init() {
        SettingWindow();

        ChallengeItem challenge = GSetting.CurrentChallenge;
        Song song = SongItemData.Instance.GetSongByPath(challenge.Path);
        window.Find("SongName").gameObject.GetComponent<Text>().text = song != null ? song.Name : challenge.Path;
        window.Find("Earn").gameObject.GetComponent<Text>().text = challenge.Earn + "/" + challenge.Cap;

        ShowPopup();
    }
}
