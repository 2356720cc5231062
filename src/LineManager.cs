using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of cards.
/// </summary>
public class LineManager : MonoBehaviour
{
    public bool is_hepaiing;
    public Image cardSetRoot;

    // The card size from the rows' width: a row's width less a margin, cards 1.4 times as tall,
    // overlapping in the row so that a third of each shows.
    public void CalculateSize()
    {
        float width = ((RectTransform)transform.parent).sizeDelta.x / GameInf.MAXLine * 0.9f;
        cardSetRoot.rectTransform.sizeDelta = new Vector2(width, width * 1.4f);
        GetComponentInChildren<Group>(true).space = width * 1.4f / 3;
    }
}
