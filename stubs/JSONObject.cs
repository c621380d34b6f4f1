// Stand-in for the JSONObject library the game parses JSON with, on System.Text.Json:
// only the members this project calls.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    readonly List<string> keys = new List<string>();
    readonly List<JSONObject> items = new List<JSONObject>();
    public float f;
    public string str;

    public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement)
    {
    }

    JSONObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Array:
                foreach (JsonElement e in element.EnumerateArray())
                    items.Add(new JSONObject(e));
                break;
            case JsonValueKind.Object:
                foreach (JsonProperty p in element.EnumerateObject())
                {
                    keys.Add(p.Name);
                    items.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Number:
                f = element.GetSingle();
                break;
            case JsonValueKind.String:
                str = element.GetString();
                break;
        }
    }

    // An array's element, or an object's field value, in order.
    public JSONObject this[int index] { get { return items[index]; } }
    public int Count { get { return items.Count; } }

    public JSONObject GetField(string name)
    {
        int i = keys.IndexOf(name);
        return i < 0 ? null : items[i];
    }
}
