/*
 * Static shared state: the 1080×1920 design size, positions one screen width off either side, and
 * the lists InitController fills at startup. It also holds the current selection, challenge, sale
 * and mode that other screens read, such as ListSong[SelectedId] in GameController.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GSetting
{
    public const float ScreenWidth = 1080;
    public const float ScreenHeight = 1920;
    /// <summary>
    /// Height over width: a 1080×1920 screen gives about 1.78.
    /// </summary>
    public static float ScreenRatio { get { return (float)Screen.height / Screen.width; } }
    public static readonly Vector3 LeftPos = new Vector3(-ScreenWidth, 0, 0);
    public static readonly Vector3 RightPos = new Vector3(ScreenWidth, 0, 0);

    public static List<Song> ListSong = new List<Song>();
    public static List<Song> ListSongOnline = new List<Song>();
    public static List<AchievementItem> ListAchievement = new List<AchievementItem>();
    public static List<GlobalSaleItem> ListGlobalSale = new List<GlobalSaleItem>();
    public static List<SpecialOfferItem> ListSpecialOffer = new List<SpecialOfferItem>();
    public static List<MonoBehaviour> AllFileObject = new List<MonoBehaviour>();

    public static int SelectedId;
    public static GameMode GameMode;
    public static LineMode LineMode;
    public static ChallengeItem CurrentChallenge;
    public static SaleItem saleItem;
    public static SaleType saleType;
    public static string NoteEventUnlockSong;

    public static bool isEventNote = true;
    public static bool IsCanShowForceUpdate = true;
    public static bool IsNeedShowTreasureShop;
    public static bool IsActiveFacebook;
    public static bool IsUseContentTool = false;
}
