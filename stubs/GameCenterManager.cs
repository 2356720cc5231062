// Stand-in for Game Center sign-in: it answers at once that the player is not signed in.
using System;

public class GameCenterManager
{
    public static GameCenterManager Instance { get; } = new GameCenterManager();

    public void SetGameCenterInitCallBack(Action<bool> callBack) => callBack(false);
}
