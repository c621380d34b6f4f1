/*
 * UISupport is a single UI layer that survives scene loads. It fills in the lives, gold and
 * diamond bars from PlayerData and RemoteCfg. It opens popups by instantiating a named prefab
 * under itself and sending the copy "Init", now or after a delay. It shows a loading overlay while
 * a scene loads and slides transforms to a position over time. Escape opens the pause popup and
 * freezes time when a game is running. The isPausePopupShow and isNeedGameResume flags tie that
 * pause to Resume, which undoes it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UISupport : MonoBehaviour
{
    public static UISupport Instance;

    public Transform header;
    public Transform liveBar;
    public Transform goldBar;
    public Transform diamondBar;
    public SpriteAtlas uiAtlas;
    public Camera uiCamera;
    public Transform TutorialBackground;
    public GameObject loading;
    public PopupUI[] popups;

    [HideInInspector]
    public bool isPausePopupShow;
    [HideInInspector]
    public bool isNeedGameResume;
    [HideInInspector]
    public VIDEOREWARD videoReward;
    [HideInInspector]
    public string videoUnlockLevel;

    /// <summary>
    /// Only the first UISupport stays and survives scene loads. Any later one, for example from a
    /// scene that holds another copy loading again, destroys its own GameObject, so Instance keeps
    /// pointing at the first.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Escape is ignored while isPausePopupShow is true, so holding that flag keeps a second
        // pause copy from being opened.
        if (Input.GetKeyDown(KeyCode.Escape) && !isPausePopupShow)
        {
            // Time is frozen only when a GameController exists. isNeedGameResume records that
            // Resume has a timeScale to restore.
            if (GameController.Instance)
            {
                Time.timeScale = 0;
                isNeedGameResume = true;
            }
            ShowPopup("PauseGame");
        }
    }

    public static string GetPersistentPath()
    {
        // The trailing slash lets callers append a bare file name, as in GetPersistentPath() +
        // "songconfig.csv".
        return Application.persistentDataPath + "/";
    }

    public void ShowCurrency()
    {
        // Lives are shown against the remote maximum, so 5 lives with a maximum of 5 reads "5/5".
        liveBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Live + "/" + RemoteCfg.GetInt(RemoteKey.MaxLive);
        goldBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Gold.ToString();
        diamondBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Diamond.ToString();
    }

    //a fresh copy of the named popup, sent "Init" after the delay
    public PopupUI ShowPopup(string popupName, float delay = 0f)
    {
        // This is a linear search by prefab name, and the first match wins. With no match it only
        // logs and returns null, so callers that cast the result get null.
        foreach (PopupUI prefab in popups)
        {
            if (prefab.name == popupName)
            {
                PopupUI popup = Instantiate(prefab, transform);
                popup.isCopy = true;
                // With a zero delay the coroutine runs up to its end at once, so Init is sent
                // before ShowPopup returns. A positive delay defers it.
                StartCoroutine(SendInit(popup, delay));
                return popup;
            }
        }
        Debug.Log("No popup " + popupName);
        return null;
    }

    IEnumerator SendInit(PopupUI popup, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        // A popup destroyed during the delay converts to false, so Init is not sent to it.
        if (popup)
            popup.gameObject.SendMessage("Init");
    }

    public void LoadLevel(string levelName)
    {
        // The overlay stays up until LoadLevelDone is called.
        loading.SetActive(true);
        SceneManager.LoadScene(levelName);
    }

    public void LoadLevelDone()
    {
        loading.SetActive(false);
    }

    public void MoveToPos(Transform target, Vector3 position, float timer)
    {
        StartCoroutine(_MoveToPos(target, position, timer));
    }

    IEnumerator _MoveToPos(Transform target, Vector3 position, float timer)
    {
        // The start is captured once, so each frame lerps from the original position rather than
        // from the last step.
        Vector3 start = target.localPosition;
        float t = 0;
        // t grows by deltaTime/timer each frame: with a timer of 0.5 s at 60 fps that is about
        // 0.033 a frame, roughly 30 frames. A timer of zero or less skips the loop.
        while (timer > 0 && t < 1)
        {
            t += Time.deltaTime / timer;
            target.SetLocalPosition(Vector3.Lerp(start, position, t));
            yield return null;
        }
        // The final set puts the target exactly on position even when t overshoots 1 or the loop
        // never ran.
        target.SetLocalPosition(position);
    }

    public void Resume()
    {
        // Resume restores normal time and clears the flag whether or not a pause had set it.
        Time.timeScale = 1;
        isNeedGameResume = false;
    }
}
