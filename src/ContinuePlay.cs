/*
 * A continue popup whose first instance becomes instance. ShowWindow starts a coroutine that waits
 * the given seconds, then sets up and shows the window.
 */
using System.Collections;
using UnityEngine;

public class ContinuePlay : PopupUI {

    #region Variables
    public static ContinuePlay instance;
    [HideInInspector]
    public bool isContinueClick;
    [HideInInspector]
    public bool isShowNotice;
    #endregion

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    public void ShowWindow(float delay) {
        StartCoroutine(_ShowWindow(delay));
    }

    IEnumerator _ShowWindow(float delay) {
        yield return new WaitForSeconds(delay);
        SettingWindow();
        ShowPopup();
    }
}
