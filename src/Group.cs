using UnityEngine;

/// <summary>
/// Lays its cards out down from its top, space apart, whenever their number changes.
/// </summary>
public class Group : MonoBehaviour
{
    public float space;
    private int laidOut = -1;

    void Update()
    {
        if (transform.childCount == laidOut)
        {
            return;
        }
        laidOut = transform.childCount;
        for (int i = 0; i < laidOut; i++)
        {
            transform.GetChild(i).position = transform.position - new Vector3(0, space * i, 0);
        }
    }
}
