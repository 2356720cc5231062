using System;

/// <summary>
/// A card's value: its number, or a prop kind (0 wildcard, 1 bomb, 2 undo; -1 for a number card).
/// </summary>
[Serializable]
public class Card
{
    public int Num;
    public int GetPropNum = -1;
}
