/*
 * Runs a pause popup with Resume and Exit buttons. Init sets UISupport.isPausePopupShow, and each
 * button clears it. What each button does depends on which controller instance exists. In Home,
 * Resume only closes and Exit quits the app. In a game, Resume calls UISupport.Resume when
 * isNeedGameResume is set, and Exit resets GameController and loads Home.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PauseGame : PopupUI {

    #region Variables
    public static PauseGame instance;
    Button btnResume;
    Button btnExit;
    #endregion

    public void Init() {
        if (instance == null) {
            instance = this;
        }

        SettingWindow();

        btnResume = window.Find("BtnResume").gameObject.GetComponent<Button>();
        btnExit = window.Find("BtnExit").gameObject.GetComponent<Button>();

        btnResume.onClick.AddListener(BtnResume_Click);
        btnExit.onClick.AddListener(BtnExit_Click);

        ShowPopup();

        UISupport.Instance.isPausePopupShow = true;
    }

    public void BtnResume_Click() { //Tiếp tục chơi => Đóng popup
        SoundManager.instance.Play(SoundKey.CLICK);

        UISupport.Instance.isPausePopupShow = false;

        // HomeController is checked first, so if both controllers exist the Home branch wins and
        // nothing is resumed.
        if (HomeController.Instance) {
        }
        else if (GameController.Instance && UISupport.Instance.isNeedGameResume) {
            UISupport.Instance.Resume();
        }

        Close();
    }

    void BtnExit_Click() { //Thoát ra ngoài => Đóng game hoặc Thoát game ra ngoài
        SoundManager.instance.Play(SoundKey.CLICK);

        UISupport.Instance.isPausePopupShow = false;

        if (HomeController.Instance) { //Thoát ra ngoài đi chơi
            Debug.Log("Quit App");
            Application.Quit();
        }
        else if (GameController.Instance) { //Thoát game về Home
            // Game values are reset before Home loads.
            GameController.Instance.ResetValue();
            UISupport.Instance.LoadLevel("1.Home");
        }

        // Close runs after every branch, including the one that calls Quit.
        Close();
    }
}
