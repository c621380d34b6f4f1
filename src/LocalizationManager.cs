/*
 * Reads key,text lines from the localization resource when instance is first built. GetString
 * returns the stored text, or the key itself if it is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
    public static readonly LocalizationManager instance = new LocalizationManager();
    readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    LocalizationManager()
    {
        TextAsset txtAsset = (TextAsset)Resources.Load("localization", typeof(TextAsset));
        foreach (string line in txtAsset.text.Split('\n'))
        {
            // Splits at the first comma only: "title,Hello, world" gives key title and value
            // "Hello, world". Lines without a comma are skipped, and a later duplicate key wins.
            string[] tmp = line.Trim().Split(',', 2);
            if (tmp.Length == 2)
            {
                texts[tmp[0]] = tmp[1];
            }
        }
    }

    public string GetString(string key)
    {
        return texts.TryGetValue(key, out string text) ? text : key;
    }
}
