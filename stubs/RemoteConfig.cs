// Stand-in for the remote-config service: there is no server here. What it sends is read from
// the file remoteconfig.txt in persistentDataPath, one Key=value a line (a JSON value on one
// line); no file, nothing is sent.
using System.IO;
using UnityEngine;

public static class RemoteConfig
{
    public static bool TryGetValue(string key, out string value)
    {
        value = null;
        string file = Path.Combine(Application.persistentDataPath, "remoteconfig.txt");
        if (!File.Exists(file))
            return false;
        foreach (string line in File.ReadAllLines(file))
        {
            string[] pair = line.Split('=', 2);
            if (pair.Length == 2 && pair[0].Trim() == key)
            {
                value = pair[1].Trim();
                return true;
            }
        }
        return false;
    }
}
