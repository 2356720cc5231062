using UnityEngine.UI;

/// <summary>
/// The pause screen: shows the current mode's score and highest score.
/// </summary>
public class UI_Stop : UIBase
{
    public Text NowSorce;
    public Text HighestSorce;

    public void UpDateSorce()
    {
        bool five = Table.Instance().NowGameMode == GameMode.FiveLine;
        NowSorce.text = PokesTool.HuanSuan(five ? GameSave.Instance().GetNowSorce_five : GameSave.Instance().GetNowSorce_four);
        HighestSorce.text = PokesTool.HuanSuan(five ? GameSave.Instance().GetHighestSorce_five : GameSave.Instance().GetHighestSorce_four);
    }
}
