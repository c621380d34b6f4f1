/*
 * GameTest is the base for every game test and resets shared static state around each one. The
 * constructor clears the engine, points persistentDataPath at a new temporary folder, sets
 * GSetting flags to fixed values, signs Facebook out and registers the scenes. Dispose puts
 * RemoteCfg.Defaults back from the copy taken at startup and deletes the folder. Test
 * parallelization is turned off because all tests share these statics. The helpers start the game
 * and then find, read and click UI objects by path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from nothing: no objects, fresh PlayerPrefs in its own persistentDataPath,
// the shipped defaults, and the scenes from the example's builders.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The copy is taken once, when the type initialises and before any test edits Defaults, so
    /// Dispose can undo tests that change a default such as GlobalSale.
    /// </summary>
    protected static readonly Dictionary<RemoteKey, string> Shipped = new Dictionary<RemoteKey, string>(RemoteCfg.Defaults);

    protected GameTest()
    {
        Engine.Reset();
        // Each test gets its own folder, so files like songconfig.csv or remoteconfig.txt written
        // by one test cannot reach the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
        GSetting.ListSong = new List<Song>();
        GSetting.saleItem = null;
        GSetting.isEventNote = true;
        GSetting.IsCanShowForceUpdate = true;
        GSetting.IsNeedShowTreasureShop = false;
        GSetting.IsActiveFacebook = false;
        FB.IsLoggedIn = false;
        Program.RegisterScenes();
    }

    public void Dispose()
    {
        // Every copied key gets its shipped value back. A key a test added that is not in the copy
        // would stay.
        foreach (KeyValuePair<RemoteKey, string> pair in Shipped)
            RemoteCfg.Defaults[pair.Key] = pair.Value;
        Directory.Delete(Application.persistentDataPath, true);
    }

    // 0.Init, then 1.Home, as the game starts.
    protected static HomeController StartGame()
    {
        SceneManager.LoadScene("0.Init");
        // The 0.1 s of simulated time is what gets the game to 1.Home. If Home is not up by then,
        // the returned Instance is null.
        Program.Wait(0.1f);
        return HomeController.Instance;
    }

    protected static Transform Find(string path)
    {
        return Program.Find(path);
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static void Click(string path)
    {
        // The onClick event is invoked directly rather than through a pointer. The one-frame step
        // then lets Update and next-frame coroutines run before the test checks anything.
        Find(path).GetComponent<Button>().onClick.Invoke();
        Engine.Step(Program.FrameTime);
    }

    protected static int CountUnderUISupport(string name)
    {
        // Only direct children whose name matches are counted, so a popup shown twice counts 2.
        int count = 0;
        for (int i = 0; i < UISupport.Instance.transform.childCount; i++)
            if (UISupport.Instance.transform.GetChild(i).name == name)
                count++;
        return count;
    }
}
