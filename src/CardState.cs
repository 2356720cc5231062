/// <summary>
/// A card's state, held in CardUI; Idle is its one value.
/// </summary>
public enum CardState
{
    Idle
}
