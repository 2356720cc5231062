/// <summary>
/// Four rows or five; GameSave stores it as int, 0 meaning FourLine.
/// </summary>
public enum GameMode
{
    FourLine,
    FiveLine
}
