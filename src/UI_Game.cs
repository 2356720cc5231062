/*
 * Runs the in-game screen of a card game that has a FourLine and a FiveLine mode, keeping score,
 * experience, level, multiplier, undo count and trash-drop count in the GameSave singleton, mostly
 * under separate keys for each mode. StateInit stores the next and back callbacks and then calls
 * Initialize, which clears the board and either rebuilds rows from the saved card numbers or
 * resets the undo and drop counters. Undo and drop each have a count, an ad button that tops the
 * count up, and a countdown kept in PlayerPrefs that adds one use when it reaches zero. Update
 * runs each frame: it moves the experience bar toward its target, triggers LevelUp when the bar is
 * full, opens the pause screen on back, and ticks both countdowns.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_Game : UIBase
{

    /// <summary>
    /// Back callback set by StateInit and invoked at the end of GoBackOnClick; the null-conditional
    /// call makes it a no-op before StateInit has run.
    /// </summary>
    private GameEvent onGoStart;

    public Button Stop;
    public TextMeshProUGUI highestSorce;
    public TextMeshProUGUI Muilple;
    public Text Now_Sorce;
    public Transform SetCards;
    public Transform NewCards;
    public Transform TopButton;
    public Transform DownButton;
    public Transform Muilple_tran;
    public Button ShiPin;

    public Image TranshCan;
    public Button CheXiao;
    public Text howMangDropLefte;
    public Image cardSetRoot;
    public Image TranshCanKuang;
    public float DealTime;
    public Transform X123_Mu;

    public TextMeshProUGUI Now_Leve;
    public TextMeshProUGUI Next_Leve;

    public Transform CanotCX;

    /// <summary>
    /// Holds the multiplier popup that DestoryMup removes; each popup's tween-finished callback
    /// sets it just before calling DestoryMup.
    /// </summary>
    private Transform Destory_MupX123;
    public Button Shipin_CX;
    public Image Experience;

    public Transform CanotDrop;
    public GameObject CX_NoAD;
    public Text cx_TimeText;
    public Text trash_TimeText;
    /// <summary>
    /// NoAdFillIn reads this flag, NoNet clears it once the undo count is zero, and ReGame sets it
    /// back to true.
    /// </summary>
    private bool cx_FillInAd = true;     //  撤销是否补广告
    private bool drop_FillInAd = true;      //  丢弃是否补广告

    public GameMode this_mode;

    /// <summary>
    /// Fraction from 0 to 1 that Update eases the experience bar toward; ChangeExperienceTiao
    /// computes it.
    /// </summary>
    private float targetExperienceValue;

    /// <summary>
    /// lastone is the card an undo is flying back, and from and to hold its original tween
    /// endpoints so ReTweenFromTo can restore them once the flight ends.
    /// </summary>
    private Transform lastone;
    private Vector3 from;
    private Vector3 to;


    /// <summary>
    /// Registers Intisze as the game-center init callback and caches the saved game mode;
    /// Initialize and ReGame later replace this_mode with the table's current mode.
    /// </summary>
    void Awake()
    {
        GameCenterManager.Instance.SetGameCenterInitCallBack(Intisze);

        this_mode = GameSave.Instance().GetGameMode;
        Debug.Log(this_mode);
    }

    /// <summary>
    /// The setter writes and recomputes the bar target only when the value changes, so setting the
    /// stored value again leaves the bar untouched.
    /// </summary>
    public int GetExperience
    {
        get
        {
            return GameSave.Instance().GetExperience;
        }
        set
        {
            if (GameSave.Instance().GetExperience != value)
            {
                GameSave.Instance().GetExperience = value;
                ChangeExperienceTiao(value);
            }
        }
    }

    /// <summary>
    /// Creates a new instance of the effect prefab under this screen each call and keeps no
    /// reference to it.
    /// </summary>
    public void VideoEffect()
    {
        GameObject go = Resources.Load<GameObject>("Effect/Effect_2048");
        var VideoTarget = GameObject.Instantiate<GameObject>(go, transform);
        VideoTarget.gameObject.SetActive(true);
    }

    // 改变条的数值
    public void ChangeExperienceTiao(float value)
    {
        // 获取当前等级所需要经验值
        GameSave.Instance().GetThisLeveMaxExperience = PokesTool.Get_LeveUpNeedExperience();
        // 计算目标经验值
        int thisLeveMaxExperience = GameSave.Instance().GetThisLeveMaxExperience;
        // Because value is a float, this is floating division: 150 experience against a 300
        // maximum gives a target of 0.5.
        targetExperienceValue = value / thisLeveMaxExperience;
    }

    /// <summary>
    /// Closes the pause screen, saves every row through TopLineManager, and only then invokes the
    /// back callback, so the rows are saved before leaving.
    /// </summary>
    public void GoBackOnClick()
    {
        UIMgr.Instance().CloseUI("UI_Stop");
        transform.GetComponentInChildren<TopLineManager>().SaveEveryLine();
        onGoStart?.Invoke();
    }

    //复活事件
    public void FuHuoEvent()
    {
        // 获取所有pai节点
        Transform setcards = transform.Find("SetCards");
        // Starts at child 1 because child 0 of SetCards is not a row. For each row it removes at
        // most the last five cards: a row of 7 loses indices 6 down to 2 and keeps 2, and a row of
        // 3 is emptied because the lower bound is clamped to 0.
        for (int i = 1; i < setcards.childCount; i++)
        {
            // "xuxian" is no row either, wherever game over has moved it.
            if (setcards.GetChild(i).name == "xuxian") continue;
            Transform Cards = setcards.GetChild(i).Find("Cards");
            for (int k = Cards.childCount - 1; k >= Mathf.Max(0, Cards.childCount - 5); k--)
            {
                // Destroy is deferred to the end of the frame, so childCount stays the same while
                // the loop runs.
                Destroy(Cards.GetChild(k).gameObject);
            }
        }
    }

    /// <summary>
    /// Colours the level badges from a palette of seven, GameInf.leve. A level that is a multiple
    /// of 7 is moved up by one, and the next badge skips to +2 when +1 would land on a multiple of
    /// 7, so palette slot 0 is never used. Level 7 gives index 8, colour 1 and next colour 2. Level
    /// 6 gives colour 6 and next colour 1. The experience bar takes the current badge's colour.
    /// </summary>
    public void ChangeLeveColor()
    {
        int index = GameSave.Instance().GetLevel;
        if (index % 7 == 0)
        {
            index++;
        }
        Now_Leve.transform.parent.GetComponent<Image>().color = GameInf.leve[index % 7];
        if ((index + 1) % 7 == 0)
        {
            Next_Leve.transform.parent.GetComponent<Image>().color = GameInf.leve[(index + 2) % 7];
        }
        else
        {
            Next_Leve.transform.parent.GetComponent<Image>().color = GameInf.leve[(index + 1) % 7];
        }
        Experience.GetComponent<Image>().color = Now_Leve.transform.parent.GetComponent<Image>().color;
    }

    // 升级动画
    public void LevelUp()
    {
        GameObject go = Resources.Load<GameObject>("Effect/Effect_LeveUp01");
        GameObject.Instantiate<GameObject>(go, transform);

        // Zeroes the saved experience directly rather than through GetExperience, then sets the
        // bar and its target to 0 so Update does not trigger a second level-up.
        GameSave.Instance().GetExperience = 0;
        Experience.GetComponent<Image>().fillAmount = 0;
        ChangeExperienceTiao(0);

        Now_Leve.text = (int.Parse(Now_Leve.text) + 1).ToString();

        Next_Leve.text = (int.Parse(Next_Leve.text) + 1).ToString();

        ChangeLeveColor();

        GameSave.Instance().GetThisLeveMaxExperience = PokesTool.Get_LeveUpNeedExperience();

        GameSave.Instance().GetLevel = int.Parse(Now_Leve.text);
        // Levels 2 to 5 each open their own card screen. Any other level opens UI_Card_PTSJ only
        // when it is a multiple of 3, so 6, 9, 12 and so on; level 3 has its own case and never
        // reaches default.
        switch (GameSave.Instance().GetLevel)
        {
            case 2:
                UIMgr.Instance().GetUI("UI_Card_CX");
                break;
            case 3:
                UIMgr.Instance().GetUI("UI_Card_WNP");
                break;
            case 4:
                UIMgr.Instance().GetUI("UI_Card_ZD");
                break;
            case 5:
                UIMgr.Instance().GetUI("UI_Card_FiveLeve");
                break;
            default:
                if (GameSave.Instance().GetLevel % 3 == 0)
                {
                    UIMgr.Instance().GetUI("UI_Card_PTSJ");
                }
                break;
        }
    }

    private void rate(bool a)
    {
    }

    // 道具出现时如果是第一次出现,弹出引导界面
    public void IS_TanTishi(Card card)
    {
        // Prop numbers 0, 1 and 2 each have a first-time flag; the guide opens only while the flag
        // is 0 and the flag is then set to 1, so it shows once. Any other prop number shows
        // nothing.
        switch (card.GetPropNum)
        {
            case 0:
                if (GameSave.Instance().GetIs_FirstWNP == 0)
                {
                    UIMgr.Instance().GetUI("UI_WNP");
                    GameSave.Instance().GetIs_FirstWNP = 1;
                }
                break;
            case 1:
                if (GameSave.Instance().GetIs_FirstZD == 0)
                {
                    UIMgr.Instance().GetUI("UI_Zd_");
                    GameSave.Instance().GetIs_FirstZD = 1;
                }
                break;
            case 2:
                if (GameSave.Instance().GetIs_FirstCX == 0)
                {
                    UIMgr.Instance().GetUI("UI_CX_");
                    GameSave.Instance().GetIs_FirstCX = 1;
                }
                break;
            default:
                break;
        }
    }

    public void CleanLocatDate()
    {
        // Resets the level to 1 and clears all three first-time flags, so each prop guide shows
        // again.
        GameSave.Instance().GetLevel = 1;
        GameSave.Instance().GetIs_FirstCX = 0;
        GameSave.Instance().GetIs_FirstWNP = 0;
        GameSave.Instance().GetIs_FirstZD = 0;
    }

    private void Start()
    {

        // Wires the pause, drop-ad, undo and undo-ad buttons. The multiplier panel starts visible
        // only when the saved multiplier is above 1.
        Stop.onClick.AddListener(StopUI);
        ShiPin.onClick.AddListener(ShiPinOnClick);
        if (GameSave.Instance().GetMuilple > 1)
        {
            Muilple_tran.gameObject.SetActive(true);
        }
        else
        {
            Muilple_tran.gameObject.SetActive(false);
        }

        CheXiao.onClick.AddListener(CheXiaoOnClick);
        Shipin_CX.onClick.AddListener(ShiPinCXOnclick);
    }

    public void Initialize()
    {
        // Stays -1 when the current mode is neither FourLine nor FiveLine; for the two modes it
        // holds the saved drop count for that mode.
        int count = -1;
        // 自己的初始化

        switch (Table.Instance().NowGameMode)
        {
            case GameMode.FiveLine:
                Umeng.Analytics.Event("PlayFiveLineCount");
                count = GameSave.Instance().GetHowMangDropCount_5;
                break;
            case GameMode.FourLine:
                Umeng.Analytics.Event("PlayFourLineCount");
                count = GameSave.Instance().GetHowMangDropCount_4;
                break;
        }
        Debug.Log("丢弃次数: " + count);
        // Clears old state before building: experience, new cards, score labels and board rows
        // first, then row sizing, then CreatLine and CreatNewCard, and last the prop size and the
        // drag flags in PokesTool.
        ExperienceInitialize();
        NewCardsInitialize();
        SorceInitialize();
        SetcardsInitialize();
        GetComponentInChildren<LineManager>(true).CalculateSize();
        TopLineManager.CreatLine();
        NewCardLineManager.CreatNewCard();
        ProInitialize();
        PokesTool.is_move = false;
        PokesTool.MoveCard = null;
        PokesTool.is_haveProCard = false;
        // 检测本地存档是否存在
        var localData = GameSave.Instance().GetSave(Table.Instance().NowGameMode);
        bool empty = true;
        if (localData.Count > 0)
        {
            var card_ = transform.Find("Card");
            for (int i = 0; i < localData.Count; i++)
            {
                Transform lines = transform.GetComponentInChildren<TopLineManager>().transform.GetChild(i + 2);
                Transform toumingka = lines.Find("TouMing");
                for (int k = 0; k < localData[i].Count; k++)
                {
                    Transform cards = lines.Find("Cards");
                    Transform go = Instantiate(card_, cards);
                    go.GetComponent<CardUI>().card.Num = localData[i][k];
                    ((RectTransform)go.transform).sizeDelta = CardSize;
                    go.GetComponent<CardUI>().MState = CardState.Idle;
                    // Each restored card moves the TouMing placeholder down one Group.space, and a
                    // non-empty row then moves it back up one space. With 3 cards it ends 2 spaces
                    // lower, level with the top card.
                    toumingka.position -= new Vector3(0, GetComponentInChildren<Group>().space, 0);
                }
                if (localData[i].Count > 0)
                {
                    toumingka.position += new Vector3(0, GetComponentInChildren<Group>().space, 0);
                    empty = false;
                }
            }

            // Restores the drop and undo counts only when save data exists. The undo button goes
            // to state 0 (countdown) when no undo is left and to state 1 otherwise.
            ChangeDropCardNum(count);
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FourLine:
                    GetCheXiaoNum = GameSave.Instance().GetCXnum_4;
                    break;
                case GameMode.FiveLine:
                    GetCheXiaoNum = GameSave.Instance().GetCXnum_5;
                    break;
            }
            Debug.Log(GetCheXiaoNum);
            if (GetCheXiaoNum == 0)
            {
                CheXiaoImageDeal(0);
            }
            else
            {
                CheXiaoImageDeal(1);
            }
        }
        // Runs when no row had a card, including when save data exists but every row is empty; the
        // trash count and undo count are then reset and override any values restored above.
        if (empty)
        {
            TranshCanInitialize();
            ChangeCXCardNum();

        }
        this_mode = Table.Instance().NowGameMode;
        PokesTool.Is_FirstRunApp = false;
        // Resets both countdowns only when no card is on the board.
        if (!GetComponentInChildren<TopLineManager>().Is_haveCardInGroud())
        {
            InitPropTime();

        }
    }

    // 判断撤销剩余次数
    public void ChangeCXCardNum()
    {
        // num starts at 1, and the branch only writes 1 into the other mode's saved count before
        // reading it back, so the undo count is normally set to 1 and the image goes to state 1.
        int num = 1;
        if (this_mode != GameSave.Instance().GetGameMode)
        {
            if (this_mode == GameMode.FiveLine)
            {
                GameSave.Instance().GetCXnum_5 = 1;
                num = GameSave.Instance().GetCXnum_5;
            }
            else
            {
                GameSave.Instance().GetCXnum_4 = 1;
                num = GameSave.Instance().GetCXnum_4;
            }
        }

        GetCheXiaoNum = num;
        if (GetCheXiaoNum == 0)
        {
            CheXiaoImageDeal(num);
        }
        else if (GetCheXiaoNum > 0)
        {
            CheXiaoImageDeal(1);
        }
    }

    public void ReGame()
    {
        // Clears the local save first, so a restart does not restore the old rows, and then
        // repeats most of Initialize's setup without the row sizing and save restore.
        PokesTool.CleanLocaSave();

        SorceInitialize();
        ExperienceInitialize();

        // 清空场景数据
        SetcardsInitialize();
        NewCardsInitialize();

        //创建
        TopLineManager.CreatLine();
        NewCardLineManager.CreatNewCard(); // 生成新牌
        ProInitialize();
        PokesTool.is_move = false;
        PokesTool.MoveCard = null;
        PokesTool.is_haveProCard = false;

        // A fresh game has one undo and both ad top-ups enabled. The trash shows with the mode's
        // default drop count, and InitPropTime stops any running countdown.
        CheXiaoImageDeal(1);
        GetCheXiaoNum = 1;
        this_mode = Table.Instance().NowGameMode;
        PokesTool.Is_FirstRunApp = false;
        cx_FillInAd = true;
        drop_FillInAd = true;
        TranshCan.gameObject.SetActive(true);
        ShiPin.gameObject.SetActive(false);
        CanotDrop.gameObject.SetActive(false);
        switch (Table.Instance().NowGameMode)
        {
            case GameMode.FiveLine:
                HowMangDropLefte = GameDefind.FiveLineCanDropCards;
                break;
            case GameMode.FourLine:
                HowMangDropLefte = GameDefind.FourLineCanDropCards;
                break;
        }

        // 重玩
        InitPropTime();
    }

    public void ProInitialize()
    {
        // Sizes the "Prop" child to the same size as one card.
        Transform prop = transform.Find("Prop");
        prop.GetComponent<RectTransform>().sizeDelta = CardSize;

    }

    /// <summary>
    /// 撤销的点击事件
    /// </summary>
    public void CheXiaoOnClick()
    {
      
        var newCardsTrans = transform.Find("NewCards");
        // Undo needs a remaining count and a recorded placement in chexiaoyongNewCards.
        // CheXiaoUse[0] names the SetCards row that received the last placed card.
        if (GetCheXiaoNum > 0 && PokesTool.chexiaoyongNewCards.Count > 0)
        {
            if (PokesTool.CheXiaoUse.Count > 0)
            {
                Transform LineCards = transform.Find("SetCards/" + PokesTool.CheXiaoUse[0]).Find("Cards");
                lastone = LineCards.GetChild(LineCards.childCount - 1);
                // 设置2个牌以下的时候不移动
                if (LineCards.childCount > 2)
                {

                    Transform ToumCard = transform.Find("SetCards/" + PokesTool.CheXiaoUse[0]).Find("TouMing");
                    //  撤销的时候将透明卡放回原来的位置
                    ToumCard.position += new Vector3(0, GetComponentInChildren<Group>().space, 0);
                }

                CardUI cardComponent = lastone.GetComponent<CardUI>();
                // Saves the card's own tween endpoints before repointing the tween from the card
                // to the last new-card slot; ReTweenFromTo puts them back when the flight ends.
                from = cardComponent.TweenPos.from;
                to = cardComponent.TweenPos.to;
                cardComponent.TweenPos.from = lastone.position;
                cardComponent.TweenPos.to = newCardsTrans.GetChild(newCardsTrans.childCount - 1).position;
                cardComponent.TweenPos.OnFinshed = ReTweenFromTo;
                cardComponent.TweenPos.Play();

                PokesTool.MoveCard = null;
                // Clearing both records stops the same placement from being undone twice.
                PokesTool.chexiaoyongNewCards.Clear();
                PokesTool.CheXiaoUse.Clear();

                GetCheXiaoNum--;

                // At zero the undo image goes to state 0, which starts the undo countdown.
                if (GetCheXiaoNum <= 0)
                {
                    CheXiaoImageDeal(0);
                }
            }
        }
        else
        {
            Debug.Log(PokesTool.CheXiaoUse.Count + "    " + GetCheXiaoNum);
            Debug.Log("不可撤销");
        }
        // Runs on every click, whether or not the undo happened, so the ad buttons match the
        // current counts.
        NoAdFillIn();
    }

    public void ReTweenFromTo()
    {
        Transform newCards = transform.Find("NewCards");
        // Moves the card back under NewCards and re-enables its raycast so it can be dragged
        // again. It then restores the tween endpoints saved by CheXiaoOnClick and plays the scale
        // tween.
        lastone.GetComponent<CardUI>().gameObject.transform.parent = newCards;
        lastone.GetComponent<Image>().raycastTarget = true;
        newCards.GetComponentInChildren<NewCardLineManager>().DestoryDaoShuDiErCardJB();
        newCards.GetComponentInChildren<NewCardLineManager>().repositionTime = 0.3f;
        lastone.GetComponent<CardUI>().TweenPos.from = from;
        lastone.GetComponent<CardUI>().TweenPos.to = to;
        lastone.GetComponent<CardUI>().TweenScale.Play();
    }

    /// <summary>
    /// 根据条件看是否补广告
    /// </summary>
    public void NoAdFillIn()
    {
        // The undo count comes from the save, and the drop count comes from parsing the trash
        // label text.
        int cxNum = GetCheXiaoNum;
        int dropCount = GetDropCardCount;
        // An ad button shows while its count is used up and an ad may top it up.
        Shipin_CX.gameObject.SetActive(cxNum == 0 && cx_FillInAd);
        ShiPin.gameObject.SetActive(dropCount == 0 && drop_FillInAd);
    }

    /// <summary>
    /// State 0 starts the undo countdown and hides both the undo button and CanotCX. State 1 hides
    /// the button and shows CanotCX. State 2 shows the button and plays its tween only when it was
    /// hidden. In states 1 and 2, CX_NoAD shows only while the countdown runs. Any other number
    /// changes nothing.
    /// </summary>
    public void CheXiaoImageDeal(int num)
    {
        switch (num)
        {
            case 0:
                XC_PropTime();
                CheXiao.gameObject.SetActive(false);
                CanotCX.gameObject.SetActive(false);
                break;
            case 1:
                CX_NoAD.SetActive(startXCTime);
                CheXiao.gameObject.SetActive(false);
                CanotCX.gameObject.SetActive(true);
                break;
            case 2:
                CX_NoAD.SetActive(startXCTime);
                if (!CheXiao.gameObject.activeInHierarchy)
                {
                    CheXiao.GetComponent<BasicTween>().Play();
                }
                CheXiao.gameObject.SetActive(true);

                CanotCX.gameObject.SetActive(false);
                break;
        }
    }
    public int GetCheXiaoNum
    {
        get
        {
            // FiveLine reads its own count, and every other mode falls back to the FourLine count.
            GameMode mode = Table.Instance().NowGameMode;
            switch (mode)
            {
                case GameMode.FiveLine:
                    return GameSave.Instance().GetCXnum_5;
            }
            return GameSave.Instance().GetCXnum_4;
        }

        set
        {
            // The count is capped at 1, so GetCheXiaoNum++ from 1 stays 1 and a value of 2 is
            // stored as 1. Values below 1 pass through unchanged. The button label always updates,
            // but only the two known modes persist the value.
            if(value> 1)
            {
                value = 1;
            }
            CheXiao.transform.Find("Text").GetComponent<Text>().text = value.ToString();
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    GameSave.Instance().GetCXnum_5 = value;
                    break;
                case GameMode.FourLine:
                    GameSave.Instance().GetCXnum_4 = value;
                    break;
            }
        }
    }

    /// <summary>
    /// 垃圾桶可以丢弃的次数
    /// </summary>
    public int GetDropCardCount
    {
        get {
            // Reads the count back from the trash label, so int.Parse throws if that label holds
            // text that is not a number.
            return int.Parse(TranshCan.transform.Find("HowMangDropLeft").GetComponent<Text>().text);
        }

        set {
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    // The label and save are written only when the value differs. Whenever the
                    // saved count is above zero, the ad button hides and the trash shows, and
                    // NoAdFillIn then resyncs the ad buttons.
                    if (int.Parse(TranshCan.transform.Find("HowMangDropLeft").GetComponent<Text>().text) != value)
                    {
                        TranshCan.transform.Find("HowMangDropLeft").GetComponent<Text>().text = value.ToString();
                        GameSave.Instance().GetHowMangDropCount_5 = value;
                    }
                    if (GameSave.Instance().GetHowMangDropCount_5 > 0)
                    {
                        ShiPin.transform.gameObject.SetActive(false);
                        TranshCan.transform.gameObject.SetActive(true);
                    }
                    break;
                case GameMode.FourLine:
                    if (int.Parse(TranshCan.transform.Find("HowMangDropLeft").GetComponent<Text>().text) != value)
                    {
                        TranshCan.transform.Find("HowMangDropLeft").GetComponent<Text>().text = value.ToString();
                        GameSave.Instance().GetHowMangDropCount_4 = value;
                    }
                    if (GameSave.Instance().GetHowMangDropCount_4 > 0)
                    {
                        ShiPin.transform.gameObject.SetActive(false);
                        TranshCan.transform.gameObject.SetActive(true);
                    }
                    break;
            }
            NoAdFillIn();
        }
    }

    public Vector2 CardSize
    {
        get
        {
            // One card's size, taken from cardSetRoot's rect. It sizes restored cards, the prop
            // and the height of the multiplier popup's rise.
            return cardSetRoot.rectTransform.rect.size;
        }
    }

    /// <summary>
    /// 垃圾桶可以丢弃牌的次数
    /// </summary>
    public int HowMangDropLefte
    {
        get {
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    return GameSave.Instance().GetHowMangDropCount_5;

                case GameMode.FourLine:
                    return GameSave.Instance().GetHowMangDropCount_4;
                // Modes other than the two known ones report 1.
                default:return 1;

            }
        }
        set {
            // Updates the label and calls ChangeDropCardNum for both modes whether or not the
            // value changed; only the save write depends on a change. HowMangDropLefte++ therefore
            // reads the saved count, adds one and runs all of this.
            howMangDropLefte.text = value.ToString();
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    if (GameSave.Instance().GetHowMangDropCount_5 != value)
                    {
                        ChangeDropCardNum(value);
                        GameSave.Instance().GetHowMangDropCount_5 = value;
                    }
                    else
                    {
                        ChangeDropCardNum(value);
                    }
                    break;
                case GameMode.FourLine:
                    if(GameSave.Instance().GetHowMangDropCount_4 != value)
                    {
                        ChangeDropCardNum(value);
                        GameSave.Instance().GetHowMangDropCount_4 = value;
                    }
                    else
                    {
                        ChangeDropCardNum(value);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 改变垃圾桶的数量
    /// </summary>
    public void ChangeDropCardNum(int num)
    {
        // Zero hides the trash and starts the trash countdown, which shows CanotDrop. Any other
        // value, negatives included, shows the trash and hides CanotDrop.
        howMangDropLefte.text = num.ToString();
        if (num == 0)
        {
            TranshCan.gameObject.SetActive(false);
            Trash_PropTime();
        }
        else
        {
            TranshCan.gameObject.SetActive(true);
            CanotDrop.gameObject.SetActive(false);
        }
    }

    public void ShiPinOnClick()
    {
        // Requests a video ad; ShiPinBoFang receives whether it succeeded.
        AndroidSDK.Instance.CAll_ShowVideoAd(ShiPinBoFang);
    }
    public void ShiPinCXOnclick()
    {
        // Requests an interstitial for an extra undo and shows a toast at the same time;
        // ShiPinCXBoFang gets the result.
        AndroidSDK.Instance.CAll_ShowInterstitialAd(ShiPinCXBoFang);
        AndroidSDK.Instance.ShowToast("点击广告,次数+1");
    }

    public void ShiPinCXBoFang(bool is_succ)
    {
        Debug.Log("撤销插屏回调: " + is_succ);
        if (is_succ)
        {
            //撤销的机会
            if (PokesTool.CheXiaoUse.Count == 0)
            {
                CheXiaoImageDeal(1);
            }
            else
            {
                CheXiaoImageDeal(2);
            }
            GetCheXiaoNum++;
        }
        else
        {
            // A failed ad is asked for once more; if that fails too, the button stays for the player.
            AndroidSDK.Instance.CAll_ShowInterstitialAd(watched => { if (watched) ShiPinCXBoFang(true); });
            AndroidSDK.Instance.ShowToast("点击广告,次数+1");
        }
    }

    public void ShiPinBoFang(bool is_succ)
    {
        Debug.Log("垃圾桶插屏回调: " + is_succ);
        if (is_succ)
        {
            // Success adds one drop through HowMangDropLefte, swaps the ad button back for the
            // trash and resets the trash frame colour.
            HowMangDropLefte++;
            ShiPin.gameObject.SetActive(false);
            TranshCan.gameObject.SetActive(true);
            TranshCanKuang.color = GameInf.TranshCanKuang_Normal;
        }
        else
        {
            // A failed video is requested once more, and only a success on that retry grants the
            // drop.
            AndroidSDK.Instance.CAll_ShowVideoAd(watched => { if (watched) ShiPinBoFang(true); });
        }
    }

    public void StopAD()
    {
    }

    public void StopUI()
    {
        // Opens the pause screen, then finds it by object name to refresh its score display.
        UIMgr.Instance().GetUI("UI_Stop", true);
        GameObject stopUI = GameObject.Find("UI_Stop");
        stopUI.GetComponent<UI_Stop>().UpDateSorce();
    }

    public TopLineManager TopLineManager
    {
        get {
            // Searches the children on every access, so each use repeats the lookup.
            return GetComponentInChildren<TopLineManager>();
        }
    }

    public NewCardLineManager NewCardLineManager
    {
        get {
            return GetComponentInChildren<NewCardLineManager>();
        }
    }

    public int GetNow_Sorce
    {
        get
        {
            // Score is kept separately for each mode. Other modes read 0 and ignore writes, and a
            // write in a known mode also refreshes the label with the value formatted by
            // PokesTool.HuanSuan.
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    return GameSave.Instance().GetNowSorce_five;
                case GameMode.FourLine:
                    return GameSave.Instance().GetNowSorce_four;
            }
            return 0;
        }

        set
        {
            switch (Table.Instance().NowGameMode)
            {
                case GameMode.FiveLine:
                    GameSave.Instance().GetNowSorce_five = value;
                    ChangeSorce(PokesTool.HuanSuan(value));
                    break;
                case GameMode.FourLine:
                    GameSave.Instance().GetNowSorce_four = value;
                    ChangeSorce(PokesTool.HuanSuan(value));
                    break;
            }
        }
    }

    public void ChangeSorce(string str)
    {
        Now_Sorce.text = str;
    }

    public void PlayMu_MoveUp(Transform Card, int Contine_Destory, Color co)
    {

        // Shows a popup only for combos above 1. The popup is a clone of X123_Mu placed at the
        // card under the card's grandparent, and it rises 30% of a card's height: 60 units for a
        // 200-unit card.
        if (Contine_Destory > 1)
        {
            Transform mup = Instantiate(X123_Mu, Card.parent.parent);
            mup.name = "newMup";
            mup.Find("BG").GetComponent<Image>().color = co;
            mup.position = Card.position;
            mup.gameObject.SetActive(true);
            BasicTween basic = mup.GetComponent<BasicTween>();
            basic.from = mup.position;
            basic.to = mup.position + new Vector3(0, CardSize.y * 0.3f, 0);
            // Each popup's own tween hands that popup to DestoryMup.
            basic.OnFinshed = () => { Destory_MupX123 = mup; DestoryMup(); };
            basic.Play();

            Text  text = mup.Find("BG/Text").GetComponent<Text>();
            // A combo of 3 reads "X3".
            text.text = "X" + Contine_Destory;
        }
    }

    public void DestoryMup()
    {
        Debug.Log(Destory_MupX123.name);
        // Removes the popup at once instead of at the end of the frame.
        DestroyImmediate(Destory_MupX123.gameObject);
    }

    // 改变当前倍率
    public void ChangeMuilple()
    {
        // Raises the multiplier by one up to a cap of 99, so 98 becomes 99 and 99 stays. The panel
        // is shown once the value is above 1 and is never hidden here.
        if (GameSave.Instance().GetMuilple < 99)
        {
            GameSave.Instance().GetMuilple = GameSave.Instance().GetMuilple + 1;
        }

        if (GameSave.Instance().GetMuilple > 1)
        {
            Muilple_tran.gameObject.SetActive(true);
        }
        Muilple.text = GameSave.Instance().GetMuilple.ToString();
    }

    public void StateInit(GameEvent gonext, GameEvent GoBack)
    {
        // Both callbacks are stored before Initialize runs.
        onGoNext = gonext;
        onGoStart = GoBack;
        Initialize();
    }

    public void GoNext()
    {
        // PanDuan_IsGameOver calls this after clearing the save.
        if (onGoNext != null)
        {
            Debug.Log("--------------------------------------");
            onGoNext.Invoke();
        }
    }

    // 初始化垃圾桶
    public void TranshCanInitialize()
    {
        // Shows the trash, hides its ad button and sets the mode's default drop count through
        // HowMangDropLefte, which also runs ChangeDropCardNum.
        Debug.Log(Table.Instance().NowGameMode);
        TranshCan.gameObject.SetActive(true);
        ShiPin.gameObject.SetActive(false);
        switch (Table.Instance().NowGameMode)
        {
            case GameMode.FiveLine:
                HowMangDropLefte = GameDefind.FiveLineCanDropCards;
                break;
            case GameMode.FourLine:
                HowMangDropLefte = GameDefind.FourLineCanDropCards;
                break;
        }
    }

    // 初始化经验
    public void ExperienceInitialize()
    {
        // Goes through the property, so when the saved experience is already 0 the bar target is
        // not recomputed.
        GetExperience = 0;
    }

    // 重置桌面牌
    public void SetcardsInitialize()
    {
        // Walks backwards because DestroyImmediate removes each child at once and shifts the later
        // indices. Child 0 and "xuxian" are kept, and child 0 only has its LineManager's
        // is_hepaiing flag cleared.
        for (int i = SetCards.childCount - 1; i >= 0; i--)
        {
            if (SetCards.GetChild(i).name != "xuxian")
            {
                if (i != 0)
                {
                    DestroyImmediate(SetCards.GetChild(i).gameObject);
                }
                else
                {
                    SetCards.GetChild(i).GetComponent<LineManager>().is_hepaiing = false;
                }
            }
        }
    }

    // 重置新牌
    public void NewCardsInitialize()
    {
        // Keeps child 0. Because Destroy is deferred, childCount does not shrink during the loop,
        // so the forward walk visits every child.
        for (int i = 0; i < NewCards.childCount; i++)
        {
            //再获取组的时候重置牌的个数
            if (i != 0)
            {
                Destroy(NewCards.GetChild(i).gameObject);
            }
        }
    }

    // 初始化分数显示
    public void SorceInitialize()
    {
        Now_Leve.text = GameSave.Instance().GetLevel.ToString();
        Next_Leve.text = (GameSave.Instance().GetLevel + 1).ToString();
        // Shows the multiplier, the best score and the current score of the current mode, with
        // both scores formatted by PokesTool.HuanSuan.
        TopButton.Find("HowManyMuilple/num").GetComponent<TextMeshProUGUI>().text = GameSave.Instance().GetMuilple.ToString();

        switch (Table.Instance().NowGameMode)
        {
            case GameMode.FiveLine:
                highestSorce.text = PokesTool.HuanSuan(GameSave.Instance().GetHighestSorce_five);
                TopButton.Find("NowSorce/NowSorce").GetComponent<Text>().text = PokesTool.HuanSuan(GameSave.Instance().GetNowSorce_five);
                break;
            case GameMode.FourLine:
                highestSorce.text = PokesTool.HuanSuan(GameSave.Instance().GetHighestSorce_four);
                TopButton.Find("NowSorce/NowSorce").GetComponent<Text>().text = PokesTool.HuanSuan(GameSave.Instance().GetNowSorce_four);
                break;
        }

        Now_Leve.text = GameSave.Instance().GetLevel.ToString();
        Next_Leve.text = (GameSave.Instance().GetLevel + 1).ToString();
    }

    public void PanDuan_IsGameOver()
    {
        // 判断桌面牌是否已經满牌
        bool over = true;
        Transform setCards = transform.Find("SetCards");
        // Moving "xuxian" to the end keeps children 1 to MAXLine as the rows for both loops below.
        setCards.Find("xuxian").transform.SetSiblingIndex(setCards.childCount - 1);
        for (int i = 1; i < GameInf.MAXLine + 1; i++)
        {
            // The board is full only when every row holds more than MAXCardInLine cards; with
            // MAXCardInLine at 6, each row needs at least 7.
            if (setCards.GetChild(i).Find("Cards").childCount < GameInf.MAXCardInLine + 1)
            {
                over = false;
            }
        }

        // 判断最后一张牌是否能放进去
        bool Ok = true;
        if (over)
        {
            Transform newcards = transform.Find("NewCards");
            Transform endcard = newcards.GetChild(newcards.childCount - 1);
            for (int i = 1; i < GameInf.MAXLine + 1; i++)
            {
                Transform end = setCards.GetChild(i).Find("Cards");
                // A row whose top card shows the same text as the last new card can still take it,
                // so the game is not over.
                if (end.GetChild(end.childCount - 1).Find("Text").GetComponent<TextMeshProUGUI>().text == endcard.Find("Text").GetComponent<TextMeshProUGUI>().text)
                {
                    Ok = false;
                }
            }
        }

        if (over && Ok)  // over判断是否牌满 且最后是否有可以和的牌
        {
            // Game over clears the local save before moving to the next state, so the finished
            // game is not restored.
            PokesTool.CleanLocaSave();
            GoNext();
        }
    }

    public void ChangeSorce(int num)
    {
        // Score gain is num × saved multiplier × combo count × ExperienceMup; num 4, multiplier 2,
        // combo 3 and ExperienceMup 1 give +24. Experience uses the same formula but takes the
        // multiplier from the Muilple label text.
        GetNow_Sorce += num * GameSave.Instance().GetMuilple * PokesTool.ContineDestory * GameDefind.ExperienceMup;
        GetExperience += num * int.Parse(Muilple.text) * PokesTool.ContineDestory * GameDefind.ExperienceMup;
    }

    private void Update()
    {
        // 记录游戏记录时间
        CardManager.instance.PlayerTime += Time.deltaTime;

        // 平滑的进度条
        Experience.fillAmount = Mathf.Lerp(Experience.fillAmount, targetExperienceValue, 0.1f);

        // 精度控制判断
        if (Mathf.Abs(targetExperienceValue - Experience.fillAmount) < 0.01f)
        {
            Experience.fillAmount = targetExperienceValue;
        }

        // A full bar raises the saved level and runs LevelUp, which resets the bar to 0 so this
        // fires once per level.
        if (Experience.fillAmount >= 1)
        {
            GameSave.Instance().GetLevel++;
            LevelUp();
        }

        // The back button opens the pause screen only while that screen is not already open.
        if (AndroidSDK.Instance.ClickBack() && !UIMgr.Instance().IsOpend("UI_Stop"))
        {
            StopUI();
        }

        XC_UpdateTime();
        Trash_UpdateTime();
    }

    public void NoNet()
    {
        Debug.Log("进入网络没有连接操作-----------------------------------");
        // For each count that is used up, hides its button and ad button, shows the "cannot"
        // marker and turns off ad top-ups, so NoAdFillIn keeps the ad hidden until ReGame.
        if (GetCheXiaoNum == 0)
        {
            CheXiao.transform.gameObject.SetActive(false);
            Shipin_CX.transform.gameObject.SetActive(false);
            CanotCX.transform.gameObject.SetActive(true);
            cx_FillInAd = false;
        }

        if (GetDropCardCount == 0)
        {
            TranshCan.transform.gameObject.SetActive(false);
            ShiPin.transform.gameObject.SetActive(false);
            CanotDrop.transform.gameObject.SetActive(true);
            drop_FillInAd = false;
        }
    }

    public int GetMuilpe
    {
        get
        {
            return GameSave.Instance().GetMuilple;
        }
        set
        {
            // Writes the save and the label only when the multiplier changes.
            if (GameSave.Instance().GetMuilple != value)
            {
                GameSave.Instance().GetMuilple = value;
                Muilple.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// Game-center init callback registered in Awake; it takes no action on either result.
    /// </summary>
    public void Intisze(bool is_succ)
    {
        if (is_succ)
        {
        }
    }

    // 撤销和丢弃
    private float xc_Delayed; // 撤销延迟
    /// <summary>
    /// Cached copies of the two countdown times; the XC_Time and Trash_Time getters reload them
    /// from PlayerPrefs on every read.
    /// </summary>
    private int xc_Time;
    /// <summary>
    /// True while the undo countdown runs; it also decides whether CX_NoAD is shown.
    /// </summary>
    private bool startXCTime;
    private float trash_Delayed;// 丢弃延迟
    private int trash_Time;
    private bool startTrashTime;

    // 倒计时初始化
    private void InitPropTime()
    {
        // Stops both countdowns and resets both stored times to AndroidSDK.propstime. The
        // partial-second accumulators are not cleared.
        startXCTime = false;
        startTrashTime = false;
        CX_NoAD.SetActive(startXCTime);
        XC_Time = AndroidSDK.Instance.propstime;
        Trash_Time = AndroidSDK.Instance.propstime;
    }

    public int XC_Time
    {
        get
        {
            // Each read and write goes through PlayerPrefs, so the remaining undo time survives a
            // restart; the default is propstime when no value is stored.
            xc_Time = PlayerPrefs.GetInt("XC_Time", AndroidSDK.Instance.propstime);
            return xc_Time;
        }
        set
        {
            xc_Time = value;
            PlayerPrefs.SetInt("XC_Time", xc_Time);
            PlayerPrefs.Save();
        }
    }

    private void XC_PropTime()
    {
        // Starts the undo countdown and shows its label as "00:" plus seconds, padded to two
        // digits only below 10: 7 shows "00:07", 45 shows "00:45" and 75 shows "00:75".
        startXCTime = true;
        CX_NoAD.SetActive(startXCTime);
        if (XC_Time >= 10)
        {
            cx_TimeText.text = "00:" + XC_Time;
        }
        else
        {
            cx_TimeText.text = "00:0" + XC_Time;
        }
    }

    private void XC_UpdateTime()
    {
        if (startXCTime)
        {
            if (XC_Time > 0)
            {
                // Adds deltaTime until a full second has passed, then takes one second off and
                // resets the accumulator to 0, dropping any leftover fraction.
                if (xc_Delayed >= 1)
                {
                    XC_Time--;
                    xc_Delayed = 0;
                    if (XC_Time >= 10)
                    {
                        cx_TimeText.text = "00:" + XC_Time;
                    }
                    else
                    {
                        cx_TimeText.text = "00:0" + XC_Time;
                    }
                }
                else
                {
                    xc_Delayed += Time.deltaTime;
                }
            }
            else
            {
                // At zero the countdown stops, the time resets for next use, one undo is added
                // (still capped at 1) and the image goes to state 1.
                startXCTime = false;
                XC_Time = AndroidSDK.Instance.propstime;
                GetCheXiaoNum ++;
                CheXiaoImageDeal(1);
            }
        }
    }

    public int Trash_Time
    {
        get
        {
            // Same PlayerPrefs-backed scheme as XC_Time, under its own key.
            trash_Time = PlayerPrefs.GetInt("Trash_Time", AndroidSDK.Instance.propstime);
            return trash_Time;
        }
        set
        {
            trash_Time = value;
            PlayerPrefs.SetInt("Trash_Time", trash_Time);
            PlayerPrefs.Save();
        }
    }

    public void Trash_PropTime()
    {
        // Starts the trash countdown; CanotDrop stays visible while it runs, and the label uses
        // the same "00:SS" format.
        startTrashTime = true;
        CanotDrop.gameObject.SetActive(startTrashTime);
        if (Trash_Time >= 10)
        {
            trash_TimeText.text = "00:" + Trash_Time;
        }
        else
        {
            trash_TimeText.text = "00:0" + Trash_Time;
        }
    }

    private void Trash_UpdateTime()
    {
        if (startTrashTime)
        {
            if (Trash_Time > 0)
            {
                // Ticks one second at a time the same way as the undo countdown.
                if (trash_Delayed >= 1)
                {
                    Trash_Time--;
                    trash_Delayed = 0;
                    if (Trash_Time >= 10)
                    {
                        trash_TimeText.text = "00:" + Trash_Time;
                    }
                    else
                    {
                        trash_TimeText.text = "00:0" + Trash_Time;
                    }
                }
                else
                {
                    trash_Delayed += Time.deltaTime;
                }
            }
            else
            {
                // At zero the countdown stops and resets, one drop is added through
                // HowMangDropLefte, CanotDrop hides and the trash shows again.
                startTrashTime = false;
                Trash_Time = AndroidSDK.Instance.propstime;
                HowMangDropLefte++;
                CanotDrop.gameObject.SetActive(startTrashTime);
                TranshCan.gameObject.SetActive(!startTrashTime);
            }
        }
    }
}
