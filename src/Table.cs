/// <summary>
/// The table being played: its mode, four or five rows.
/// </summary>
public class Table
{
    private static Table instance;

    public GameMode NowGameMode;

    public static Table Instance()
    {
        return instance ?? (instance = new Table());
    }
}
