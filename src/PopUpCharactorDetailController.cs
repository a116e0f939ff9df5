/*
 * Drives a character detail popup that shows either a card definition (SetCard, a library view at
 * max level) or an owned card (ShowCardsStatsInfo, with level, experience and lock), both ending
 * in UpDateCommonView for name, skills, origin labels, language buttons and the speech bubble. The
 * public Set methods and ShowCard store at most one of four paging lists plus nowIndex, and
 * ButtonBack and ButtonNext step through whichever list is set, wrapping at both ends. The card
 * and cardOnHand fields hold what is on screen and are read by the button handlers. isEnglish
 * chooses the bubble text and layout and carries over while paging; closing reports nowIndex
 * through onClose.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PopUpCharactorDetailController : MonoBehaviour {

    public TextMesh textCardName;
    public TextMesh textCost;
    public TextMesh textLevel;
    public TextMesh textNext;
    public TextMesh textForm;
    public TextMesh textHP;
    public TextMesh textPower;
    public TextMesh exceedLimitText;
    public TextMesh exceedLimitLevelText;
    public TextMesh exceedLimitHpText;
    public TextMesh exceedLimitStrText;
    public GameObject anchorPartCard;
    public GameObject anchorPartCardBig;
    public GameObject anchorPartIcon;
    public TextMesh leaderSkillTitleText;
    public TextMesh leaderSkillDetailText;
    public TextMesh normalSkillTitleText;
    public TextMesh normalSkillDetailText;
    public TextMesh normalSkillNeedCountText;
    public TextMesh homeText;
    public TextMesh provinceText;
    public GameObject libaryGroup;
    public GameObject newCard;

    /// <summary>
    /// The card on screen; set by SetCard and ShowCardsStatsInfo and read by every button handler,
    /// so the handlers assume one of those has already run.
    /// </summary>
    private Card card;

    //story
    public GameObject buttonJapanese;
    public GameObject buttonEnglish;
    public GameObject buttonSpeak;
    public SpriteRenderer tweetIcon;
    public TextMesh tweetText;
    public GameObject buttonNext;
    public GameObject buttonBack;

    /// <summary>
    /// Called from CloseButton with the last shown index; null means no callback.
    /// </summary>
    public System.Action<int> onClose;

    //for Next and Back
    List<int> cardOnHandIdList;
    /// <summary>
    /// Only one of the four lists is non-null at a time, because each entry point nulls the others;
    /// ButtonBack and ButtonNext check them in the order cardOnHandIdList, cardOnHandList,
    /// cardIdList, cardList.
    /// </summary>
    List<int> cardIdList;
    List<CardOnHand> cardOnHandList;
    List<Card> cardList;
    /// <summary>
    /// Position in whichever list is set; ButtonBack and ButtonNext wrap it, and the single-card
    /// entry points leave it unchanged.
    /// </summary>
    int nowIndex;

    //How to read
    bool isEnglish;

    //for lock
    public Sprite lockOnSprite;
    public Sprite lockOffSprite;
    public SpriteRenderer lockSpriteRenderer;
    /// <summary>
    /// The owned card shown last; assigned only in ShowCardsStatsInfo, so ButtonLock depends on
    /// that path having run. SetCard does not clear it.
    /// </summary>
    CardOnHand cardOnHand;
    /// <summary>
    /// Set to true by every ButtonLock toggle and never reset in this class.
    /// </summary>
    public bool lockChanged;

    //jp or en
    public GameObject jpBack;
    public GameObject enBack;
    public GameObject strenghtenLabel;
    public GameObject cellLabel;
    public GameObject progressLabel;
    public GameObject storyButton;

    /// <summary>
    /// Asks for confirmation, then deletes the stored icon and card image files for the current
    /// card. Paths are built as storage base/sprite/icon/icon{id} and storage
    /// base/sprite/card/card{id}; for example, card.id 12 gives sprite/icon/icon12. The deletes run
    /// only inside onYes, so dismissing the dialog leaves both files, and File.Delete does not
    /// throw when a file is already absent.
    /// </summary>
    public void AnchorPartIcon()
    {
        var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
        confirm.SetTitle("このキャラの画像を削除します");
        confirm.SetNote("アイコンとカード画像を削除します。\n削除後、一度Map画面まで戻ってから\n再度開くと新しい画像が表示されます。");
        confirm.onYes = delegate ()
        {
            //iconファイルを削除
            string subPath = System.IO.Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite");
            string subPathIcon = System.IO.Path.Combine(subPath, "icon");

            string path1 = System.IO.Path.Combine(subPathIcon, "icon" + card.id);

            string subPathCard = System.IO.Path.Combine(subPath, "card");
            string path2 = System.IO.Path.Combine(subPathCard, "card" + card.id);

            File.Delete(path1);
            File.Delete(path2);
        };
    }

    /// <summary>
    /// Instantiates the CameraCanvas prefab from Resources and hands it the current card.
    /// </summary>
    public void ButtonCamera()
    {
        var camera = GameObject.Instantiate((GameObject)Resources.Load("Prefab/CameraCanvas")).GetComponent<AsobiCameraController>();
        camera.Show(card);
    }

    /// <summary>
    /// Dismisses the popup, stops any speech still playing, reports nowIndex to onClose, then asks
    /// SpriteFactoryFacade to unload unused card sprites with the arguments 10 and 5.
    /// </summary>
    public void CloseButton()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);

        TTSManager.StopSpeach();

        if (onClose != null)
        {
            onClose(nowIndex);
        }

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadUnUseCard(10, 5);
    }

    /// <summary>
    /// Flips the lock on the owned card, writes it back through CardOnHandDao so the new state is
    /// stored, and swaps the sprite to match.
    /// </summary>
    public void ButtonLock()
    {
        cardOnHand.locked = !cardOnHand.locked;
        CardOnHandDao.GetInst().Update(cardOnHand);

        if (cardOnHand.locked)
        {
            lockSpriteRenderer.sprite = lockOnSprite;
        }
        else
        {
            lockSpriteRenderer.sprite = lockOffSprite;
        }

        lockChanged = true;
    }

    /// <summary>
    /// Steps back one item and wraps to the last one below zero: with five items at index 0,
    /// nowIndex becomes -1 and then 4. Owned-card lists are drawn through ShowCardsStatsInfo and
    /// card lists through SetCard; id lists are resolved through their DAO on every step. If no
    /// list is set, only nowIndex changes.
    /// </summary>
    public void ButtonBack()
    {
        nowIndex--;

        if (cardOnHandIdList != null)
        {
            if (nowIndex < 0)
            {
                nowIndex = cardOnHandIdList.Count - 1;
            }
            CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandIdList[nowIndex]);
            ShowCardsStatsInfo(cardOnHand);
        }
        else if (cardOnHandList != null)
        {
            if (nowIndex < 0)
            {
                nowIndex = cardOnHandList.Count - 1;
            }
            CardOnHand cardOnHand = cardOnHandList[nowIndex];
            ShowCardsStatsInfo(cardOnHand);
        }
        else if (cardIdList != null)
        {
            if (nowIndex < 0)
            {
                nowIndex = cardIdList.Count - 1;
            }
            Card card = CardDao.GetInst().Get(cardIdList[nowIndex]);
            SetCard(card);
        }
        else if (cardList != null)
        {
            if (nowIndex < 0)
            {
                nowIndex = cardList.Count - 1;
            }
            Card card = cardList[nowIndex];
            SetCard(card);
        }
    }

    /// <summary>
    /// Mirrors ButtonBack: with five items at index 4, nowIndex becomes 5 and wraps to 0.
    /// </summary>
    public void ButtonNext()
    {
        nowIndex++;

        if (cardOnHandIdList != null)
        {
            if (nowIndex >= cardOnHandIdList.Count)
            {
                nowIndex = 0;
            }
            CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandIdList[nowIndex]);
            ShowCardsStatsInfo(cardOnHand);

        }
        else if (cardOnHandList != null)
        {
            if (nowIndex >= cardOnHandList.Count)
            {
                nowIndex = 0;
            }
            CardOnHand cardOnHand = cardOnHandList[nowIndex];
            ShowCardsStatsInfo(cardOnHand);

        }
        else if (cardIdList != null)
        {
            if (nowIndex >= cardIdList.Count)
            {
                nowIndex = 0;
            }
            Card card = CardDao.GetInst().Get(cardIdList[nowIndex]);
            SetCard(card);
        }
        else if (cardList != null)
        {
            if (nowIndex >= cardList.Count)
            {
                nowIndex = 0;
            }
            Card card = cardList[nowIndex];
            SetCard(card);

        }
    }

    /// <summary>
    /// Saves the popup stack and records the playing BGM name before the story popup opens. The
    /// callback then pops back to this popup and restarts that BGM when the story ends.
    /// </summary>
    public void ButtonStory()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();

        var beforeSound = SingletonMonoBehaviour<SoundManagerFacede>.Instance.soundName;
        var story = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStory", 5);

        story.GetComponent<StoryController>().SetStory(card.storyId, delegate () {
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM(beforeSound);
        });
    }

    /// <summary>
    /// Switches the bubble to English: sets needDic on the line breaker, swaps the language buttons
    /// and shows commentEnglish in the English layout.
    /// </summary>
    public void ButtonEnglish()
    {
        tweetText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().needDic = true;

        isEnglish = true;
        buttonEnglish.SetActive(false);
        buttonJapanese.SetActive(true);

        //まだ翻訳されていない仕様を記載
        if (string.IsNullOrEmpty(card.commentEnglish))
        {
            card.commentEnglish = "翻訳中です。次のバージョンまでお待ちください。翻訳に協力頂ける方募集中ですので、詳しくはツイッターで英語物語を検索！";
            // With no English text to read, the speak button is hidden and no auto-speech is
            // scheduled.
            buttonSpeak.SetActive(false);
        }
        else
        {
            buttonSpeak.SetActive(true);
            // Auto-speech is scheduled unless the StorySpeakSetting flag equals 2. Invoke finds
            // ButtonSpeak by its name as a string, so renaming that method silently stops the
            // call, which runs after 0.1 seconds.
            if (GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0) != 2)
            {
                Invoke("ButtonSpeak", 0.1f);
            }
        }

        ShowTweet(card.commentEnglish);
    }

    /// <summary>
    /// Switches back to the Japanese comment; passing isJapanese true forces the Japanese layout in
    /// ShowTweet. It still schedules ButtonSpeak, which reads commentEnglish.
    /// </summary>
    public void ButtonJapanese()
    {
        tweetText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().needDic = false;

        isEnglish = false;
        buttonEnglish.SetActive(true);
        buttonJapanese.SetActive(false);

        ShowTweet(card.comment, true);

        if (GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0) != 2)
        {
            Invoke("ButtonSpeak", 0.1f);
        }
    }

    /// <summary>
    /// Stops current speech before starting, then speaks commentEnglish with 1.4 as the third
    /// argument to SendTextToSpeech, whatever language is on screen.
    /// </summary>
    public void ButtonSpeak()
    {
        TTSManager.StopSpeach();
        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(card.commentEnglish, null, 1.4f);
    }

    /// <summary>
    /// Fills the parts shared by both views: name, cost, form, skills, card art and icon, origin
    /// labels, language buttons, speech bubble and story button. Callers must set this.card first,
    /// and for owned cards this.cardOnHand too, because the card part is given cardOnHand.
    /// </summary>
    void UpDateCommonView(Card card)
    {
        textForm.text = "" + card.nowForm + "/" + card.maxForm;
        textCost.text = "" + card.cost;
        textCardName.text = card.name;
        leaderSkillTitleText.text = "" + card.lsName;
        leaderSkillDetailText.text = card.GetLsSkillDetail();
        normalSkillTitleText.text = "" + card.nsName;
        normalSkillDetailText.text = card.GetNsSkillDetail();
        normalSkillDetailText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        normalSkillNeedCountText.text = "" + card.needCount;

        anchorPartCard.GetPartCompornent<PartCardController>().Show(card, cardOnHand);
        anchorPartIcon.GetPartCompornent<PartIconController>().Show(card);

        // Origin labels by stageId: values of 10000 and above are cast straight to EnumProvince
        // and given the event label, positive values are looked up as a stage and its province,
        // and negative codes pick fixed labels by card id. For 0 and for negative codes not
        // handled here, such as -3, both texts keep what the previous card left in them.
        if (card.stageId >= 10000)
        {
            homeText.text = "イベント";
            provinceText.text = ProvinceDao.GetInst().Get((EnumProvince)card.stageId).nameJp;
        }
        else if (card.stageId > 0)
        {
            Stage stage = StageDao.GetInst().Get(card.stageId);
            homeText.text = "" + stage.nameJp;
            provinceText.text = ProvinceDao.GetInst().Get((EnumProvince)stage.province).nameJp;
        }

        else if (card.stageId == -1)
        {
            // With stageId -1, ids in groups of four share one home label and differ by province,
            // five single ids get per-day labels, and any other id takes the default label.
            switch (card.id)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    homeText.text = "いろいろ";
                    provinceText.text = "関東";
                    break;
                case 157:
                case 158:
                case 159:
                case 160:
                    homeText.text = "いろいろ";
                    provinceText.text = "近畿";
                    break;
                case 319:
                case 320:
                case 321:
                case 322:
                    homeText.text = "いろいろ";
                    provinceText.text = "九州";
                    break;
                case 501:
                case 502:
                case 503:
                case 504:
                    homeText.text = "いろいろ";
                    provinceText.text = "東北";
                    break;
                case 632:
                case 633:
                case 634:
                case 635:
                    homeText.text = "いろいろ";
                    provinceText.text = "中国";
                    break;
                case 746:
                case 747:
                case 748:
                case 749:
                    homeText.text = "いろいろ";
                    provinceText.text = "中部";
                    break;
                case 1030:
                case 1031:
                case 1032:
                case 1033:
                    homeText.text = "いろいろ";
                    provinceText.text = "四国";
                    break;
                case 344:
                    homeText.text = "金曜日";
                    provinceText.text = "曜日別";
                    break;
                case 345:
                    homeText.text = "火曜日";
                    provinceText.text = "曜日別";
                    break;
                case 346:
                    homeText.text = "水曜日";
                    provinceText.text = "曜日別";
                    break;
                case 347:
                    homeText.text = "木曜日";
                    provinceText.text = "曜日別";
                    break;
                case 312:
                    homeText.text = "月曜日";
                    provinceText.text = "曜日別";
                    break;

                default:
                    homeText.text = "目黒シリーズ";
                    provinceText.text = "-";
                    break;
            }
        }
        else if (card.stageId == -4)
        {
            // Only the listed ids get prize labels; any other id with stageId -4 leaves both texts
            // unchanged.
            if (card.id == 696 || card.id == 743 || card.id == 744 || card.id == 745)
            {
                homeText.text = "１等";
                provinceText.text = "福引";
            }
            else if (card.id == 1203 || card.id == 1204 || card.id == 1205 || card.id == 1206 || card.id == 1207)
            {
                homeText.text = "１等";
                provinceText.text = "福引";
            }
            else if (card.id == 794 || card.id == 795 || card.id == 796 || card.id == 877 || card.id == 878 || card.id == 879)
            {
                homeText.text = "２等";
                provinceText.text = "福引";
            }
        }
        else if (card.stageId == -2)
        {
            // Specific ids map to fixed place labels; any other id is looked up with
            // GetByUraCardId, and a null result falls back to a placeholder home text with "-" as
            // province.
            if (card.id == 149)
            {
                homeText.text = "新宿御苑";
                provinceText.text = "新宿御苑";
            }
            else if (card.id == 150)
            {
                homeText.text = "続・夢の島";
                provinceText.text = "夢の島";
            }
            else if (card.id == 311)
            {
                homeText.text = "晴明町";
                provinceText.text = "京都";
            }
            else if (card.id == 476)
            {
                homeText.text = "桜島";
                provinceText.text = "鹿児島";
            }
            else if (card.id == 625)
            {
                homeText.text = "松島";
                provinceText.text = "宮城";
            }
            else if (card.id == 737)
            {
                homeText.text = "雲南市";
                provinceText.text = "島根";
            }
            else if (card.id == 980)
            {
                homeText.text = "上越市";
                provinceText.text = "新潟";
            }
            else if (card.id == 1184)
            {
                homeText.text = "北極星";
                provinceText.text = "北極星";
            }
            else if (card.id == 1188)
            {
                homeText.text = "裏夢の島";
                provinceText.text = "夢の島";
            }
            else if (card.id == 478 || card.id == 479 || card.id == 480)
            {
                homeText.text = "-";
                provinceText.text = "RK";
            }
            else if (card.id == 9999 || card.id == 9998 || card.id == 9997 || card.id == 9996)
            {
                homeText.text = "裏父島";
                provinceText.text = "小笠原";
            }
            else
            {
                Province province = ProvinceDao.GetInst().GetByUraCardId(card.id);
                if (province != null)
                {
                    homeText.text = "裏";
                    provinceText.text = province.nameJp;
                }
                else
                {
                    homeText.text = "ひみつ";
                    provinceText.text = "-";
                }
            }

        }

        else if (card.stageId == -8)
        {
            homeText.text = "イベント";
            provinceText.text = "協力";
        }
        else if (card.stageId == -9)
        {
            homeText.text = "色違い";
            provinceText.text = "進化";
        }

        // With no English text, all three language buttons are hidden. Otherwise the button that
        // switches to the other language is shown and speech is available. isEnglish is not reset
        // here, so paging keeps the chosen language.
        if (!string.IsNullOrEmpty(card.commentEnglish))
        {
            if (isEnglish)
            {
                buttonEnglish.SetActive(false);
                buttonJapanese.SetActive(true);
                buttonSpeak.SetActive(true);
            }
            else
            {
                buttonEnglish.SetActive(true);
                buttonJapanese.SetActive(false);
                buttonSpeak.SetActive(true);
            }
        }
        else
        {
            buttonEnglish.SetActive(false);
            buttonJapanese.SetActive(false);
            buttonSpeak.SetActive(false);
        }

        // The English bubble is used only when isEnglish is set and this card has English text.
        // Otherwise the Japanese comment is shown with isJapanese true, which forces the Japanese
        // layout even while isEnglish stays true.
        if (isEnglish)
        {
            if (!string.IsNullOrEmpty(card.commentEnglish))
            {
                ShowTweet(card.commentEnglish);
                if (GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0) != 2)
                {
                    Invoke("ButtonSpeak", 0.1f);
                }
            }
            else
            {
                ShowTweet(card.comment, true);
            }
        }
        else
        {
            ShowTweet(card.comment, true);
        }

        //ストーリーボタンの設置
        if (card.storyId != 0)
        {
            // A storyId of 0 hides the button.
            storyButton.SetActive(true);
        }
        else
        {
            storyButton.SetActive(false);
        }
    }

    /// <summary>
    /// Library view of a card definition with no owned copy: shows the library group, stats at max
    /// level, and the bonus a fully exceeded card would get. The lock and the three special labels
    /// are hidden.
    /// </summary>
    void SetCard(Card card)
    {
        libaryGroup.SetActive(true);
        this.card = card;

        var getCardRecord = GetCardRecordDao.GetInst().Get(card.id);

        // The new badge shows only when a get record exists and its shownNew is false; having no
        // record, or a record already marked as shown, hides it.
        if (getCardRecord == null || getCardRecord.shownNew == true)
        {
            newCard.SetActive(false);
        }
        else
        {
            newCard.SetActive(true);
        }

        textLevel.text = "" + card.lvMax + "/" + card.lvMax;
        textNext.text = "-";
        textHP.text = "" + card.GetHp(card.lvMax);
        textPower.text = "" + card.GetStr(card.lvMax);

        // Exceed info applies only to a card in its final form with lvMax above 1; otherwise the
        // rank text is "-" and the bonus labels are blank or hidden.
        if (card.maxForm != card.nowForm || card.lvMax == 1)
        {
            exceedLimitText.text = "-";
            exceedLimitLevelText.text = "";

            exceedLimitHpText.gameObject.SetActive(false);
            exceedLimitStrText.gameObject.SetActive(false);
        }
        else
        {
            // Bonus levels are lvMax*(1 + EXCEED_RATE*rank) minus lvMax, truncated; for example,
            // lvMax 40 with EXCEED_RATE*rank equal to 0.25 gives 50 - 40 = +10. The HP and power
            // bonuses are the stat at that truncated level minus the stat at lvMax.
            exceedLimitLevelText.text = "+" + (int)(card.lvMax * (1 + CardOnHand.EXCEED_RATE * card.rank) - card.lvMax);
            exceedLimitText.text = "" + card.rank + "/" + card.rank;
            exceedLimitHpText.text = "+" + (card.GetHp((int)(card.lvMax * (1 + CardOnHand.EXCEED_RATE * card.rank))) - card.GetHp(card.lvMax));
            exceedLimitStrText.text = "+" + (card.GetStr((int)(card.lvMax * (1 + CardOnHand.EXCEED_RATE * card.rank))) - card.GetStr(card.lvMax));

            exceedLimitHpText.gameObject.SetActive(true);
            exceedLimitStrText.gameObject.SetActive(true);
        }

        // There is no owned copy to lock, so the lock sprite is hidden.
        lockSpriteRenderer.gameObject.SetActive(false);

        UpDateCommonView(card);

        strenghtenLabel.SetActive(false);
        cellLabel.SetActive(false);
        progressLabel.SetActive(false);
    }

    /// <summary>
    /// Opens the large card view for the card on screen.
    /// </summary>
    public void AnchorPartCard()
    {
        var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCardBig");
        confirm.GetComponent<ConfirmCardBigController>().Show(card);
    }

    /// <summary>
    /// Each paging entry point stores one list, nulls the other three so ButtonBack and ButtonNext
    /// pick the right one, and draws the item at nowIndex. That index must be in range, and an
    /// empty list fails at the indexing. Back and Next are hidden for a single item, and nothing in
    /// this class shows them again.
    /// </summary>
    public void SetCardOnHandList(int nowIndex, List<CardOnHand> cardOnHandList)
    {
        //for scroll
        this.cardOnHandList = cardOnHandList;
        this.cardOnHandIdList = null;
        cardIdList = null;
        cardList = null;
        this.nowIndex = nowIndex;
        if (cardOnHandList.Count == 1)
        {
            buttonBack.SetActive(false);
            buttonNext.SetActive(false);
        }

        ShowCardsStatsInfo(cardOnHandList[nowIndex]);
    }

    /// <summary>
    /// Same as SetCardOnHandList for card definitions, which are drawn through SetCard.
    /// </summary>
    public void SetCardList(int nowIndex, List<Card> cardList)
    {
        //for scroll
        this.cardOnHandList = null;
        this.cardOnHandIdList = null;
        cardIdList = null;
        this.cardList = cardList;
        this.nowIndex = nowIndex;
        if (cardList.Count == 1)
        {
            buttonBack.SetActive(false);
            buttonNext.SetActive(false);
        }

        SetCard(cardList[nowIndex]);
    }

    /// <summary>
    /// Stores owned-card ids; every step loads the CardOnHand again from CardOnHandDao.
    /// </summary>
    public void SetCardOnHandIdList(int nowIndex, List<int> cardOnHandIdList)
    {
        //for scroll
        this.cardOnHandList = null;
        this.cardOnHandIdList = cardOnHandIdList;
        this.cardIdList = null;
        this.cardList = null;
        this.nowIndex = nowIndex;
        if (cardOnHandIdList.Count == 1)
        {
            buttonBack.SetActive(false);
            buttonNext.SetActive(false);
        }

        ShowCardsStatsInfo(CardOnHandDao.GetInst().Get(cardOnHandIdList[nowIndex]));
    }

    /// <summary>
    /// Stores card ids; every step resolves the id with CardDao and draws it through SetCard.
    /// </summary>
    public void SetCardIdList(int nowIndex, List<int> cardIdList)
    {
        cardOnHandList = null;
        cardOnHandIdList = null;
        this.cardIdList = cardIdList;
        cardList = null;
        this.nowIndex = nowIndex;
        if (cardIdList.Count == 1)
        {
            buttonBack.SetActive(false);
            buttonNext.SetActive(false);
        }

        SetCard(CardDao.GetInst().Get(cardIdList[nowIndex]));
    }

    /// <summary>
    /// Shows a single owned card: clears all lists and hides paging, leaving nowIndex as it was.
    /// </summary>
    public void SetCardOnHand(CardOnHand cardOnHand)
    {
        cardOnHandList = null;
        cardOnHandIdList = null;
        cardIdList = null;
        cardList = null;
        buttonBack.SetActive(false);
        buttonNext.SetActive(false);

        ShowCardsStatsInfo(cardOnHand);
    }

    /// <summary>
    /// Same as SetCardOnHand, then overrides the exceed text with "?" and hides the lock. These two
    /// steps must come after ShowCardsStatsInfo, which sets both.
    /// </summary>
    public void SetCardOnHandOfFriend(CardOnHand cardOnHand)
    {
        cardOnHandList = null;
        cardOnHandIdList = null;
        cardIdList = null;
        cardList = null;
        buttonBack.SetActive(false);
        buttonNext.SetActive(false);

        ShowCardsStatsInfo(cardOnHand);

        exceedLimitText.text = "?";
        lockSpriteRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a single card definition in the library view, with paging hidden.
    /// </summary>
    public void ShowCard(Card card)
    {
        cardOnHandList = null;
        cardOnHandIdList = null;
        cardIdList = null;
        cardList = null;
        buttonBack.SetActive(false);
        buttonNext.SetActive(false);

        SetCard(card);
    }

    /// <summary>
    /// View for an owned card: hides the library group and shows level against lvMax, experience to
    /// the next level, exceed rank, stats at the current level and the lock state.
    /// </summary>
    void ShowCardsStatsInfo(CardOnHand cardOnHand)
    {
        libaryGroup.SetActive(false);

        Card card = CardDao.GetInst().Get(cardOnHand.cardId);
        this.card = card;
        textLevel.text = "" + cardOnHand.level + "/" + card.lvMax;

        // Next-level experience is "-" once the level reaches the exceed-adjusted cap; for
        // example, lvMax 50 with GetExceedLimitRate 1.2 gives a cap of 60. Below the cap, the text
        // is GetEx(level+1) minus the current ex, such as 1000 - 900 = 100.
        if ((int)(card.lvMax * cardOnHand.GetExceedLimitRate()) <= cardOnHand.level)
        {
            textNext.text = "-";
        }
        else
        {
            int nowEx = cardOnHand.ex;
            int nextLevelEx = CardLevelDao.GetInst().GetEx(cardOnHand.level + 1);
            textNext.text = "" + (nextLevelEx - nowEx);
        }

        if (card.maxForm != card.nowForm || card.lvMax == 1)
        {
            exceedLimitText.text = "-";
        }
        else
        {
            exceedLimitText.text = "" + cardOnHand.exceedLimit + "/" + card.rank;
        }
        // The bonus level text is set for every owned card, even when the rank text shows "-".
        exceedLimitLevelText.text = "+" + (int)(card.lvMax * cardOnHand.GetExceedLimitRate() - card.lvMax);
        textHP.text = "" + card.GetHp(cardOnHand.level);
        textPower.text = "" + card.GetStr(cardOnHand.level);

        exceedLimitHpText.gameObject.SetActive(false);
        exceedLimitStrText.gameObject.SetActive(false);
        lockSpriteRenderer.gameObject.SetActive(true);

        if (cardOnHand.locked)
        {
            lockSpriteRenderer.sprite = lockOnSprite;
        }
        else
        {
            lockSpriteRenderer.sprite = lockOffSprite;
        }

        // Stored before UpDateCommonView, which passes cardOnHand to the card part; ButtonLock
        // uses it afterwards.
        this.cardOnHand = cardOnHand;

        UpDateCommonView(card);

        strenghtenLabel.SetActive(false);
        cellLabel.SetActive(false);
        progressLabel.SetActive(false);


        // The three labels are reset above, then switched on only for these fixed card ids.
        if (cardOnHand.cardId == 153 || cardOnHand.cardId == 154 || cardOnHand.cardId == 155 || cardOnHand.cardId == 345 || cardOnHand.cardId == 346 || cardOnHand.cardId == 347)
        {
            strenghtenLabel.SetActive(true);
        }
        if (cardOnHand.cardId == 152 || cardOnHand.cardId == 344)
        {
            cellLabel.SetActive(true);
        }
        if (cardOnHand.cardId == 133 || cardOnHand.cardId == 134 || cardOnHand.cardId == 135)
        {
            progressLabel.SetActive(true);
        }

    }

    /// <summary>
    /// Shares the card name with a hashtag through EasyShare.
    /// </summary>
    public void ButtonTwitter()
    {
        EasyShare.Tweet(card.name + " #英語物語 ", true, "Charactor", card.name);
    }

    // Use this for initialization
    void Start()
    {
        // Unity calls Start once before the first Update, which may come after a Set method has
        // already drawn a card; Start resets isEnglish and needDic to false either way.
        tweetIcon.sprite = Resources.Load<Sprite>("Sprite/Fase/EikoHappy");

        isEnglish = false;
        tweetText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().needDic = isEnglish;
    }

    /// <summary>
    /// Sets the bubble text, picks the layout and background by language, then starts line breaking
    /// with the typewriter's StartType as its callback. The English layout applies only when
    /// isEnglish is true and isJapanese is false. Text longer than 180 characters gets line spacing
    /// 1.2 at y 199 instead of 1.4 at y 189, so a 200-character comment uses the tighter layout.
    /// The Japanese layout uses spacing 1.5 at y 154.
    /// </summary>
    public void ShowTweet(string text, bool isJapanese = false, float tweetSpeed = 0.02f)
    {
        tweetText.text = text;
        if (isEnglish && !isJapanese)
        {
            if (text.Length > 180)
            {
                tweetText.lineSpacing = 1.2f;
                tweetText.gameObject.transform.SetLocalPositionY(199);
                tweetText.characterSize = 8;
            }
            else
            {
                tweetText.lineSpacing = 1.4f;
                tweetText.gameObject.transform.SetLocalPositionY(189);
                tweetText.characterSize = 8;
            }
            jpBack.SetActive(false);
            enBack.SetActive(true);
        }
        else
        {
            tweetText.lineSpacing = 1.5f;
            tweetText.gameObject.transform.SetLocalPositionY(154);
            tweetText.characterSize = 8;
            jpBack.SetActive(true);
            enBack.SetActive(false);
        }

        var typeWriter = tweetText.gameObject.GetComponent<EasyTextMeshTypeWritter>();

        tweetText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(typeWriter.StartType);
        typeWriter.speedSec = tweetSpeed;
    }
}
