/*
 * Builds and maintains the shared song list GSetting.ListSong. LoadData fills it from a CSV in
 * persistent storage, falls back to the bundled "songconfig" text resource when the file is
 * missing or reading fails, and finishes every path with OnLoadDataDone, which flags
 * InitController. SaveData writes the list back as CSV with a header row that LoadData skips,
 * while _SaveData writes the JSON layout that LoadDataFromJson reads. The lookup helpers scan the
 * list from the start and return the first match, so duplicate Levels or Paths resolve to the
 * earliest entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SongItemData : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged and are not destroyed
    /// here.
    /// </summary>
    public static SongItemData Instance;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void LoadData()
    {

        string filePath = UISupport.GetPersistentPath() + "songconfig.csv";
        if (!System.IO.File.Exists(filePath))
        {
            // Missing file: copy the bundled resource to persistent storage for next time, then
            // parse the resource itself rather than the file just written.
            WriteDefaultData();

            GSetting.ListSong = LoadDefaultData();
            OnLoadDataDone();
        }
        else
        {
            try
            {
                GSetting.ListSong = new List<Song>();

                // Unlocked event songs go first, named from their path by dropping ".mp3" and
                // turning underscores into spaces, e.g. "night_drive.mp3" becomes "night drive".
                for(var i = 0; i < PlayerData.Instance.UnlockedEventSong.Count; i++)
                {
                    Song song = new Song();
                    song.Path = PlayerData.Instance.UnlockedEventSong[i];
                    song.Name = PlayerData.Instance.UnlockedEventSong[i].Replace(".mp3", string.Empty).Replace("_", " ");
                    GSetting.ListSong.Add(song);
                }

                using (System.IO.StreamReader rd = new System.IO.StreamReader(filePath))
                {
                    string line = string.Empty;
                    // Row 0 is the header and is skipped; reading stops at end of file or at the
                    // first empty line, so rows after a blank line are ignored.
                    for(int i = 0;;i++)
                    {
                        if ((line = rd.ReadLine()) != null && line != string.Empty)
                        {
                            if (i != 0)
                            {
                                // Fields are split on every comma with no quoting, so a Name or
                                // Path containing a comma would spread across extra columns.
                                string[] tmp = line.Split(',');

                                Song song = new Song(tmp);
                                // Rows whose Path is already an unlocked event song are dropped,
                                // so each such song appears once.
                                if (!PlayerData.Instance.UnlockedEventSong.Contains(song.Path))
                                    GSetting.ListSong.Add(song);
                            }
                        }
                        else break;
                    }
                }
                OnLoadDataDone();
            }
            catch (Exception es)
            {
                // Any failure, including one thrown by new Song(tmp), discards the partly built
                // list, event songs included, and replaces it with the bundled defaults.
                Debug.Log(es.Message);
                WriteDefaultData();

                GSetting.ListSong = LoadDefaultData();
                OnLoadDataDone();
            }

        }
    }

    private void OnLoadDataDone()
    {
        Debug.Log("Loaded " + GSetting.ListSong.Count.ToString() + " songs");
        // The flag is only set when an InitController exists; otherwise only the log runs.
        if (InitController.Instance != null)
        {
            InitController.Instance.loadedSongData = true;
        }
    }

    public void WriteDefaultData()
    {
        // Errors such as a missing resource are only logged, so callers continue and
        // LoadDefaultData reads the resource on its own.
        try
        {
            TextAsset txtAsset = (TextAsset)Resources.Load("songconfig", typeof(TextAsset));

            string txtAssetInFo = txtAsset.text;
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "songconfig.csv"), txtAssetInFo);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public List<Song> LoadDefaultData()
    {
        TextAsset txtAsset = (TextAsset)Resources.Load("songconfig", typeof(TextAsset));

        string txtAssetInFo = txtAsset.text;
        // Splits on '\n' only; a line with fewer than two comma-separated fields, such as a
        // trailing empty line, is skipped.
        string[] line = txtAssetInFo.Split('\n');

        List<Song> listSong = new List<Song>();

        // j counts lines in step with i, so only the first line, the header, is skipped.
        for (int i = 0, j = 0; i < line.Length; i++)
        {
            if (j != 0)
            {
                string[] tmp = line[i].Split(',');
                if (tmp.Length > 1)
                {
                    Song sInfor = new Song(tmp);
                    listSong.Add(sInfor);
                }
            }
            j++;
        }

        return listSong;
    }

    /// <summary>
    /// Expects data to be a JSON array of song objects; numbers arrive as floats and are truncated
    /// to int.
    /// </summary>
    public List<Song> LoadDataFromJson(JSONObject data)
    {
        List<Song> list = new List<Song>();
        for (int i = 0; i < data.Count; i++)
        {
            Song s = new Song();
            s.Level = (int)data[i].GetField("level").f;
            s.Name = data[i].GetField("name").str;

            // If reading "description" throws, the song keeps an empty Path instead of failing the
            // whole load.
            try
            {
                s.Path = data[i].GetField("description").str;
            }
            catch (Exception)
            {
                s.Path = string.Empty;
            }

            s.Velocity = data[i].GetField("velocity").f;
            // Enum.Parse needs price_type to match a Currency name exactly and throws otherwise,
            // aborting the whole call.
            s.PriceType = (Currency)Enum.Parse(typeof(Currency), data[i].GetField("price_type").str);
            s.Price = (int)data[i].GetField("price").f;
            s.Version = (int)data[i].GetField("version").f;
            list.Add(s);
        }
        return list;
    }

    public void SaveData()
    {
        // An empty list returns early and leaves any existing file in place.
        if (GSetting.ListSong.Count == 0)
        {
            return;
        }

        if (System.IO.File.Exists(UISupport.GetPersistentPath() + "songconfig.csv"))
        {
            System.IO.File.Delete(UISupport.GetPersistentPath() + "songconfig.csv");
        }

        string line = string.Empty;
        // The header occupies row 0, which LoadData skips.
        line += "Level,Path,Name,Price,PriceType,BoxPercent1,BoxPercent2,BoxPercent3,MaxBox,Difficulty,Volume,Theme,Version,StarBonus1,StarBonus2,StarBonus3,MinChallenge,MaxChallenge,ChallengeStep,TryPlay,NotePercent\n";
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            int tg = 0;
            // TryPlay is stored as 1 or 0.
            if (GSetting.ListSong[i].TryPlay)
            {
                tg = 1;
            }

            string l = GSetting.ListSong[i].Level + "," + GSetting.ListSong[i].Path + "," + GSetting.ListSong[i].Name
                + "," + GSetting.ListSong[i].Price + "," + GSetting.ListSong[i].PriceType.ToString()
                + "," + GSetting.ListSong[i].BoxPercent1 + "," + GSetting.ListSong[i].BoxPercent2 + "," + GSetting.ListSong[i].BoxPercent3 + "," + GSetting.ListSong[i].MaxBox
                + "," + GSetting.ListSong[i].Difficulty + "," + GSetting.ListSong[i].Volume.ToString()
                + "," + GSetting.ListSong[i].Theme + "," + GSetting.ListSong[i].Version
                + "," + GSetting.ListSong[i].StarBonus1.ToString() + "," + GSetting.ListSong[i].StarBonus2.ToString() + "," + GSetting.ListSong[i].StarBonus3.ToString()
                + "," + GSetting.ListSong[i].MinChallenge.ToString() + "," + GSetting.ListSong[i].MaxChallenge.ToString() + "," + GSetting.ListSong[i].ChallengeStep.ToString()
                + "," + tg.ToString() + "," + GSetting.ListSong[i].NotePercent.ToString();

            line += l + "\n";
        }

        System.IO.File.WriteAllText(UISupport.GetPersistentPath() + "songconfig.csv", line);
    }

    public void _SaveData()
    {
        if (GSetting.ListSong.Count == 0)
        {
            return;
        }

        if (System.IO.File.Exists(UISupport.GetPersistentPath() + "songconfig.csv"))
        {
            System.IO.File.Delete(UISupport.GetPersistentPath() + "songconfig.csv");
        }

        string line = string.Empty;
        // Emits the same keys LoadDataFromJson reads, with Path under "description", and leaves
        // the comma off the last object; it writes to the same songconfig.csv file as SaveData.
        line += "[\n";
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            line += "  {\n";
            line += "    \"level\" : " + GSetting.ListSong[i].Level + ",\n";
            line += "    \"name\" : \"" + GSetting.ListSong[i].Name + "\",\n";
            line += "    \"description\" : \"" + GSetting.ListSong[i].Path + "\",\n";
            line += "    \"velocity\" : " + GSetting.ListSong[i].Velocity + ",\n";
            line += "    \"price_type\" : \"" + GSetting.ListSong[i].PriceType + "\",\n";
            line += "    \"price\" : " + GSetting.ListSong[i].Price + ",\n";
            line += "    \"version\" : " + GSetting.ListSong[i].Version + "\n";
            if (i != GSetting.ListSong.Count - 1)
                line += "  },\n";
            else line += "  }\n";
        }

        line += "]\n";

        System.IO.File.WriteAllText(UISupport.GetPersistentPath() + "songconfig.csv", line);
    }

    public int GetNewAddId()
    {
        // Largest Level below 1000, plus one: Levels 3, 7 and 1002 give 8, and an empty list gives
        // 1.
        int max = 0;
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            if (GSetting.ListSong[i].Level > max && GSetting.ListSong[i].Level < 1000)
            {
                max = GSetting.ListSong[i].Level;
            }
        }
        return max + 1;
    }

    public int GetIndexByLevel(int level)
    {
        // Returns the index of the first song with this Level, or -1 when none matches.
        int id = -1;
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            if (GSetting.ListSong[i].Level == level)
            {
                id = i;
                break;
            }
        }

        return id;
    }

    public int GetIndexByPath(string path)
    {
        int id = -1;
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            if (GSetting.ListSong[i].Path == path)
            {
                id = i;
                break;
            }
        }

        return id;
    }

    public Song GetSongByPath(string path)
    {
        // Returns the list's own Song object, or null when no Path matches.
        Song song = null;
        for (int i = 0; i < GSetting.ListSong.Count; i++)
        {
            if (GSetting.ListSong[i].Path == path)
            {
                song = GSetting.ListSong[i];
                break;
            }
        }

        return song;
    }

    public int GetIndexOnlineByLevel(int level)
    {
        // Same search as GetIndexByLevel, but over GSetting.ListSongOnline.
        int id = -1;
        for (int i = 0; i < GSetting.ListSongOnline.Count; i++)
        {
            if (GSetting.ListSongOnline[i].Level == level)
            {
                id = i;
                break;
            }
        }

        return id;
    }

    public void Sort()
    {
        // Orders by ascending Level; List.Sort is not stable, so songs with equal Level may swap
        // places.
        GSetting.ListSong.Sort(delegate (Song s1, Song s2)
        {
            return s1.Level.CompareTo(s2.Level);
        });
    }
}
