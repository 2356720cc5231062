/// <summary>
/// A callback with no arguments, such as BasicTween's OnFinshed.
/// </summary>
public delegate void GameEvent();
