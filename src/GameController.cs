/*
 * The game scene controller. On Start it reports the level loaded, refreshes currency and logs the
 * selected song. ResetValue restores normal time.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController Instance;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void Start()
    {
        UISupport.Instance.LoadLevelDone();
        UISupport.Instance.ShowCurrency();
        // SelectedId must be a valid index into ListSong.
        Debug.Log("Game: " + GSetting.ListSong[GSetting.SelectedId].Name);
    }

    public void ResetValue()
    {
        Time.timeScale = 1;
        UISupport.Instance.isNeedGameResume = false;
    }
}
