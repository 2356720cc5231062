/*
 * Tests for the play screen, driven through the UI_Game component. Open wipes or keeps saved
 * prefs, routes console output into a buffer, clears the static undo lists, opens the scene, sets
 * the mode and hands the screen two callbacks that count game-over and back-to-start events. Each
 * test then edits rows directly or calls screen methods, steps time with Frames, and checks the
 * texts, child counts, saves and log. The game's static state survives between tests, so Open has
 * to run first in every test.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the screen opened as the example opens it, then the rules the jobs rest on.
public class PlayScreenTests
{
    /// <summary>
    /// Set by Open; Row, Dealt, Place and FillRows all read it, so none of them works before Open.
    /// </summary>
    private UI_Game game;
    /// <summary>
    /// Counters bumped by the callbacks given to StateInit: next counts game-over calls and back
    /// counts back-to-start calls.
    /// </summary>
    private int next, back;
    /// <summary>
    /// Open redirects Console into this buffer, so tests can search it for analytics events and
    /// logged messages.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    /// <summary>
    /// With resume true, PlayerPrefs is kept, so the screen reloads the game saved by the previous
    /// Open in the same test. The mode is set before StateInit so the screen is built for that
    /// mode.
    /// </summary>
    private UI_Game Open(GameMode mode = GameMode.FourLine, bool resume = false)
    {
        if (!resume)
        {
            // Wiping every pref clears saves, high scores and countdown seconds left by earlier
            // tests.
            PlayerPrefs.DeleteAll();
        }
        Console.SetOut(log);
        // Both undo lists are static and would otherwise carry records from earlier tests.
        PokesTool.CheXiaoUse.Clear();
        PokesTool.chexiaoyongNewCards.Clear();
        Prefabs.OpenScene();
        Table.Instance().NowGameMode = mode;
        game = UIMgr.Instance().GetUI("UI_Game").GetComponent<UI_Game>();
        game.StateInit(() => next++, () => back++);
        // One 0.1 s frame runs before tests start; time-based checks such as PlayerTime include
        // it.
        Frames(1);
        return game;
    }

    /// <summary>
    /// Each frame advances deltaTime seconds. Countdown tests pass 1 so that each frame is one
    /// second.
    /// </summary>
    private static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Scene.Frame(deltaTime);
        }
    }

    /// <summary>
    /// Rows are numbered from 0 under SetCards, each as "Line{row}/Cards".
    /// </summary>
    private Transform Row(int row) => game.SetCards.Find("Line" + row + "/Cards");
    /// <summary>
    /// The card on offer is the last child of NewCards. A freshly opened screen has two children
    /// there.
    /// </summary>
    private Transform Dealt => game.NewCards.GetChild(game.NewCards.childCount - 1);
    private static string Shown(Transform card) => card.Find("Text").GetComponent<TextMeshProUGUI>().text;
    private static bool Active(Component component) => component.gameObject.activeInHierarchy;

    // Places a card on a row, as the drag code would.
    private Transform Place(int row, int num)
    {
        // Clones the screen's "Card" template straight into the row, skipping placement and merge
        // rules. The number is set on the clone afterwards.
        Transform card = UnityEngine.Object.Instantiate(game.transform.Find("Card"), Row(row));
        card.GetComponent<CardUI>().card.Num = num;
        return card;
    }

    private void FillRows(int num)
    {
        for (int row = 0; row < GameInf.MAXLine; row++)
        {
            // Using <= puts MAXCardInLine + 1 equal cards in each row, so no row can take the
            // dealt card unless its number matches.
            for (int k = 0; k <= GameInf.MAXCardInLine; k++)
            {
                Place(row, num);
            }
        }
        Frames(1);
    }

    /// <summary>
    /// Four-line mode is expected to build 6 children under SetCards and five-line mode 7, which is
    /// rows + 2. The start drops are "5" and "3", and each mode logs its own analytics event.
    /// </summary>
    [Theory]
    [InlineData(GameMode.FourLine, 4, "5", "PlayFourLineCount")]
    [InlineData(GameMode.FiveLine, 5, "3", "PlayFiveLineCount")]
    public void Opens_the_screen_in_each_mode(GameMode mode, int rows, string drops, string analyticsEvent)
    {
        Open(mode);
        Assert.Equal(rows + 2, game.SetCards.childCount);
        Assert.Equal(0, Row(rows - 1).childCount);
        Assert.Equal(2, game.NewCards.childCount);
        // The first dealt card shows a number of at least 2.
        Assert.True(int.Parse(Shown(Dealt)) >= 2);
        Assert.Equal(("1", "2", "0"), (game.Now_Leve.text, game.Next_Leve.text, game.Now_Sorce.text));
        Assert.False(Active(game.Muilple_tran));
        Assert.Equal(drops, game.howMangDropLefte.text);
        Assert.Equal(1, game.GetCheXiaoNum);
        Assert.Equal("1", game.CheXiao.transform.Find("Text").GetComponent<Text>().text);
        Assert.Contains("analytics event: " + analyticsEvent, log.ToString());
    }

    [Fact]
    public void A_game_left_resumes_with_its_rows_counts_and_seconds()
    {
        Open();
        Place(0, 2);
        Place(0, 4);
        Place(0, 8);
        Place(2, 16);
        // Leaves 2 drops, no undos and a running undo countdown, then spends four seconds before
        // leaving, so the save has all of these to restore.
        game.HowMangDropLefte = 2;
        game.GetCheXiaoNum = 0;
        game.CheXiaoImageDeal(0);
        Frames(4, 1);
        game.GoBackOnClick();

        // resume keeps the prefs written by GoBackOnClick.
        Open(resume: true);
        Assert.Equal(new[] { "2", "4", "8" }, Enumerable.Range(0, 3).Select(k => Shown(Row(0).GetChild(k))));
        Assert.Equal("16", Shown(Row(2).GetChild(0)));
        Assert.Equal(0, Row(1).childCount);
        float space = Row(0).GetComponent<Group>().space;
        // With three cards in row 0, the marker sits at -2 times the row group's spacing, checked
        // to three decimals.
        Assert.Equal(-2 * space, game.SetCards.Find("Line0/TouMing").position.y, 3);
        Assert.Equal(("2", 2), (game.howMangDropLefte.text, game.HowMangDropLefte));
        Assert.Equal(0, game.GetCheXiaoNum);
        // The four seconds spent before leaving show as 00:28 once the game resumes.
        Assert.Equal("00:28", game.cx_TimeText.text);
    }

    [Fact]
    public void Back_to_start_closes_the_pause_screen_saves_the_rows_and_raises_the_event()
    {
        Open();
        Place(1, 32);
        game.Stop.onClick.Invoke();
        // Leaving is called while UI_Stop is open; it must close it as well.
        game.GoBackOnClick();
        Frames(1);
        Assert.False(UIMgr.Instance().IsOpend("UI_Stop"));
        // The save is indexed as [row][position] and holds card numbers, so row 1, position 0 is
        // 32.
        Assert.Equal(32, GameSave.Instance().GetSave(GameMode.FourLine)[1][0]);
        Assert.Equal(1, back);
    }

    [Fact]
    public void Restart_clears_the_table_and_the_save()
    {
        Open(GameMode.FiveLine);
        Place(0, 2);
        game.ChangeMuilple();
        game.ChangeSorce(4);
        game.HowMangDropLefte = 0;
        // Writes the row to the save first, so the test proves that ReGame empties a save that is
        // not empty.
        game.SetCards.GetComponent<TopLineManager>().SaveEveryLine();
        game.ReGame();
        Frames(1);
        // Five-line mode gives 7 children, and ReGame keeps that layout.
        Assert.Equal(7, game.SetCards.childCount);
        Assert.Equal(0, Row(0).childCount);
        Assert.Equal(2, game.NewCards.childCount);
        Assert.Equal(("0", 1), (game.Now_Sorce.text, game.GetMuilpe));
        Assert.Equal("3", game.howMangDropLefte.text);
        Assert.True(Active(game.TranshCan));
        Assert.Empty(GameSave.Instance().GetSave(GameMode.FiveLine));
    }

    [Fact]
    public void Undo_flies_the_last_card_back_and_starts_the_countdown()
    {
        Open();
        Transform card = Place(3, 8);
        Frames(1);
        // Records an undo of row 3 with the card on offer at that moment, as a placement would.
        PokesTool.CheXiaoUse.Add("Line3");
        PokesTool.chexiaoyongNewCards.Add(Dealt);
        // Passing 2 means the button has a use for this test.
        game.CheXiaoImageDeal(2);
        game.CheXiao.onClick.Invoke();
        Frames(5);
        // The undone card becomes the card on offer again, moved to NewCards' position, and the
        // count stays 2.
        Assert.Same(card, Dealt);
        Assert.Equal(2, game.NewCards.childCount);
        Assert.Equal(game.NewCards.position, card.position);
        Assert.Equal(0, Row(3).childCount);
        Assert.Empty(PokesTool.CheXiaoUse);
        Assert.Equal(0, game.GetCheXiaoNum);
        // Spending the only undo starts a fresh 30-second countdown and shows CX_NoAD.
        Assert.Equal("00:30", game.cx_TimeText.text);
        Assert.True(game.CX_NoAD.activeInHierarchy);
    }

    [Fact]
    public void Undo_with_nothing_recorded_only_logs()
    {
        Open();
        Place(0, 8);
        game.CheXiaoOnClick();
        Frames(1);
        Assert.Equal(1, game.GetCheXiaoNum);
        Assert.Equal(1, Row(0).childCount);
        // With no undo recorded, only the logged message changes. The undo count and the row stay
        // as they were.
        Assert.Contains("不可撤销", log.ToString());
    }

    [Fact]
    public void Drops_run_out_the_bin_hides_and_its_countdown_starts()
    {
        Open(GameMode.FiveLine);
        // Setting GetDropCardCount is expected to be read back through HowMangDropLefte.
        game.GetDropCardCount = 1;
        Assert.Equal(1, game.HowMangDropLefte);
        game.HowMangDropLefte = 0;
        Assert.False(Active(game.TranshCan));
        Assert.True(Active(game.CanotDrop));
        Assert.Equal("00:30", game.trash_TimeText.text);
        // Running out is written to the saved five-line drop count too.
        Assert.Equal(0, GameSave.Instance().GetHowMangDropCount_5);
    }

    [Fact]
    public void Countdowns_tick_each_second_and_give_back_an_undo_and_a_drop()
    {
        Open();
        game.HowMangDropLefte = 0;
        game.GetCheXiaoNum = 0;
        game.CheXiaoImageDeal(0);
        // Elapsed time is 2 s here, 42 s after the next call and 61 s after the one after it.
        Frames(2, 1);
        Assert.Equal(("00:29", "00:29"), (game.cx_TimeText.text, game.trash_TimeText.text));
        // The drop countdown is kept in the "Trash_Time" pref, so it survives a resume.
        Assert.Equal(29, PlayerPrefs.GetInt("Trash_Time", 0));
        Frames(40, 1);
        Assert.Equal("00:09", game.cx_TimeText.text);
        Frames(19, 1);
        Assert.Equal((1, 1), (game.GetCheXiaoNum, game.HowMangDropLefte));
        Assert.True(Active(game.TranshCan));
        Assert.False(Active(game.CanotDrop));
        // Once both countdowns end, one undo and one drop come back, the bin shows again and
        // XC_Time resets to 30.
        Assert.Equal(30, game.XC_Time);
    }

    [Fact]
    public void Score_takes_the_multiplier_and_combo_and_raises_the_highest()
    {
        Open();
        // The first call lifts the multiplier from 1 to 2.
        game.ChangeMuilple();
        PokesTool.ContineDestory = 3;
        game.ChangeSorce(4);
        // The combo goes back to 1 so that the second call scores without it.
        PokesTool.ContineDestory = 1;
        Assert.Equal(4 * 2 * 3 * GameDefind.ExperienceMup, game.GetNow_Sorce);
        game.ChangeSorce(50);
        // The second call adds 50 at multiplier 2 and combo 1. The total has reached thousands and
        // is shown with a "K" suffix and one decimal.
        Assert.Equal("1.2K", game.Now_Sorce.text);
        game.ReGame();
        Assert.Equal(0, game.GetNow_Sorce);
        // ReGame zeroes the score but keeps 1240, the total of both calls, as the four-line best.
        Assert.Equal(1240, GameSave.Instance().GetHighestSorce_four);
    }

    [Fact]
    public void A_full_experience_bar_levels_up()
    {
        Open();
        game.ChangeSorce(60);
        // Sixty frames give the bar time to fill and roll over.
        Frames(60);
        Assert.Equal(("2", "3", 2), (game.Now_Leve.text, game.Next_Leve.text, GameSave.Instance().GetLevel));
        // After levelling up, the bar restarts empty in the colour of the new level.
        Assert.Equal(0, game.Experience.fillAmount);
        Assert.Equal(GameInf.leve[2], game.Experience.color);
        Assert.True(UIMgr.Instance().IsOpend("UI_Card_CX"));
        Assert.NotNull(game.transform.Find("Effect_LeveUp01(Clone)"));
    }

    [Fact]
    public void Multiplier_rises_to_99_and_shows_its_badge()
    {
        Open();
        game.ChangeMuilple();
        Assert.True(Active(game.Muilple_tran));
        Assert.Equal("2", game.Muilple.text);
        // Raising it from 99 leaves it at 99.
        game.GetMuilpe = 99;
        game.ChangeMuilple();
        Assert.Equal(("99", 99), (game.Muilple.text, game.GetMuilpe));
    }

    [Fact]
    public void A_combo_pops_up_and_goes()
    {
        Open();
        Transform card = Place(1, 4);
        Frames(1);
        // A combo of 1 makes no popup.
        game.PlayMu_MoveUp(card, 1, new Color(1, 0, 0));
        Assert.Null(game.SetCards.Find("Line1/newMup"));
        game.PlayMu_MoveUp(card, 3, new Color(1, 0, 0));
        // The popup is created under the card's row and shows "X" plus the combo in the given
        // colour.
        Transform popup = game.SetCards.Find("Line1/newMup");
        Assert.Equal("X3", popup.Find("BG/Text").GetComponent<Text>().text);
        Assert.Equal(new Color(1, 0, 0), popup.Find("BG").GetComponent<Image>().color);
        Frames(5);
        Assert.Null(game.SetCards.Find("Line1/newMup"));
        // A second popup starts while the first is still showing. Once both have run, none is
        // left.
        game.PlayMu_MoveUp(card, 2, new Color(1, 0, 0));
        Frames(2);
        game.PlayMu_MoveUp(card, 3, new Color(1, 0, 0));
        Frames(5);
        Assert.Null(game.SetCards.Find("Line1/newMup"));
    }

    [Fact]
    public void Game_over_waits_for_a_last_card_that_matches_a_row()
    {
        Open();
        // A nonzero score lets the test see game over reset it.
        game.ChangeSorce(1);
        FillRows(4096);
        CardUI last = Row(2).GetChild(GameInf.MAXCardInLine).GetComponent<CardUI>();
        // Copying the dealt number onto row 2's last card gives the dealt card a match, so game
        // over must not fire.
        last.card.Num = Dealt.GetComponent<CardUI>().card.Num;
        Frames(1);
        game.PanDuan_IsGameOver();
        Assert.Equal(0, next);
        last.card.Num = 4096;
        Frames(1);
        game.PanDuan_IsGameOver();
        // Without a match, game over calls the next callback once and the score goes back to 0.
        Assert.Equal(1, next);
        Assert.Equal(0, game.GetNow_Sorce);
    }

    [Fact]
    public void Revive_takes_five_cards_off_each_row()
    {
        Open(GameMode.FiveLine);
        FillRows(4096);
        game.PanDuan_IsGameOver();
        game.FuHuoEvent();
        Frames(1);
        // Each of the five rows starts full at MAXCardInLine + 1 and should lose exactly 5 cards.
        Assert.All(Enumerable.Range(0, 5), row => Assert.Equal(GameInf.MAXCardInLine + 1 - 5, Row(row).childCount));
    }

    [Fact]
    public void A_prop_guide_shows_once_per_kind_until_cleaned()
    {
        Open();
        var canvas = GameObject.Find("Canvas").transform;
        int Opened(string name) => Enumerable.Range(0, canvas.childCount).Count(i => canvas.GetChild(i).name == name);
        game.IS_TanTishi(new Card { GetPropNum = 0 });
        // A second prop-0 card opens no second guide.
        game.IS_TanTishi(new Card { GetPropNum = 0 });
        game.IS_TanTishi(new Card { GetPropNum = 1 });
        // A card with no prop number set opens no guide.
        game.IS_TanTishi(new Card { Num = 8 });
        Assert.Equal((1, 1), (Opened("UI_WNP"), Opened("UI_Zd_")));
        // Three children in all, with one of each guide.
        Assert.Equal(3, canvas.childCount);
        // Clearing the local data lets the prop-0 guide open again.
        game.CleanLocatDate();
        game.IS_TanTishi(new Card { GetPropNum = 0 });
        Assert.Equal(2, Opened("UI_WNP"));
    }

    [Fact]
    public void Pause_opens_with_the_score_from_the_button_or_the_back_key()
    {
        Open();
        game.ChangeSorce(15);
        game.Stop.onClick.Invoke();
        Transform pause = GameObject.Find("UI_Stop").transform;
        // Fifteen points read as "150" for both the current and the best score.
        Assert.Equal(("150", "150"), (pause.Find("NowSorce").GetComponent<Text>().text, pause.Find("HighestSorce").GetComponent<Text>().text));
        UIMgr.Instance().CloseUI("UI_Stop");
        Frames(1);
        AndroidSDK.Instance.PressBack();
        Frames(1);
        // Two back presses with the pause closed leave one UI_Stop open and two children in the
        // canvas.
        AndroidSDK.Instance.PressBack();
        Frames(1);
        Assert.True(UIMgr.Instance().IsOpend("UI_Stop"));
        Assert.Equal(2, GameObject.Find("Canvas").transform.childCount);
    }

    [Fact]
    public void Ads_top_up_a_drop_and_an_undo_retrying_once_when_not_watched()
    {
        Open();
        game.GetDropCardCount = 0;
        Assert.True(Active(game.ShiPin));
        // One ad goes unwatched, so the click has to retry once to grant the drop and use up the
        // counter.
        AndroidSDK.Instance.unwatchedAds = 1;
        game.ShiPin.onClick.Invoke();
        Assert.Equal((1, 0), (game.HowMangDropLefte, AndroidSDK.Instance.unwatchedAds));
        Assert.False(Active(game.ShiPin));
        Assert.True(Active(game.TranshCan));

        game.GetCheXiaoNum = 0;
        game.CheXiaoOnClick();
        Assert.True(Active(game.Shipin_CX));
        game.Shipin_CX.onClick.Invoke();
        Assert.Equal(1, game.GetCheXiaoNum);

        game.GetDropCardCount = 0;
        game.GetCheXiaoNum = 0;
        // Four unwatched ads are used up by two clicks and neither grants anything, so each click
        // tries twice.
        AndroidSDK.Instance.unwatchedAds = 4;
        game.ShiPin.onClick.Invoke();
        game.Shipin_CX.onClick.Invoke();
        Assert.Equal((0, 0, 0), (game.HowMangDropLefte, game.GetCheXiaoNum, AndroidSDK.Instance.unwatchedAds));
    }

    [Fact]
    public void Without_a_network_the_ad_buttons_stay_hidden()
    {
        Open();
        game.GetCheXiaoNum = 0;
        // NoNet is called before each run-out, so neither ad button shows and both "cannot"
        // markers do instead.
        game.NoNet();
        game.CheXiaoOnClick();
        game.GetDropCardCount = 0;
        game.NoNet();
        Assert.False(Active(game.Shipin_CX));
        Assert.False(Active(game.ShiPin));
        Assert.True(Active(game.CanotCX));
        Assert.True(Active(game.CanotDrop));
    }

    [Fact]
    public void Effects_open_as_placeholders_and_play_time_counts()
    {
        Open();
        game.VideoEffect();
        Frames(10, 0.5f);
        Assert.True(game.transform.Find("Effect_2048(Clone)").gameObject.activeInHierarchy);
        // 5.1 s is the 0.1 s frame from Open plus ten 0.5 s frames.
        Assert.Equal(5.1f, CardManager.instance.PlayerTime, 3);
    }

    [Fact]
    public void Level_colours_skip_slot_0_and_unlock_screens_follow_the_level()
    {
        Open();
        // Starts at level 5 so that 180 points reach level 6.
        GameSave.Instance().GetLevel = 5;
        game.SorceInitialize();
        game.ChangeSorce(180);
        Frames(60);
        Assert.Equal(GameInf.leve[6], game.Now_Leve.transform.parent.GetComponent<Image>().color);
        // Next level 7 takes leve[1] rather than leve[7] or leve[0], so slot 0 is never used.
        Assert.Equal(GameInf.leve[1], game.Next_Leve.transform.parent.GetComponent<Image>().color);
        Assert.True(UIMgr.Instance().IsOpend("UI_Card_PTSJ"));
        game.ChangeSorce(210);
        Frames(60);
        // At level 7 the current level shows leve[1] too.
        Assert.Equal(("7", GameInf.leve[1]), (game.Now_Leve.text, game.Now_Leve.transform.parent.GetComponent<Image>().color));
        // Two children in the canvas.
        Assert.Equal(2, GameObject.Find("Canvas").transform.childCount);
    }

    [Fact]
    public void Undo_uses_are_capped_at_one()
    {
        Open();
        // Reading 1 back after setting 3 shows that undo uses are capped at one.
        game.ShiPinCXBoFang(true);
        game.GetCheXiaoNum = 3;
        Assert.Equal(1, game.GetCheXiaoNum);
    }
}
