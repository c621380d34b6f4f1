/*
 * A popup whose Init only registers the first instance as the static instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuitGame : PopupUI {

    #region Variables
    public static QuitGame instance;
    #endregion

    public void Init() {
        if (instance == null) {
            instance = this;
        }
    }
}
