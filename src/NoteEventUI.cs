/*
 * Shows a three-tier note event. Tier thresholds and rewards come from a remote-config JSON
 * string, and the player's note count places a fill bar across three equal thirds. Reached but
 * unclaimed tiers are highlighted. Init must run first, since it builds every field the rest
 * reads; it then opens the popup and, after a delay, animates the fill, dropping a pin at each
 * third the fill passes. Either claim button grants every tier from the last claimed one up to the
 * reached one, with the second doubling non-song amounts; progress is saved per tier and the popup
 * closes a second later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NoteEventUI : PopupUI {

    #region Variables
    /// <summary>
    /// Progress bar image; its fillAmount runs from 0 to 1, and each tier takes one third of it.
    /// </summary>
    Image sprFill;
    Button btnClaim;
    Button btnDoubleRewards;
    /// <summary>
    /// The three step transforms, index 0 being the lowest tier; each has a Notes label, a Pin and
    /// a Gift with Border, Highlight, Finish and Box children.
    /// </summary>
    Transform[] rewards;

    /// <summary>
    /// Note thresholds of the three tiers, read from each config entry's "count" field; the
    /// divisions below need each threshold to be larger than the one before.
    /// </summary>
    int[] notes;
    JSONObject data;
    /// <summary>
    /// currNote is the player's note count, lastEarn how many tiers are already claimed
    /// (persisted), and currEarn how many tiers the note count has reached (0 to 3); a claim covers
    /// tiers lastEarn+1 through currEarn.
    /// </summary>
    int currNote, lastEarn, currEarn, earnStep;
    float earnPercent; //Have been earn (0,33/0,66/1)
    /// <summary>
    /// Fly-to position computed by the last Reward call; overwritten on every grant.
    /// </summary>
    public Vector3 targetPos;
    #endregion

    public void Init() {
        SettingWindow();

        // Each element of the parsed config is one tier: its "count" field is the threshold, and
        // its entries from index 1 on are the rewards.
        data = new JSONObject(RemoteCfg.GetString(RemoteKey.NoteEvent));

        sprFill = window.Find("Progress").Find("Fill").gameObject.GetComponent<Image>();
        btnClaim = window.Find("BtnClaim").gameObject.GetComponent<Button>();
        btnDoubleRewards = window.Find("BtnDoubleRewards").gameObject.GetComponent<Button>();

        btnClaim.onClick.AddListener(BtnClaim_Click);
        btnDoubleRewards.onClick.AddListener(BtnDoubleRewards_Click);

        #region Configuration data
        // Fixed at three tiers, so the config is read at indices 0 to 2.
        rewards = new Transform[3];
        rewards[0] = window.Find("Progress").Find("Step").Find("1");
        rewards[1] = window.Find("Progress").Find("Step").Find("2");
        rewards[2] = window.Find("Progress").Find("Step").Find("3");

        notes = new int[3];
        for (int i = 0; i < 3; i++) {
            notes[i] = (int)data[i].GetField("count").f;
            rewards[i].Find("Notes").gameObject.GetComponent<Text>().text = notes[i].ToString();

            // All gift markers start hidden; the block after the tier math turns on the ones that
            // apply.
            rewards[i].Find("Gift").Find("Border").gameObject.SetActive(false);
            rewards[i].Find("Gift").Find("Highlight").gameObject.SetActive(false);
            rewards[i].Find("Gift").Find("Finish").gameObject.SetActive(false);
        }
        #endregion

        //TEST
        currNote = 22;
        lastEarn = AchievementData.GetInt(AchievementType.NOTE_EVENT_EARN);

        // Each tier adds 0.33, and the position inside the current tier is linear between its two
        // thresholds. With thresholds 10, 30 and 60 and 22 notes, the second branch gives 0.33 +
        // 0.33 × 12 / 20 = 0.528 and currEarn 1. The float literal comes first, so the division is
        // done in floating point.
        if (currNote < notes[0]) {
            earnPercent = 0.33f * currNote / notes[0];
            currEarn = 0;
        }
        else if (currNote >= notes[0] && currNote < notes[1]) {
            earnPercent = 0.33f + 0.33f * (currNote - notes[0]) / (notes[1] - notes[0]);
            currEarn = 1;
        }
        else if (currNote >= (int)data[1].GetField("count").f && currNote < (int)data[2].GetField("count").f) {
            earnPercent = 0.66f + 0.33f * (currNote - notes[1]) / (notes[2] - notes[1]);
            currEarn = 2;
        }
        else if (currNote >= (int)data[2].GetField("count").f) {
            // At or past the top threshold the bar is set to exactly 1, which is the value the
            // third gift check compares against.
            earnPercent = 1;
            currEarn = 3;
        }

        //Chỉnh animation cho những step đã hoàn thành
        if (earnPercent > 0.33f) {
            // A reached tier shows Border and Highlight until it is claimed; once lastEarn covers
            // it, it shows Finish and hides Box instead.
            if (lastEarn < 1) {
                rewards[0].Find("Gift").Find("Border").gameObject.SetActive(true);
                rewards[0].Find("Gift").Find("Highlight").gameObject.SetActive(true);
            }
            else {
                rewards[0].Find("Gift").Find("Border").gameObject.SetActive(false);
                rewards[0].Find("Gift").Find("Highlight").gameObject.SetActive(false);
                rewards[0].Find("Gift").Find("Finish").gameObject.SetActive(true);
                rewards[0].Find("Gift").Find("Box").gameObject.SetActive(false);
            }
        }
        if (earnPercent > 0.66f) {
            if (lastEarn < 2) {
                rewards[1].Find("Gift").Find("Border").gameObject.SetActive(true);
                rewards[1].Find("Gift").Find("Highlight").gameObject.SetActive(true);
            }
            else {
                rewards[1].Find("Gift").Find("Border").gameObject.SetActive(false);
                rewards[1].Find("Gift").Find("Highlight").gameObject.SetActive(false);
                rewards[1].Find("Gift").Find("Finish").gameObject.SetActive(true);
                rewards[1].Find("Gift").Find("Box").gameObject.SetActive(false);
            }
        }
        if (earnPercent == 1) {
            if (lastEarn < 3) {
                rewards[2].Find("Gift").Find("Border").gameObject.SetActive(true);
                rewards[2].Find("Gift").Find("Highlight").gameObject.SetActive(true);
            }
            else {
                rewards[2].Find("Gift").Find("Border").gameObject.SetActive(false);
                rewards[2].Find("Gift").Find("Highlight").gameObject.SetActive(false);
                rewards[2].Find("Gift").Find("Finish").gameObject.SetActive(true);
                rewards[2].Find("Gift").Find("Box").gameObject.SetActive(false);
            }
        }

        ShowPopup();

        // Runs alongside ShowPopup; the fill waits moveTime plus 0.25 s before it starts.
        StartCoroutine(RunAnimation());
    }

    IEnumerator RunAnimation() {
        yield return new WaitForSeconds(moveTime + 0.25f);
        // Always fills from empty up to the computed position over half a second.
        StartCoroutine(fillAnimation(0, earnPercent, 0.5f));
    }

    //Chạy fill amount
    IEnumerator fillAnimation(float start, float end, float timer) {
        // A duration of zero or less skips the loop and just sets the end value, so no pins are
        // shown.
        if (timer > 0) {
            float t = 0;
            while (t < 1) {
                // Dividing by the duration makes t reach 1 after timer seconds; Lerp clamps t, so
                // the last frame lands on end.
                t += Time.deltaTime / timer;
                sprFill.fillAmount = Mathf.Lerp(start, end, t);
                // The else-if chain turns on at most one pin per frame, lowest first. A pin that
                // is already active is skipped, so a later frame can turn on the next pin.
                if (sprFill.fillAmount >= 0.33f && !rewards[0].Find("Pin").gameObject.activeSelf) {
                    rewards[0].Find("Pin").gameObject.SetActive(true);
                }
                else if (sprFill.fillAmount >= 0.66f && !rewards[1].Find("Pin").gameObject.activeSelf) {
                    rewards[1].Find("Pin").gameObject.SetActive(true);
                }
                else if (sprFill.fillAmount == 1 && !rewards[2].Find("Pin").gameObject.activeSelf) {
                    rewards[2].Find("Pin").gameObject.SetActive(true);
                }
                yield return null;
            }
        }
        sprFill.fillAmount = end;
    }

    //Nhận thưởng bình thường
    void BtnClaim_Click() {
        // Grants tiers lastEarn+1 to currEarn, with n as the zero-based tier index. With lastEarn
        // 0 and currEarn 2, tiers 0 and 1 are paid and the stored value ends at 2. If nothing is
        // unclaimed the loop is skipped, but the popup still closes.
        for (int i = lastEarn + 1; i <= currEarn; i++) {
            int n = i - 1;
            for (int j = 1; j < data[n].Count; j++) {
                // Entry 0 of the tier is skipped; each later entry names a Currency member in
                // earnType, which Enum.Parse must match exactly.
                Currency earnType = (Currency)System.Enum.Parse(typeof(Currency), data[n][j].GetField("earnType").str);
                string earn = string.Empty;
                // Songs are granted by a file-name string, everything else by an integer amount.
                if (earnType == Currency.SONG) {
                    earn = data[n][j].GetField("earn").str;
                }
                else {
                    earn = ((int)data[n][j].GetField("earn").f).ToString();
                }
                Reward(earnType, earn, FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(rewards[n].position)));
            }
            rewards[n].Find("Gift").Find("Border").gameObject.SetActive(false);
            rewards[n].Find("Gift").Find("Highlight").gameObject.SetActive(false);
            rewards[n].Find("Gift").Find("Finish").gameObject.SetActive(true);
            rewards[n].Find("Gift").Find("Box").gameObject.SetActive(false);

            // Saved after each tier rather than once at the end, so the stored count advances tier
            // by tier.
            AchievementData.SetInt(AchievementType.NOTE_EVENT_EARN, i);
        }
        //END

        btnClaim.gameObject.SetActive(false);
        // Both buttons are hidden, so only one claim happens before AutoClose runs.
        btnDoubleRewards.gameObject.SetActive(false);

        StartCoroutine(AutoClose());
    }

    void BtnDoubleRewards_Click() {
        for (int i = lastEarn + 1; i <= currEarn; i++) {
            int n = i - 1;
            for (int j = 1; j < data[n].Count; j++) {
                Currency earnType = (Currency)System.Enum.Parse(typeof(Currency), data[n][j].GetField("earnType").str);
                string earn = string.Empty;
                if (earnType == Currency.SONG) {
                    earn = data[n][j].GetField("earn").str;
                }
                else {
                    // The cast binds before the multiply, so a fractional amount is truncated and
                    // then doubled (2.7 becomes 4); song rewards are not doubled.
                    earn = ((int)data[n][j].GetField("earn").f * 2).ToString();
                }
                Reward(earnType, earn, FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(rewards[n].position)));
            }
            rewards[n].Find("Gift").Find("Border").gameObject.SetActive(false);
            rewards[n].Find("Gift").Find("Highlight").gameObject.SetActive(false);
            rewards[n].Find("Gift").Find("Finish").gameObject.SetActive(true);
            rewards[n].Find("Gift").Find("Box").gameObject.SetActive(false);

            AchievementData.SetInt(AchievementType.NOTE_EVENT_EARN, i);
        }
        //END

        btnClaim.gameObject.SetActive(false);
        btnDoubleRewards.gameObject.SetActive(false);

        StartCoroutine(AutoClose());
    }

    /// <summary>
    /// Plays a flying-icon effect from sourcePos to the currency's header bar icon and adds the
    /// amount to the stored balance; value must parse as an int for the three currencies. Currency
    /// values not listed do nothing.
    /// </summary>
    void Reward(Currency currency, string value, Vector3 sourcePos) {
        switch (currency) {
            case Currency.DIAMOND:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.diamondBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.diamondBar, currency);
                PlayerData.Instance.SetIntValue("PlayerDiamond", PlayerData.Instance.Diamond + int.Parse(value));
                break;
            case Currency.GOLD:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.goldBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.goldBar, currency);
                PlayerData.Instance.SetIntValue("PlayerGold", PlayerData.Instance.Gold + int.Parse(value));
                break;
            case Currency.LIVE:
                targetPos = FlatEffect.WorldToAnimationPos(UISupport.Instance.uiCamera.WorldToScreenPoint(UISupport.Instance.liveBar.Find("Icon").position));
                FlatEffect.Instance.ReceiveCurrency(targetPos, sourcePos, UISupport.Instance.liveBar, currency);
                PlayerData.Instance.SetIntValue("PlayerLive", PlayerData.Instance.Live + int.Parse(value));
                break;
            case Currency.SONG:
                GSetting.NoteEventUnlockSong = value;
                PlayerData.Instance.UnlockEventSong(value);

                // A path such as "my_song.mp3" gets the display name "my song"; the song is
                // inserted at index 0 of GSetting.ListSong, and the home screen reloads its list
                // when it exists.
                Song song = new Song();
                song.Path = value;
                song.Name = value.Replace(".mp3", string.Empty).Replace("_", " ");
                GSetting.ListSong.Insert(0, song);
                if (HomeController.Instance) {
                    HomeController.Instance.LoadSong(false);
                }

                UISupport.Instance.ShowPopup("UnlockEventSong", 0f);
                break;
        }
    }

    IEnumerator AutoClose() {
        yield return new WaitForSeconds(1);
        Close();
    }
}
