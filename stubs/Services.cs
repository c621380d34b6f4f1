// Stand-ins for the outside services the game calls: Facebook sign-in (Facebook.Unity.FB),
// the sign-in backend (CoreUser, UserEntry), the native audio engine (SuperpoweredSDK),
// the ad network (AdsManager) and analytics (AnalyticHelper). None of them is here: nobody
// is signed in, there is no video to show, and analytics events are only logged.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        // Nobody is signed in; only a test sets it.
        public static bool IsLoggedIn { get; set; }
    }
}

public class UserEntry
{
    public string photoUrl;
}

public class CoreUser
{
    public static CoreUser instance = new CoreUser();
    public UserEntry user;

    public void FacebookLogin()
    {
        Debug.Log("FacebookLogin: no sign-in service here");
    }
}

public class SuperpoweredSDK
{
    public static SuperpoweredSDK Instance = new SuperpoweredSDK();
    bool isPlaying;

    public bool IsPlaying() { return isPlaying; }
    public void PauseMusic() { isPlaying = false; }
    public void SmoothStop(float time) { isPlaying = false; }
}

public class AdsManager
{
    public static AdsManager instance = new AdsManager();

    // There is no ad network: no video, so it fails, and says so when asked to.
    public void ShowRewardAds(VIDEOREWARD type, Action onDone, bool showNotice, Action onFail)
    {
        onFail?.Invoke();
        if (showNotice)
        {
            NoticeMessage notice = (NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage", 0f);
            notice.ShowMessage(LocalizationManager.instance.GetString("REWARD_VIDEO_UNAVAILABLE"));
        }
    }
}

public static class AnalyticHelper
{
    public static void Button_Click(string name) { Debug.Log("Analytic Button_Click " + name); }
    public static void BtnGlobalSale() { Debug.Log("Analytic BtnGlobalSale"); }
    public static void BtnSpecialOffer() { Debug.Log("Analytic BtnSpecialOffer"); }
    public static void ChallengeClick() { Debug.Log("Analytic ChallengeClick"); }
    public static void Item_Buy(string item, string type, int price, Currency currency) { Debug.Log("Analytic Item_Buy " + item + " " + type + " " + price + " " + currency); }
    public static void Song_Try(Song song) { Debug.Log("Analytic Song_Try " + song.Name); }
}
