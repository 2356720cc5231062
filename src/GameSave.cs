/*
 * Keeps no state of its own: each property reads PlayerPrefs under a fixed key, with a default
 * when the key is absent, and each setter writes the key and flushes at once. The single instance
 * comes from Instance(). A mode's rows of cards are stored as one string, rows joined by '|' and
 * the numbers within a row by ','.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The saved game, kept in PlayerPrefs: undo and drop counts, scores and highest scores per mode,
/// level, experience, multiplier, the guide flags, the mode, and each mode's rows of cards.
/// </summary>
public class GameSave
{
    private static GameSave instance;

    public static GameSave Instance()
    {
        return instance ?? (instance = new GameSave());
    }

    private static int Get(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    private static void Set(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Cast from the stored int; with nothing saved this gives 0, which is FourLine.
    /// </summary>
    public GameMode GetGameMode { get { return (GameMode)Get("GameMode", 0); } set { Set("GameMode", (int)value); } }
    public int GetLevel { get { return Get("Level", 1); } set { Set("Level", value); } }
    public int GetExperience { get { return Get("Experience", 0); } set { Set("Experience", value); } }
    public int GetThisLeveMaxExperience { get { return Get("ThisLeveMaxExperience", 0); } set { Set("ThisLeveMaxExperience", value); } }
    public int GetMuilple { get { return Get("Muilple", 1); } set { Set("Muilple", value); } }
    public int GetIs_FirstWNP { get { return Get("Is_FirstWNP", 0); } set { Set("Is_FirstWNP", value); } }
    public int GetIs_FirstZD { get { return Get("Is_FirstZD", 0); } set { Set("Is_FirstZD", value); } }
    public int GetIs_FirstCX { get { return Get("Is_FirstCX", 0); } set { Set("Is_FirstCX", value); } }
    public int GetCXnum_4 { get { return Get("CXnum_4", 1); } set { Set("CXnum_4", value); } }
    public int GetCXnum_5 { get { return Get("CXnum_5", 1); } set { Set("CXnum_5", value); } }
    /// <summary>
    /// Defaults come from GameDefind: 5 drops in the four-row mode, 3 in the five-row one.
    /// </summary>
    public int GetHowMangDropCount_4 { get { return Get("HowMangDropCount_4", GameDefind.FourLineCanDropCards); } set { Set("HowMangDropCount_4", value); } }
    public int GetHowMangDropCount_5 { get { return Get("HowMangDropCount_5", GameDefind.FiveLineCanDropCards); } set { Set("HowMangDropCount_5", value); } }
    /// <summary>
    /// The private setter means only the NowSorce setters below can raise it.
    /// </summary>
    public int GetHighestSorce_four { get { return Get("HighestSorce_four", 0); } private set { Set("HighestSorce_four", value); } }
    public int GetHighestSorce_five { get { return Get("HighestSorce_five", 0); } private set { Set("HighestSorce_five", value); } }

    // A score above the highest raises the highest.
    public int GetNowSorce_four
    {
        get { return Get("NowSorce_four", 0); }
        // With a highest of 800, setting 500 leaves it at 800 and setting 900 raises it to 900;
        // each set writes and flushes twice.
        set { Set("NowSorce_four", value); GetHighestSorce_four = Math.Max(value, GetHighestSorce_four); }
    }

    public int GetNowSorce_five
    {
        get { return Get("NowSorce_five", 0); }
        set { Set("NowSorce_five", value); GetHighestSorce_five = Math.Max(value, GetHighestSorce_five); }
    }

    // The saved rows of a mode, each a list of card numbers; none when nothing is saved.
    public List<List<int>> GetSave(GameMode mode)
    {
        string rows = PlayerPrefs.GetString("Save_" + mode, "");
        // A cleared save reads as no rows, because SetSave writes an empty string for an empty
        // list.
        if (rows == "")
        {
            return new List<List<int>>();
        }
        // Rows [[2,4],[],[8]] are saved as "2,4||8"; the middle "" splits into an empty row, so
        // the row count survives. A lone empty row, though, is saved as "" and reads back as no
        // rows at all.
        return rows.Split('|').Select(row => row.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList()).ToList();
    }

    public void SetSave(GameMode mode, List<List<int>> rows)
    {
        PlayerPrefs.SetString("Save_" + mode, string.Join("|", rows.Select(row => string.Join(",", row))));
        PlayerPrefs.Save();
    }
}
