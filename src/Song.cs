/*
 * Holds one song's settings. The column constructor fills them from one row of the song config,
 * reading each column by its index and parsing the numbers and the price currency.
 */
using System;
using System.Globalization;

public class Song
{
    public int Level;
    public string Path;
    public string Name;
    public int Price;
    public Currency PriceType;
    public int BoxPercent1;
    public int BoxPercent2;
    public int BoxPercent3;
    public int MaxBox;
    public string Difficulty; //localization key
    public float Volume;
    public int Theme;
    public int Version;
    public int StarBonus1;
    public int StarBonus2;
    public int StarBonus3;
    public int MinChallenge;
    public int MaxChallenge;
    public int ChallengeStep;
    public bool TryPlay;
    public float NotePercent;
    public float Velocity;

    public Song()
    {
    }

    //columns in the order of songconfig.csv
    public Song(string[] columns)
    {
        // A row needs at least 21 columns, else IndexOutOfRangeException; an empty or non-numeric
        // cell throws FormatException from int.Parse.
        Level = int.Parse(columns[0]);
        Path = columns[1];
        Name = columns[2];
        Price = int.Parse(columns[3]);
        PriceType = (Currency)Enum.Parse(typeof(Currency), columns[4]);
        BoxPercent1 = int.Parse(columns[5]);
        BoxPercent2 = int.Parse(columns[6]);
        BoxPercent3 = int.Parse(columns[7]);
        MaxBox = int.Parse(columns[8]);
        Difficulty = columns[9];
        // The invariant culture makes "0.8" read as 0.8 even where the current culture uses a
        // decimal comma.
        Volume = float.Parse(columns[10], CultureInfo.InvariantCulture);
        Theme = int.Parse(columns[11]);
        Version = int.Parse(columns[12]);
        StarBonus1 = int.Parse(columns[13]);
        StarBonus2 = int.Parse(columns[14]);
        StarBonus3 = int.Parse(columns[15]);
        MinChallenge = int.Parse(columns[16]);
        MaxChallenge = int.Parse(columns[17]);
        ChallengeStep = int.Parse(columns[18]);
        // Only the exact text "1" sets TryPlay; "true" or "1 " leaves it false.
        TryPlay = columns[19] == "1";
        NotePercent = float.Parse(columns[20], CultureInfo.InvariantCulture);
    }
}
