using UnityEngine;

/// <summary>
/// On the scene's Canvas: the time played, in seconds.
/// </summary>
public class CardManager : MonoBehaviour
{
    public static CardManager instance;

    public float PlayerTime;

    void Awake()
    {
        instance = this;
    }
}
