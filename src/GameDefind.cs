/// <summary>
/// Fixed numbers: each mode's default drop count, and ExperienceMup.
/// </summary>
public static class GameDefind
{
    public const int FourLineCanDropCards = 5;
    public const int FiveLineCanDropCards = 3;
    public const int ExperienceMup = 10;
}
