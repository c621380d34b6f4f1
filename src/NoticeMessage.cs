/*
 * Shows a notice popup whose text comes either from a NoticeMessageId looked up through
 * LocalizationManager or from raw text, then decides on close where to go next. Init must run
 * before ShowMessage, since Init binds the label that ShowMessage writes. With raw text, the close
 * handler picks an action by comparing the shown text with a literal or localized strings. With an
 * id, it switches on that id.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NoticeMessage : PopupUI {

    #region Variables
    public static NoticeMessage instance;
    Text lbMessage;
    Button btnCloseSub;

    NoticeMessageId messageId;
    #endregion

    public void Init() {
        // Only the first Init registers itself, so any later instance leaves the existing static
        // reference unchanged.
        if (instance == null) {
            instance = this;
        }

        // This runs before the window.Find lookups below, which read the inherited window.
        SettingWindow();

        lbMessage = window.Find("2.Message").gameObject.GetComponent<Text>();
        // Clearing the label keeps earlier text from showing until ShowMessage runs.
        lbMessage.text = string.Empty;

        btnCloseSub = window.Find("0.BtnClose").gameObject.GetComponent<Button>();
        btnCloseSub.onClick.AddListener(BtnCloseSub_Click);

        ShowPopup();
    }

    public void ShowMessage(NoticeMessageId Id) {
        messageId = Id;
        // The enum name is the key, so NOT_ENOUGH_LIVE looks up the string "NOT_ENOUGH_LIVE".
        lbMessage.text = LocalizationManager.instance.GetString(messageId.ToString());
    }

    public void ShowMessage(string mess) {
        // NONE marks raw-text mode, which sends the close handler into its text comparisons.
        messageId = NoticeMessageId.NONE;
        lbMessage.text = mess;
    }

    void BtnCloseSub_Click() {
        SoundManager.instance.Play(SoundKey.CLICK);

        if (messageId == NoticeMessageId.NONE) {
            // This is a fixed literal, not a localized string, so it matches only this exact text.
            if (lbMessage.text == "IMPORT FILE DONE!") {
                FileSelector.Instance.Close();
                HomeController.Instance.BtnHome_Click();
                Close();
            }
            else if (lbMessage.text == LocalizationManager.instance.GetString("REWARD_VIDEO_UNAVAILABLE") ||
                lbMessage.text == LocalizationManager.instance.GetString("REWARD_VIDEO_SKIP") ||
                lbMessage.text.Contains("VideoError:")) {
                if (ContinuePlay.instance) {
                    ContinuePlay.instance.isContinueClick = false;
                }
                Close();
            }
            else if (lbMessage.text == LocalizationManager.instance.GetString("DOWNLOAD_ERROR") ||
                lbMessage.text == LocalizationManager.instance.GetString("DISK_FULL") ||
                lbMessage.text == LocalizationManager.instance.GetString("READ_ERROR")) {
                UISupport.Instance.TutorialBackground.gameObject.SetActive(false);
                UISupport.Instance.LoadLevel("1.Home"); //Bắt buộc phải tải lại scene Home
                Close();
            }
            else {
                Close();
            }
        }
        else {
            switch (messageId) {
                // When no ContinuePlay instance exists, nothing here runs and this popup stays
                // open.
                case NoticeMessageId.NOT_ENOUGH_DIAMON:
                    if (ContinuePlay.instance != null) {
                        ContinuePlay.instance.ShowWindow(moveTime);
                        ContinuePlay.instance.isShowNotice = false;

                        // The ContinuePlay window is shown again first, so this close leaves the
                        // background in place.
                        CloseWithoutDisableBackground();
                    }
                    break;
                case NoticeMessageId.NOT_ENOUGH_LIVE:
                    if (GSetting.IsNeedShowTreasureShop) { //Vào HomeController
                        // The popup closes before the Home scene load starts.
                        Close();
                        UISupport.Instance.LoadLevel("1.Home");
                    }
                    else
                    {
                        Close();
                    }
                    break;
                default:
                    Close();
                    break;
            }
        }
    }
}
