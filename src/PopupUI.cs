/*
 * Shows and hides a popup made of a window and a background. SettingWindow makes a new AniFade and
 * adds every Image in the window's hierarchy to its list, walking it depth-first. ShowPopup then
 * turns both objects on and starts that fade, so SettingWindow must run first. Close also destroys
 * copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour {

    #region Variables
    public Transform window;
    public GameObject background;
    public float moveTime = 0.3f;
    public AniFade aniFade;
    [HideInInspector]
    public bool isCopy; //made by UISupport.ShowPopup, destroyed on close
    #endregion

    public void SettingWindow() {
        aniFade = new AniFade();
        AddImages(window);
    }

    void AddImages(Transform parent) {
        Image image = parent.GetComponent<Image>();
        if (image != null) {
            aniFade.listImage.Add(image);
        }
        for (int i = 0; i < parent.childCount; i++) {
            AddImages(parent.GetChild(i));
        }
    }

    public void ShowPopup() {
        background.SetActive(true);
        window.gameObject.SetActive(true);
        StartCoroutine(aniFade.FadeIn(moveTime));
    }

    public void Close() {
        background.SetActive(false);
        window.gameObject.SetActive(false);
        if (isCopy) {
            Destroy(gameObject);
        }
    }

    public void CloseWithoutDisableBackground() {
        window.gameObject.SetActive(false);
    }
}
