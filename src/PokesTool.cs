using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The play's shared state (the undo records, the card being moved, the combo) and its helpers.
/// </summary>
public static class PokesTool
{
    // Undo records: the names of the rows the last card went to, and the new cards dealt after it.
    public static List<string> CheXiaoUse = new List<string>();
    public static List<UnityEngine.Transform> chexiaoyongNewCards = new List<UnityEngine.Transform>();

    public static CardUI MoveCard;
    public static bool is_move;
    public static bool is_haveProCard;
    public static bool Is_FirstRunApp = true;

    // Merges in a row of the current move; scores are multiplied by it.
    public static int ContineDestory = 1;

    // The score as shown: 1500 as 1.5K, 2500000 as 2.5M.
    public static string HuanSuan(int sorce)
    {
        if (sorce >= 1000000)
        {
            return (sorce / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
        if (sorce >= 1000)
        {
            return (sorce / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
        }
        return sorce.ToString();
    }

    // The experience the current level needs, growing with the level.
    public static int Get_LeveUpNeedExperience()
    {
        return (GameSave.Instance().GetLevel + 1) * 300;
    }

    // Clears the current mode's rows, score and multiplier, so a new game starts from defaults.
    public static void CleanLocaSave()
    {
        GameMode mode = Table.Instance().NowGameMode;
        GameSave.Instance().SetSave(mode, new List<List<int>>());
        if (mode == GameMode.FiveLine)
        {
            GameSave.Instance().GetNowSorce_five = 0;
        }
        else
        {
            GameSave.Instance().GetNowSorce_four = 0;
        }
        GameSave.Instance().GetMuilple = 1;
    }
}
