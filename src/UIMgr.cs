using UnityEngine;

/// <summary>
/// Opens and closes the screens: each is Resources "UI/" + name, made under the scene's Canvas and
/// named name, so it can be found by name.
/// </summary>
public class UIMgr
{
    private static UIMgr instance;

    public static UIMgr Instance()
    {
        return instance ?? (instance = new UIMgr());
    }

    private static Transform Canvas => GameObject.Find("Canvas").transform;

    // With single set, a screen already open is kept instead of opening another.
    public GameObject GetUI(string name, bool single = false)
    {
        if (single && IsOpend(name))
        {
            return Canvas.Find(name).gameObject;
        }
        GameObject ui = Object.Instantiate(Resources.Load<GameObject>("UI/" + name), Canvas);
        ui.name = name;
        return ui;
    }

    public void CloseUI(string name)
    {
        Transform ui = Canvas.Find(name);
        if (ui != null)
        {
            Object.Destroy(ui.gameObject);
        }
    }

    public bool IsOpend(string name)
    {
        return Canvas.Find(name) != null;
    }
}
