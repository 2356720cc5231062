/*
 * Builds the table's rows from an inactive template and reads the numbers of the cards placed in
 * them. A row is found by its name, "Line" plus its index, and the row count comes from
 * GameInf.MAXLine. That count follows the current mode, so the mode must be set before CreatLine
 * runs and stay the same while the rows are saved or checked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On SetCards: child 0 is the inactive row template and child 1 "xuxian", so row i, named
/// "Line" + i, is child i + 2.
/// </summary>
public class TopLineManager : MonoBehaviour
{
    public void CreatLine()
    {
        // Each row gets an equal share of the width: 1000 across 4 rows puts them at x offsets 0,
        // 250, 500 and 750.
        float width = ((RectTransform)transform).sizeDelta.x / GameInf.MAXLine;
        for (int i = 0; i < GameInf.MAXLine; i++)
        {
            Transform line = Instantiate(transform.GetChild(0), transform);
            line.name = "Line" + i;
            line.position = transform.position + new Vector3(width * i, 0, 0);
            line.gameObject.SetActive(true);
        }
    }

    private Transform Cards(int line)
    {
        // This is null until CreatLine has made row line.
        return transform.Find("Line" + line + "/Cards");
    }

    public void SaveEveryLine()
    {
        var rows = new List<List<int>>();
        for (int i = 0; i < GameInf.MAXLine; i++)
        {
            var row = new List<int>();
            Transform cards = Cards(i);
            for (int k = 0; k < cards.childCount; k++)
            {
                // Numbers are saved in child order, which Group lays out from the row's top down.
                row.Add(cards.GetChild(k).GetComponent<CardUI>().card.Num);
            }
            rows.Add(row);
        }
        GameSave.Instance().SetSave(Table.Instance().NowGameMode, rows);
    }

    public bool Is_haveCardInGroud()
    {
        for (int i = 0; i < GameInf.MAXLine; i++)
        {
            if (Cards(i).childCount > 0)
            {
                return true;
            }
        }
        return false;
    }
}
