/*
 * A popup that does nothing beyond registering its first instance.
 */
using UnityEngine;

public class FileSelector : PopupUI {

    #region Variables
    public static FileSelector Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }
}
