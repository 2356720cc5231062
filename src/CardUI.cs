using TMPro;
using UnityEngine;

/// <summary>
/// A card on the screen: shows its number in the "Text" child.
/// </summary>
public class CardUI : MonoBehaviour
{
    public Card card = new Card();
    public CardState MState;
    public BasicTween TweenPos;
    public BasicTween TweenScale;

    void Update()
    {
        transform.Find("Text").GetComponent<TextMeshProUGUI>().text = card.Num.ToString();
    }
}
