/*
 * A mystery box popup. Finishing a double reward just closes it.
 */
using UnityEngine;

public class MisteryBoxReward : PopupUI {

    #region Variables
    public static MisteryBoxReward Instance;
    #endregion

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public void FinishDoubleReward() {
        Close();
    }
}
