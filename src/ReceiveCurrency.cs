/*
 * Shows a popup for one or two currency rewards (live, gold or diamond) and plays their collection
 * effect. Init lays out the reward slots, sets the popup's balance bars to each balance minus the
 * shown amount, and starts a scale-in after moveTime. Init must run before the claim button is
 * pressed, since it fills every field the claim reads. Claiming launches a set number of flying
 * icons per reward, staggered by 0.1 s, toward the header bars on UISupport; after 0.75 s it
 * closes certain other open popups and then this one. This class itself writes no balance.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ReceiveCurrency : PopupUI {

    #region Variables
    public static ReceiveCurrency instance;
    /// <summary>
    /// Number of flying icons launched per reward on claim; Init sets both values.
    /// </summary>
    int itemCount1, itemCount2 = 1;
    /// <summary>
    /// liveBar, goldBar and diamondBar are the popup's own balance bars, separate from the
    /// UISupport header bars used as fly targets.
    /// </summary>
    Transform liveBar, goldBar, diamondBar, transEarn1, transEarn2, transEffect;
    #endregion

    public void Init(Currency earnType1, int earn1, int count1, Currency earnType2 = Currency.NONE, int earn2 = 0, int count2 = 0) {
        if (instance == null) {
            instance = this;
        }

        SettingWindow();

        itemCount1 = count1;
        itemCount2 = count2;

        // Takes the window's own Image out of the fade list so the fade does not drive it; IndexOf
        // must find the image, because its result goes straight to RemoveAt.
        int id = aniFade.listImage.IndexOf(window.gameObject.GetComponent<Image>());
        aniFade.listImage.RemoveAt(id);//hack animation popup

        liveBar = window.Find("Live");
        goldBar = window.Find("Gold");
        diamondBar = window.Find("Diamond");

        // Plain balances for all three bars; SetValue below rewrites the bars of the rewarded
        // currencies.
        liveBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Live.ToString();
        goldBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Gold.ToString();
        diamondBar.Find("Value").gameObject.GetComponent<Text>().text = PlayerData.Instance.Diamond.ToString();

        transEarn1 = window.Find("Earn1");
        transEarn2 = window.Find("Earn2");

        // Reward slots and effect start at scale 0 and are grown by _Load.
        transEarn1.SetScale(0);
        transEarn2.SetScale(0);

        transEffect = window.Find("Effect");
        transEffect.SetScale(0);

        //Hiển thị option nhận thưởng
        if (earnType2 == Currency.NONE) { //Chỉ có một quà nhận
            // A single reward sits centred at y -100 with the second slot hidden; with two
            // rewards, the slots are placed 100 units either side of centre.
            transEarn1.SetLocalPosition(new Vector3(0, -100, 0));
            transEarn2.gameObject.SetActive(false);

            SetIcon(transEarn1.Find("Icon").gameObject.GetComponent<Image>(), earnType1);
            SetValue(transEarn1.Find("Value").gameObject.GetComponent<Text>(), earnType1, earn1);
        }
        else { //Có hai quà nhận
            transEarn1.SetLocalPosition(new Vector3(-100, -100, 0));
            transEarn2.SetLocalPosition(new Vector3(100, -100, 0));

            SetIcon(transEarn1.Find("Icon").gameObject.GetComponent<Image>(), earnType1);
            SetIcon(transEarn2.Find("Icon").gameObject.GetComponent<Image>(), earnType2);
            SetValue(transEarn1.Find("Value").gameObject.GetComponent<Text>(), earnType1, earn1);
            SetValue(transEarn2.Find("Value").gameObject.GetComponent<Text>(), earnType2, earn2);
        }

        // A listener is added on every Init call.
        btnClaim = window.Find("BtnClaim").gameObject.GetComponent<Button>();
        btnClaim.onClick.AddListener(BtnClaim_Click);

        //--------------------
        earnType_1 = earnType1;
        earn_1 = earn1;
        earnType_2 = earnType2;
        earn_2 = earn2;
        //--------------------
        Load();
        ShowPopup();
    }

    Button btnClaim;

    Currency earnType_1, earnType_2;
    int earn_1, earn_2;

    void BtnClaim_Click() {
        SoundManager.instance.Play(SoundKey.BUY);

        //Cộng tiền
        if (earnType_2 == Currency.NONE) { //Chỉ có một quà nhận
            // Flying icons start at the reward's icon; with itemCount1 of 5 they launch at 0, 0.1,
            // 0.2, 0.3 and 0.4 s.
            Vector3 sourcePos_1 = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(transEarn1.Find("Icon").position));
            for (int i = 0; i < itemCount1; i++){
                StartCoroutine(_LoadItem(i * 0.1f, sourcePos_1, earnType_1));
            }
        }
        else {
            Vector3 sourcePos_1 = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(transEarn1.Find("Icon").position));
            for (int i = 0; i < itemCount1; i++) {
                StartCoroutine(_LoadItem(i * 0.1f, sourcePos_1, earnType_1));
            }
            Vector3 sourcePos_2 = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(transEarn2.Find("Icon").position));
            for (int i = 0; i < itemCount2; i++) {
                StartCoroutine(_LoadItem(i * 0.1f, sourcePos_2, earnType_2));
            }
        }
        // Closing waits 0.75 s, which covers launch delays up to 0.7 s, meaning counts up to 8.
        StartCoroutine(_DelayClose(0.75f));
    }

    IEnumerator _DelayClose(float delay) {
        yield return new WaitForSeconds(delay);
        // Each of these popups is acted on only if it exists and its window is visible;
        // MisteryBoxReward gets FinishDoubleReward rather than Close.
        if (DailyReward.Instance && DailyReward.Instance.window.gameObject.activeSelf) {
            DailyReward.Instance.Close();
        }
        if (MisteryBoxReward.Instance && MisteryBoxReward.Instance.window.gameObject.activeSelf) {
            MisteryBoxReward.Instance.FinishDoubleReward(); //Hack hiệu ứng khi chạy
        }
        if (ChallengeUI.Instance && ChallengeUI.Instance.window.gameObject.activeSelf) {
            ChallengeUI.Instance.Close();
        }
        Close();
    }

    void Load() {
        StartCoroutine(_Load());
    }

    IEnumerator _Load() {
        // Waits moveTime, then scales the effect and both slots from 0 to 1 over 0.3 s; the final
        // SetScale(1) calls land them exactly on 1.
        yield return new WaitForSeconds(moveTime);

        float timer = 0.3f;
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime / timer;
            transEffect.SetScale(Mathf.Lerp(0, 1, t));
            transEarn1.SetScale(Mathf.Lerp(0, 1, t));
            transEarn2.SetScale(Mathf.Lerp(0, 1, t));
            yield return null;
        }

        transEffect.SetScale(1);
        transEarn1.SetScale(1);
        transEarn2.SetScale(1);
    }

    /// <summary>
    /// Only the flying effect is played here; currencies other than live, gold and diamond do
    /// nothing.
    /// </summary>
    IEnumerator _LoadItem(float delay, Vector3 sourcePos, Currency currency) {
        yield return new WaitForSeconds(delay);

        Vector3 targetPos = Vector3.zero;
        switch (currency) {
            case Currency.LIVE:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.liveBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.liveBar, currency);
                break;
            case Currency.GOLD:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.goldBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.goldBar, currency);
                break;
            case Currency.DIAMOND:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.diamondBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.diamondBar, currency);
                break;
        }
    }

    /// <summary>
    /// Other currencies leave the sprite unchanged.
    /// </summary>
    void SetIcon(Image icon, Currency currency) {
        switch (currency) {
            case Currency.LIVE:
                icon.sprite = UISupport.Instance.uiAtlas.GetSprite("icon_live");
                break;
            case Currency.GOLD:
                icon.sprite = UISupport.Instance.uiAtlas.GetSprite("icon_gold");
                break;
            case Currency.DIAMOND:
                icon.sprite = UISupport.Instance.uiAtlas.GetSprite("icon_diamond");
                break;
        }
    }

    /// <summary>
    /// Shows earn in the slot and sets that currency's bar to the balance minus earn, so 500 gold
    /// with earn 100 shows 400; the live bar also appends the MaxLive remote value, as in "3/5".
    /// </summary>
    void SetValue(Text value, Currency currency, int earn) {
        int tmp = 0;
        switch (currency) {
            case Currency.LIVE:
                tmp = PlayerData.Instance.Live - (earn);
                liveBar.Find("Value").gameObject.GetComponent<Text>().text = tmp.ToString() + "/" + RemoteCfg.GetInt(RemoteKey.MaxLive).ToString();
                break;
            case Currency.GOLD:
                tmp = PlayerData.Instance.Gold - (earn);
                goldBar.Find("Value").gameObject.GetComponent<Text>().text = tmp.ToString();
                break;
            case Currency.DIAMOND:
                tmp = PlayerData.Instance.Diamond - (earn);
                diamondBar.Find("Value").gameObject.GetComponent<Text>().text = tmp.ToString();
                break;
        }
        value.text = earn.ToString();
    }
}
