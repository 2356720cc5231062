// Does Unity's part for the play screen: loads the scene, opens UI_Game in the mode given
// (FourLine or FiveLine), runs frames, clicks Stop, and prints the texts of the active objects.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

Prefabs.OpenScene();
Table.Instance().NowGameMode = Enum.Parse<GameMode>(args.Length > 0 ? args[0] : "FourLine");
UI_Game game = UIMgr.Instance().GetUI("UI_Game").GetComponent<UI_Game>();
game.StateInit(() => Debug.Log("event: next (game over)"), () => Debug.Log("event: back to start"));
for (int i = 0; i < 10; i++)
{
    Scene.Frame(0.1f);
}
game.Stop.onClick.Invoke();
Scene.Frame(0.1f);
Print(GameObject.Find("Canvas").transform, "");

static void Print(Transform node, string path)
{
    path += "/" + node.name;
    string text = node.GetComponent<Text>()?.text ?? node.GetComponent<TextMeshProUGUI>()?.text;
    if (text != null)
    {
        Console.WriteLine(path + ": " + text);
    }
    for (int i = 0; i < node.childCount; i++)
    {
        if (node.GetChild(i).gameObject.activeInHierarchy)
        {
            Print(node.GetChild(i), path);
        }
    }
}
