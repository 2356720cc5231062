using UnityEngine;

public static class GameInf
{
    // Level colours, cycled every seven levels; slot 0 is never used.
    public static Color[] leve =
    {
        new Color(1, 1, 1),
        new Color(0.95f, 0.3f, 0.3f),
        new Color(0.95f, 0.6f, 0.2f),
        new Color(0.95f, 0.85f, 0.2f),
        new Color(0.3f, 0.8f, 0.3f),
        new Color(0.2f, 0.6f, 0.95f),
        new Color(0.6f, 0.35f, 0.9f),
    };

    public static Color TranshCanKuang_Normal = new Color(1, 1, 1);

    public static int MAXLine => Table.Instance().NowGameMode == GameMode.FiveLine ? 5 : 4;

    // A row is full once it holds MAXCardInLine + 1 cards.
    public static int MAXCardInLine = 7;
}
