using UnityEngine;

/// <summary>
/// Moves its object, or scales it, from one value to another over duration seconds, then calls
/// OnFinshed.
/// </summary>
public class BasicTween : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 0.3f;
    public bool scale;
    public GameEvent OnFinshed;
    private float time = -1;

    public void Play()
    {
        time = 0;
    }

    void Update()
    {
        if (time < 0)
        {
            return;
        }
        time += Time.deltaTime;
        Vector3 now = Vector3.Lerp(from, to, time / duration);
        if (scale)
        {
            transform.localScale = now;
        }
        else
        {
            transform.position = now;
        }
        if (time >= duration)
        {
            time = -1;
            OnFinshed?.Invoke();
        }
    }
}
