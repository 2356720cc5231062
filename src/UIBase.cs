using UnityEngine;

/// <summary>
/// Base of the screens UIMgr opens: holds the event a screen raises to go on to the next one.
/// </summary>
public class UIBase : MonoBehaviour
{
    protected GameEvent onGoNext;
}
