using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On NewCards: deals the cards to place, made from the inactive template at child 0; the last
/// child is the card dealt now.
/// </summary>
public class NewCardLineManager : MonoBehaviour
{
    public Image cardSetRoot;
    // Seconds until the cards are put back on the deal spot.
    public float repositionTime;
    private static readonly System.Random random = new System.Random();

    public void CreatNewCard()
    {
        Transform card = Instantiate(transform.GetChild(0), transform);
        card.position = transform.position;
        ((RectTransform)card).sizeDelta = cardSetRoot.rectTransform.rect.size;
        card.GetComponent<CardUI>().card.Num = 2 << random.Next(6);
        card.gameObject.SetActive(true);
    }

    public void DestoryDaoShuDiErCardJB()
    {
        Destroy(transform.GetChild(transform.childCount - 2).gameObject);
    }

    void Update()
    {
        if (repositionTime > 0 && (repositionTime -= Time.deltaTime) <= 0)
        {
            for (int i = 1; i < transform.childCount; i++)
            {
                transform.GetChild(i).position = transform.position;
            }
        }
    }
}
