// Stand-in for the editor's prefabs and the opening scene, which are Unity assets and are not
// written: builds in code the object trees of UI_Game's and UI_Stop's prefabs, which Resources.Load
// serves, and the scene's root "Canvas" holding CardManager.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static void OpenScene()
    {
        Scene.Load(Node<CardManager>(null, "Canvas").gameObject);
    }

    // UI/UI_Game and UI/UI_Stop; any other path gives a blank placeholder named after its last part.
    public static GameObject Build(string path)
    {
        switch (path)
        {
            case "UI/UI_Game":
                return Game();
            case "UI/UI_Stop":
                return Stop();
            default:
                // Any path with no tree built here gives a new blank object, where Unity's
                // Resources.Load gives null for a missing asset.
                return new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        }
    }

    private static Transform Node(Transform parent, string name, bool active = true)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        node.SetActive(active);
        return node.transform;
    }

    private static T Node<T>(Transform parent, string name, bool active = true) where T : Component, new()
    {
        return Node(parent, name, active).gameObject.AddComponent<T>();
    }

    private static void Card(Transform parent, bool active)
    {
        CardUI card = Node<CardUI>(parent, "Card", active);
        card.gameObject.AddComponent<Image>();
        card.TweenPos = card.gameObject.AddComponent<BasicTween>();
        card.TweenScale = card.gameObject.AddComponent<BasicTween>();
        card.TweenScale.scale = true;
        card.TweenScale.from = new Vector3(1.2f, 1.2f, 1);
        card.TweenScale.to = new Vector3(1, 1, 1);
        Node<TextMeshProUGUI>(card.transform, "Text");
    }

    // A mark holding a "Time" label.
    private static Text Label(Transform parent, string name)
    {
        return Node<Text>(Node(parent, name, false), "Time");
    }

    private static GameObject Game()
    {
        UI_Game game = Node<UI_Game>(null, "UI_Game");
        Transform root = game.transform;
        game.SetCards = Node(root, "SetCards");
        game.SetCards.gameObject.AddComponent<TopLineManager>();
        ((RectTransform)game.SetCards).sizeDelta = new Vector2(1000, 1400);
        game.cardSetRoot = Node<Image>(root, "CardSetRoot");
        LineManager line = Node<LineManager>(game.SetCards, "Line", false);
        line.cardSetRoot = game.cardSetRoot;
        Node<Group>(line.transform, "Cards");
        Node(line.transform, "TouMing");
        Node(game.SetCards, "xuxian");
        NewCardLineManager newCards = Node<NewCardLineManager>(root, "NewCards");
        newCards.cardSetRoot = game.cardSetRoot;
        newCards.transform.position = new Vector3(500, -1600, 0);
        game.NewCards = newCards.transform;
        Card(game.NewCards, false);
        Card(root, true);
        Node(root, "Prop");

        game.TopButton = Node(root, "TopButton");
        game.Muilple_tran = Node(game.TopButton, "HowManyMuilple");
        game.Muilple = Node<TextMeshProUGUI>(game.Muilple_tran, "num");
        game.Now_Sorce = Node<Text>(Node(game.TopButton, "NowSorce"), "NowSorce");
        game.highestSorce = Node<TextMeshProUGUI>(game.TopButton, "HighestSorce");
        game.Now_Leve = Node<TextMeshProUGUI>(Node<Image>(game.TopButton, "NowLeve").transform, "Text");
        game.Next_Leve = Node<TextMeshProUGUI>(Node<Image>(game.TopButton, "NextLeve").transform, "Text");
        game.Experience = Node<Image>(game.TopButton, "Experience");
        game.Stop = Node<Button>(game.TopButton, "Stop");

        game.DownButton = Node(root, "DownButton");
        game.TranshCan = Node<Image>(game.DownButton, "TranshCan");
        game.howMangDropLefte = Node<Text>(game.TranshCan.transform, "HowMangDropLeft");
        game.howMangDropLefte.text = "0";
        game.TranshCanKuang = Node<Image>(game.DownButton, "TranshCanKuang");
        game.ShiPin = Node<Button>(game.DownButton, "ShiPin", false);
        game.CheXiao = Node<Button>(game.DownButton, "CheXiao", false);
        BasicTween pop = game.CheXiao.gameObject.AddComponent<BasicTween>();
        pop.scale = true;
        pop.to = new Vector3(1, 1, 1);
        Node<Text>(game.CheXiao.transform, "Text");
        game.Shipin_CX = Node<Button>(game.DownButton, "Shipin_CX", false);
        game.CanotCX = Node(game.DownButton, "CanotCX");
        game.cx_TimeText = Label(game.DownButton, "CX_NoAD");
        game.CX_NoAD = game.cx_TimeText.transform.parent.gameObject;
        game.trash_TimeText = Label(game.DownButton, "CanotDrop");
        game.CanotDrop = game.trash_TimeText.transform.parent;

        game.X123_Mu = Node(root, "X123_Mu", false);
        game.X123_Mu.gameObject.AddComponent<BasicTween>();
        Node<Text>(Node<Image>(game.X123_Mu, "BG").transform, "Text");
        return game.gameObject;
    }

    private static GameObject Stop()
    {
        UI_Stop stop = Node<UI_Stop>(null, "UI_Stop");
        stop.NowSorce = Node<Text>(stop.transform, "NowSorce");
        stop.HighestSorce = Node<Text>(stop.transform, "HighestSorce");
        return stop.gameObject;
    }
}
