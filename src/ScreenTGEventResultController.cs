/*
 * Runs the result screen of a tag event battle. Start shows the stored rank, totals, streak and
 * ticket progress from before the battle, SetStage supplies the battle counts, and OnRecieveResult
 * fills one row per player and then starts the ShowRank coroutine. ShowRank updates the stored
 * counters and rank through TGEventUtil and IxdaLixPlayerPrefs. It then animates the icons, the
 * two ticket bars, the streak, the ticket awards and the rank circle, hands the rank sprites to
 * RankAnim, sends the rank and slides in the OK and share buttons. Every before-versus-after
 * difference depends on Start reading the counters before ShowRank increments them. ButtonOk moves
 * on to the trophy screen with the fields gathered here, while RecieveMessage and
 * OnPhotonPlayerDisconnected update the player rows as network events arrive.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ScreenTGEventResultController : MonoBehaviour ,ITagMessageRecievable
{
	/// <summary>
	/// Full width of the finish and victory bar masks. The mask width is this value scaled by the
	/// share of the ticket interval still to go, so it shrinks as progress nears a ticket.
	/// </summary>
	const float defSideBar = 257f;
	const float defMiddleBar = 376f;
	/// <summary>
	/// Full sweep of the rank circle mask in degrees. Detail level d maps to 360 * (5 - d) / 6, so
	/// detail 0 gives 300 and detail 4 gives 60.
	/// </summary>
	const float defCircul = 360f;

    /// <summary>
    /// One row per player slot, filled in order from the result list. Slots beyond the list are
    /// hidden, and the same index is reused when stamping the fastest players.
    /// </summary>
    public IxdaLixPart[] recordArray;

    /// <summary>
    /// Battle data stored by SetStage and later passed to the trophy screen. enemyAmount and
    /// aliveAmount drive the icon row, and defeatEnemy drives the pink count and the share wording.
    /// </summary>
    private Stage stage;
    private int defeatEnemy;
    private int enemyAmount;
    private int aliveAmount;
    private int allyAmount;

    public TextMesh gekihaLabelText;
    public TextMesh victoryText;
    public TextMesh finishText;

    public TextMesh untilTicketVictoryText;
    public TextMesh untilTicketFinishText;

    public TextMesh chainText;
    public TextMesh chainLabelText;

    public SpriteRenderer winOrLoseSpriteRenderer;

    public SpriteRenderer[] gekihaIconArray;

    /// <summary>
    /// Highlight used both for defeated enemy icons and for the refilled rank circle base.
    /// </summary>
    private static Color pinkColor = new Color(1, 79f / 255f, 156f / 255f, 1);

    /// <summary>
    /// Set when the local player ties for the highest nonzero fastest value in the result, and
    /// forwarded to the trophy screen.
    /// </summary>
    bool fastest;

    //くちコミ用
	private string[] before = {"GJ!","Bye♪","See you","GG","Yeah!","Wow!","Nice!","Great!","GL","wp","Thanks","Eiigo!",};
	/// <summary>
	/// The three phrase lists are handed together to the comment popup in Start, in the order
	/// before, center, after.
	/// </summary>
	private string[] after = {"おつかれ","おつ!","もう1回?","またね~!","また明日~","おやす~","おめでと!","ありがと!","頑張った!","★","♥","ﾄｩｯﾄｩﾙ~"};
    private string[] center = { "(^o^)ﾉｼ", "٩( \'ω\' )و", "♪(´▽｀)", "(∩\'ω\'∩)", "(*´ω`*)","( ^ω^ )","","sorry!", "(>д<;)","(´･ω･`)","ｼｮﾎﾞﾝ","神回！！"};

    /// <summary>
    /// Result banner sprites: totalyWinSprite for a win with every ally alive, winSprite for other
    /// wins, and loseSprite or drawSprite for the other two states.
    /// </summary>
    public Sprite totalyWinSprite;
    public Sprite winSprite;
    public Sprite loseSprite;
    public Sprite drawSprite;

    /// <summary>
    /// rankArray is indexed by TGEventUtil.GetRank. rankdetailArray holds the detail badge: index 0
    /// for detail 0 and index d - 1 for details 2 to 4, while detail 1 shows no badge.
    /// </summary>
    public Sprite[] rankArray;
    public Sprite[] rankdetailArray;

    /// <summary>
    /// The plain images show the rank after this battle and start hidden. The Before images show
    /// the stored rank and are faded out by RankAnim when it changes.
    /// </summary>
    public SpriteRenderer rankImage;
    public SpriteRenderer rankdetailImage;
    public SpriteRenderer rankBeforeImage;
    public SpriteRenderer rankdetailBeforeImage;

    public SpriteRenderer circulBase;

    /// <summary>
    /// isComp is true only for a win in which every ally survived. beforeDevide, given by SetStage,
    /// hides the room label when set.
    /// </summary>
    bool isComp;
    bool beforeDevide;

    public GameObject buttonOk,buttonShare;

    /// <summary>
    /// The widths of the two sprite masks and the sector angle of maskCircul are what the bar and
    /// circle animations actually change.
    /// </summary>
    public SpriteMask maskFinish;
    public SpriteMask maskWin;
    public CircularSectorMeshRenderer maskCircul;

    public TextMesh nextRankText;

    public WinShineEffect winBar;
    public WinShineEffect finishBar;

    /// <summary>
    /// Tickets earned in this result, counted in ShowRank and reported by ButtonOk.
    /// </summary>
    int getTicket = 0;

    /// <summary>
    /// Win and finish counts at the next and previous ticket thresholds, read once in Start. Only
    /// the next values are re-read in ShowRank, each time a ticket is awarded.
    /// </summary>
    int nextVictoryAmountForTiekct,beforeVictoryAmountForTicket;
    int nextFinishAmountForTicket,beforeFinishAmountForTicket;

    /// <summary>
    /// Stored finish total (wins plus losses) from before this battle.
    /// </summary>
    int beforeFinishAmount;

    int beforeTwin;

    /// <summary>
    /// Stored rank code from before this battle, and its detail level as returned by
    /// TGEventUtil.GetDetail.
    /// </summary>
    int beforeRank,beforeRankDetail;

    public SpriteRenderer sRoomLabel;
    public Sprite[] sRoomLabelArray;

    /// <summary>
    /// Room flag read from prefs in OnRecieveResult. Values 0 to 2 pick a label sprite, and the
    /// value is forwarded to the trophy screen.
    /// </summary>
    int sFlag;

    /// <summary>
    /// Shown only when the player list could not be displayed.
    /// </summary>
    public GameObject note;

	// Use this for initialization
	void Start ()
    {
        // Creates the comment popup under this screen, moves it forward in Z, then gives it the
        // three phrase lists.
        GameObject comment = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartTGEventComment", this.gameObject);
        comment.transform.SetLocalPositionZ(-250.0f);
        comment.GetComponent<PopupTGEventCommentController>().SetComment(before, center,after);

        // The new rank images start transparent and the stored ones opaque, both at the rest
        // height 469 + 604 = 1073 that RankAnim moves around, all set through zero-duration
        // tweens.
        rankImage.DOFade(0.0f, 0.0f);
        rankdetailImage.DOFade(0.0f, 0.0f);

        rankBeforeImage.DOFade(1.0f, 0.0f);
        rankdetailBeforeImage.DOFade(1.0f, 0.0f);

        rankBeforeImage.transform.SetLocalPositionY(469.0f + 604.0f);
        rankdetailBeforeImage.transform.SetLocalPositionY(469.0f + 604.0f);

        // Buttons stay hidden and below the screen until ShowRank slides them up to 79 at the end.
        buttonOk.SetActive(false);
        buttonShare.SetActive(false);

        buttonOk.transform.SetLocalPositionY(-500.0f);
        buttonShare.transform.SetLocalPositionY(-500.0f);

        //前回のランクを取る
        beforeRank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);

        // The stored rank code (default 1) is split into a rank index for the main sprite and a
        // detail level for the badge.
        rankBeforeImage.sprite = rankArray[TGEventUtil.GetRank(beforeRank)];

        beforeRankDetail = TGEventUtil.GetDetail(beforeRank);

        // Detail 1 has no badge, so the rank sprite moves from 331 to 351. Details 2 to 4 use
        // badge d - 1, and detail 0 uses badge 0. Any other value leaves sprite and position
        // unchanged. ShowRank repeats this mapping for the new rank.
        switch (beforeRankDetail)
        {
            case 0:
                rankdetailBeforeImage.sprite = rankdetailArray[0];
                rankBeforeImage.transform.SetLocalPositionX(331f);
                break;
            case 1:
                rankBeforeImage.transform.SetLocalPositionX(351f);
                rankdetailBeforeImage.sprite = null;
                break;
            case 2:
            case 3:
            case 4:
                rankBeforeImage.transform.SetLocalPositionX(331f);
                rankdetailBeforeImage.sprite = rankdetailArray[beforeRankDetail - 1];
                break;
        }
                
        // The banner is activated but made transparent; ShowRank fades and scales it in.
        winOrLoseSpriteRenderer.gameObject.SetActive(true);
        winOrLoseSpriteRenderer.DOFade(0.0f, 0.0F);

        // These totals are read before ShowRank increments them, and become the before side of
        // every difference it animates.
        beforeTwin = IxdaLixPlayerPrefs.GetInt("PK_TGE_TWIN", 0);
        int cwin = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN", 0);
        int tLose = IxdaLixPlayerPrefs.GetInt("PK_TGE_LOSE", 0);

        beforeFinishAmount = beforeTwin + tLose;

        victoryText.text = beforeTwin.ToString();

        // A streak is shown only from two wins in a row. Otherwise both streak texts are cleared,
        // and ShowRank checks for that empty text on a loss before hiding them.
        if (cwin > 1)
        {
            chainText.transform.DOScaleY(1.0f, 0.0f);
            chainText.text = cwin.ToString();
        }
        else
        {
            chainText.text = string.Empty;
            chainLabelText.text = string.Empty;
        }

        finishText.text = beforeFinishAmount.ToString();

        // The thresholds bracket the current count. For example, previous 5, next 10 and 7
        // finishes leave 3 to go.
        nextVictoryAmountForTiekct = TGEventUtil.GetNextAmountForWinTicket();
        beforeVictoryAmountForTicket = TGEventUtil.GetBeforeAmountForWinTicket();

        nextFinishAmountForTicket = TGEventUtil.GetNextAmountForFinishTicket();
        beforeFinishAmountForTicket = TGEventUtil.GetBeforetAmountForFinishTicket();

        // Remaining count to the next ticket, with the number enlarged by the size tag; ShowRank
        // rewrites both texts in the same format with the new totals.
        untilTicketVictoryText.text = "チケットGETまで…  <size=50>" + (nextVictoryAmountForTiekct - beforeTwin) + "</size>勝";
        untilTicketFinishText.text = "チケットGETまで…  <size=50>" + (nextFinishAmountForTicket- beforeFinishAmount) + "</size>回";

        // Wins needed for the next rank: ceil((5 - detail) * 2 / GetWinRankUp()). With detail 2
        // and a GetWinRankUp of 2 this gives ceil(3) = 3.
        nextRankText.text = Mathf.CeilToInt(((5f-beforeRankDetail)*2f/TGEventUtil.GetWinRankUp())).ToString();

        // Initial mask sizes. With a full width of 257, next 10, previous 5 and 7 finishes, the
        // finish mask is 257 * 3 / 5 = 154.2. The circle starts at 360 * (5 - detail) / 6.
        maskFinish.size = new Vector2(defSideBar * (nextFinishAmountForTicket - beforeFinishAmount) / (nextFinishAmountForTicket - beforeFinishAmountForTicket), maskFinish.size.y);
        maskCircul.degree = defCircul * ((6 - (beforeRankDetail + 1)) / 6f);
        maskWin.size = new Vector2(defSideBar * (nextVictoryAmountForTiekct - beforeTwin) / (nextVictoryAmountForTiekct - beforeVictoryAmountForTicket), maskWin.size.y);
	}

    /// <summary>
    /// Stores the battle counts used by ShowRank, ButtonShare and ButtonOk, and clears isComp. It
    /// must run before OnRecieveResult, which reads allyAmount and aliveAmount.
    /// </summary>
    public void SetStage(Stage stage, int defeatEnemy, int enemyAmount, int aliveAmount, int allyAmount,bool beforeDevide)
    {
        this.stage = stage;
        this.defeatEnemy = defeatEnemy;
        this.enemyAmount = enemyAmount;
        this.aliveAmount = aliveAmount;
        this.allyAmount = allyAmount;
        this.beforeDevide = beforeDevide;
        this.isComp = false;
    }

    /// <summary>
    /// isSuccess chooses between filling the rows and showing the note, and state sets the win flag
    /// passed to each row. ShowRank is started last to run the rest of the screen.
    /// </summary>
    public void OnRecieveResult(bool isSuccess, List<TagPlayerModel> result, ScreenTGEventBattleController.RESULT_STATE state)
    {
        //ランクダウンを免れる機会を返す
        TGEventUtil.RankRecover();

        // A draw counts as not won for the player rows here, though ShowRank counts it toward wins
        // and the streak.
        bool win = false;
        switch (state)
        {
            case ScreenTGEventBattleController.RESULT_STATE.WIN:
                win = true;
                // A win with all allies alive marks a complete win, which is later forwarded to
                // the trophy screen.
                if (allyAmount == aliveAmount)
                {
                    this.isComp = true;
                }
                break;
            case ScreenTGEventBattleController.RESULT_STATE.LOSE:
                win = false;
                break;
            case ScreenTGEventBattleController.RESULT_STATE.DRAE:
                win = false;
                break;
        }

        if (isSuccess)
        {
			int count = 0;
			int fastestPlayer = 0;
            // Rows and results are paired by position; a row without a matching result is hidden.
            foreach (IxdaLixPart record in recordArray)
            {
                if (count < result.Count)
                {
                    try
                    {
                        // An englishLevel of -1 puts the error prefab under the row and hides its
                        // normal view.
                        if (result[count].englishLevel == -1)
                        {
                            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartTGEventPlayerResultViewError", record.gameObject);
                            record.part.SetActive(false);
                        }
                        else {
                            record.part.GetComponent<TGEventPlayerResultViewController>().Show(result[count], win);
                            record.part.SetActive(true);
                        }
						// Tracks the highest fastest value among results processed without an
						// exception; a row that threw in Show doesn't count.
						if(fastestPlayer < result[count].fastest){
							fastestPlayer = result[count].fastest;
						}
                    }
                    catch (Exception e)
                    {
                        //結果の処理で失敗した場合、該当カラムをエラー表示にしておく
                        record.part.SetActive(false);
                        Debug.LogError(e.ToString());
                    }
                }
                else
                {
                    record.part.SetActive(false);
                }

                count++;
            }

            // Every player sharing the highest nonzero value gets a stamp, so ties stamp several
            // rows. If every value is 0, no row is stamped.
            for (int i = 0; i < result.Count; i++)
            {
                if (fastestPlayer == result[i].fastest && fastestPlayer != 0)
                {
                    // The local player is matched by comparing the Photon player number as text
                    // with the result's playerId. On a match the stored fastest count goes up by
                    // one.
                    if (result[i].playerId == PhotonNetwork.player.ID.ToString())
                    {
                        fastest = true;
                        IxdaLixUtil.CountUpPref("PK_TGE_FASTEST");
                    }
                    // Stamps by result index into recordArray, the same pairing used above.
                    recordArray[i].part.GetComponent<TGEventPlayerResultViewController>().ShowStamp();
                }
            }

            //プレイヤー情報表示成功
            note.SetActive(false);
        }
        else
        {
            // Without results, every row is hidden.
            foreach (IxdaLixPart record in recordArray)
            {
                record.part.SetActive(false);
            }
            //プレイヤー表示失敗
            note.SetActive(true);
        }

        // The room label is hidden when beforeDevide is set. Otherwise the stored flag picks one
        // of three sprites; other values only log an error and keep the current sprite.
        if (this.beforeDevide)
        {
            sRoomLabel.gameObject.SetActive(false);
        }
        else
        {
            sRoomLabel.gameObject.SetActive(true);

            sFlag = IxdaLixPlayerPrefs.GetInt("PK_TGE_SFLAG", 0);

            switch (sFlag)
            {
                case 0:
                    sRoomLabel.sprite = sRoomLabelArray[0];
                    break;
                case 1:
                    sRoomLabel.sprite = sRoomLabelArray[1];
                    break;
                case 2:
                    sRoomLabel.sprite = sRoomLabelArray[2];
                    break;
                default:
                    Debug.LogError("sFlag:"+sFlag);
                    break;
            }

            
        }

        

        // Starts the rank and counter sequence only after the rows are set.
        StartCoroutine(ShowRank(state));
    }

    /// <summary>
    /// Swaps the stored rank images for the new ones and updates the wins-to-next-rank text. It
    /// exits at once when neither rank nor detail changed. The four cases are: the tier changed,
    /// the old rank had detail 1, the new rank has detail 1, or only the detail changed within the
    /// tier.
    /// </summary>
    IEnumerator RankAnim(bool isWin,int beforeRank, int beforeDetail,int nextRank,int nextDetail)
    {
        if (beforeRank == nextRank && beforeDetail == nextDetail)
        {
            yield break;
        }

        int winPos;

        // winPos sets the direction. On a win the new images start 200 below rest (873) and rise
        // while the old ones move up by 100. On a loss the new ones start at 1273 and drop while
        // the old ones move down to 973.
        if (isWin)
        {
            winPos = 200;
        }
        else
        {
            winPos = -200;
        }

        rankBeforeImage.transform.SetLocalPositionY(469.0f + 604.0f);
        rankdetailBeforeImage.transform.SetLocalPositionY(469.0f + 604.0f);
        rankImage.transform.SetLocalPositionY(469.0f + 604.0f - winPos);
        rankdetailImage.transform.SetLocalPositionY(469.0f + 604.0f - winPos);

        int time = 2;

        // The next-rank number collapses first and is scaled back in once its new value is set.
        nextRankText.transform.DOScaleY(0.0f, 0.5f);

        // Tier change: a sound, a one-second pause, then the old pair slides and fades over two
        // seconds. Half a second later the new pair bounces into rest while fading in.
        if (TGEventUtil.GetRank(beforeRank) != TGEventUtil.GetRank(nextRank))
        {
            if (isWin)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_rank_up");
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_rank_down");
            }
            yield return new WaitForSeconds(1.0f);

            rankBeforeImage.transform.DOLocalMoveY(469.0f + 604.0f + (winPos / 2), time);
            rankdetailBeforeImage.transform.DOLocalMoveY(469.0f + 604.0f + (winPos / 2), time);

            rankBeforeImage.DOFade(0.0f, time);
            rankdetailBeforeImage.DOFade(0.0f, time);

            yield return new WaitForSeconds(0.5f);

            rankImage.transform.DOLocalMoveY(469.0f + 604.0f, time).SetEase(Ease.OutBounce);
            rankdetailImage.transform.DOLocalMoveY(469.0f + 604.0f, time).SetEase(Ease.OutBounce);

            rankImage.DOFade(1.0f, time);
            rankdetailImage.DOFade(1.0f, time);

            rankImage.gameObject.SetActive(true);

            // Recomputed from the new detail with the same formula as in Start.
            nextRankText.text = Mathf.CeilToInt(((5f - nextDetail) * 2f / TGEventUtil.GetWinRankUp())).ToString();

            nextRankText.transform.DOScaleY(1.0f, 0.5f);


        }
        else if (beforeDetail == 1)
        {
            // Old rank had no badge: both old images fade while the new rank sprite appears at
            // rest and only the badge bounces in.
            if (isWin)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_up");
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_down");
            }

            rankBeforeImage.DOFade(0.0f, time);
            rankdetailBeforeImage.DOFade(0.0f, time);

            rankImage.transform.SetLocalPositionY(469.0f + 604.0f);
            rankdetailImage.transform.DOLocalMoveY(469.0f + 604.0f, time).SetEase(Ease.OutBounce);

            rankImage.DOFade(1.0f, time);
            rankdetailImage.DOFade(1.0f, time);

            rankImage.gameObject.SetActive(true);

            yield return new WaitForSeconds(1.0f);

            nextRankText.transform.DOScaleY(1.0f, 0.5f);


            nextRankText.text = Mathf.CeilToInt(((5f - nextDetail) * 2f / TGEventUtil.GetWinRankUp())).ToString();
        }
        else if (nextDetail == 1)
        {
            // New rank has no badge: the old badge slides away and both old images fade, while the
            // new rank sprite fades in at rest.
            if (isWin)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_up");
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_down");
            }
            rankdetailBeforeImage.transform.DOLocalMoveY(469.0f + 604.0f + (winPos / 2), time);

            rankBeforeImage.DOFade(0.0f, time);
            rankdetailBeforeImage.DOFade(0.0f, time);

            rankImage.transform.SetLocalPositionY(469.0f + 604.0f);

            rankImage.DOFade(1.0f, time);
            rankdetailImage.DOFade(1.0f, time);
            rankImage.gameObject.SetActive(true);

            yield return new WaitForSeconds(1.0f);

            nextRankText.transform.DOScaleY(1.0f, 0.5f);


            nextRankText.text = Mathf.CeilToInt(((5f - nextDetail) * 2f / TGEventUtil.GetWinRankUp())).ToString();
        }
        else
        {
            //ランク変化なし
            if (isWin)
            {
                // Same tier, badge to badge: the new rank sprite stays inactive, so the old rank
                // sprite remains. Only the old badge slides out, and the new badge bounces in half
                // a second later.
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_up");
            }
            else
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_detail_down");
            }
            rankdetailBeforeImage.transform.DOLocalMoveY(469.0f + 604.0f + (winPos / 2), time);

            rankdetailBeforeImage.DOFade(0.0f, time);

            rankImage.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            
            rankdetailImage.transform.DOLocalMoveY(469.0f + 604.0f, time).SetEase(Ease.OutBounce);
            rankdetailImage.DOFade(1.0f, time);

            yield return new WaitForSeconds(1.0f);

            nextRankText.transform.DOScaleY(1.0f, 0.5f);

            nextRankText.text = Mathf.CeilToInt(((5f - nextDetail) * 2f / TGEventUtil.GetWinRankUp())).ToString();
        }

    }

    /// <summary>
    /// Lays out up to five icons: the first enemyAmount are shown, gray if any ally survived and
    /// white otherwise, and the rest are hidden. ShowRank then recolors them one by one.
    /// </summary>
    private void ShowGekihaBase(int enemyAmount,int aliveAmount)
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < enemyAmount)
            {
                gekihaIconArray[i].gameObject.SetActive(true);

                if (aliveAmount > 0)
                {
                    gekihaIconArray[i].DOColor(Color.gray, 0.0f);
                }
                else
                {
                    gekihaIconArray[i].DOColor(Color.white, 0.0f);
                }
            }
            else
            {
                gekihaIconArray[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes a one-based index, so icon index - 1 is tinted pink and pulsed to double size and
    /// back; ShowRank passes i + 1.
    /// </summary>
    public void ChangeRed(int index,float time)
    {
        gekihaIconArray[index - 1].DOColor(pinkColor, time);
        gekihaIconArray[index - 1].transform.DOScale(new Vector3(2f, 2f, 2f), 0.5f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Takes a zero-based index; tints the icon white and pulses it like ChangeRed.
    /// </summary>
    public void ChangeWhite(int index, float time)
    {
        gekihaIconArray[index].DOColor(Color.white, time);
        gekihaIconArray[index].transform.DOScale(new Vector3(2f,2f,2f), 0.5f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Records the outcome in prefs and animates icons, the finish and win bars and the streak. It
    /// then awards tickets, animates the rank circle alongside RankAnim, and finally sends the rank
    /// and shows the buttons.
    /// </summary>
    IEnumerator ShowRank(ScreenTGEventBattleController.RESULT_STATE state)
    {
        // The first yield postpones the counter updates by a frame, so they happen after Start has
        // read the previous totals.
        yield return null;

        int rank = 0;

        bool isWIn = false;

        // Win and draw both add to the total and streak counters and call RankChange with true;
        // only a win with every ally alive passes true as the second argument. A loss resets the
        // streak to 0 and adds a loss. Any other state logs an error and leaves rank at 0.
        switch (state)
        {
            case ScreenTGEventBattleController.RESULT_STATE.WIN:
                IxdaLixUtil.CountUpPref("PK_TGE_TWIN");
                IxdaLixUtil.CountUpPref("PK_TGE_CWIN");

                if (aliveAmount == allyAmount)
                {
                    gekihaLabelText.text = "生存数";
                    winOrLoseSpriteRenderer.sprite = totalyWinSprite;
                    rank = TGEventUtil.RankChange(true,true);
                }
                else
                {
                    gekihaLabelText.text = "生存数";
                    winOrLoseSpriteRenderer.sprite = winSprite;
                    rank = TGEventUtil.RankChange(true, false);
                }
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("AfterBattle");
                isWIn = true;
                break;
            case ScreenTGEventBattleController.RESULT_STATE.LOSE:
                winOrLoseSpriteRenderer.sprite = loseSprite;
                gekihaLabelText.text = "撃破数";
                isWIn = false;
                rank = TGEventUtil.RankChange(false, false);
                IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN", 0);
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Story");
                IxdaLixUtil.CountUpPref("PK_TGE_LOSE");
                break;
            case ScreenTGEventBattleController.RESULT_STATE.DRAE:
                IxdaLixUtil.CountUpPref("PK_TGE_TWIN");
                IxdaLixUtil.CountUpPref("PK_TGE_CWIN");
                gekihaLabelText.text = "撃破数";
                winOrLoseSpriteRenderer.sprite = drawSprite;
                rank = TGEventUtil.RankChange(true, false);
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("AfterBattle");
                isWIn = true;
                break;
            default:
                Debug.LogError("Error" + state.ToString());
                break;
        }

        // The icons are laid out and the banner is squashed to zero height before its fade and
        // bounce.
        ShowGekihaBase(this.enemyAmount, this.aliveAmount);
        winOrLoseSpriteRenderer.transform.DOScaleY(0.0f, 0f);

        yield return null;

        // Totals after this battle; finishAmount is wins plus losses, matching beforeFinishAmount
        // in Start.
        int twin = IxdaLixPlayerPrefs.GetInt("PK_TGE_TWIN", 0);
        int cwin = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN", 0);
        int tLose = IxdaLixPlayerPrefs.GetInt("PK_TGE_LOSE", 0);
        int finishAmount = twin + tLose;

        //連勝記録
        int cWinBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN_BEST", 0);
        if (cwin > cWinBest)
        {
            IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN_BEST", cwin);
        }

        //順位記録
        int rankBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK_BEST", 0);
        // The best rank is kept as the largest rank code returned so far.
        if (rank > rankBest)
        {
            IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK_BEST", rank);
        }



        //Result文字出現とともに伸びる
        winOrLoseSpriteRenderer.DOFade(1f, 2f);
        winOrLoseSpriteRenderer.transform.DOScaleY(1.0f, 2.5f).SetEase(Ease.OutBounce);

        yield return new WaitForSeconds(2.0f);

        // Once the banner is in place, it starts repeating a flash every 0.7 seconds.
        winOrLoseSpriteRenderer.GetComponent<WinShineEffect>().DoFlashRepeat(0.7f);

        //０人勝利で負けの場合はRED表示に
        if (isWIn && aliveAmount!=0)
        {
            // One white pulse per survivor, every 0.3 seconds.
            for (int i = 0; i < aliveAmount; i++)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_number_count");
                ChangeWhite(i,0.3f);
                yield return new WaitForSeconds(0.3f);
            }
        }
        else
        {
			// Covers losses and any win or draw with no survivors: one pink pulse per defeated
			// enemy, every 0.3 seconds.
			for (int i = 0; i < defeatEnemy; i++)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_number_count");
                ChangeRed(i + 1,0.3f);
                yield return new WaitForSeconds(0.3f);
            }
        }

        //ゲージ増加
        float barTime = 0f;
        float barTimeMax;

        //線の長さ
        float beforeFinLength = defSideBar * (nextFinishAmountForTicket - beforeFinishAmount) / (nextFinishAmountForTicket - beforeFinishAmountForTicket);
        // Mask widths before and after this battle, measured against the same ticket interval. For
        // example, with previous 5 and next 10, finishes going from 7 to 8 shrink the finish mask
        // from 154.2 to 102.8.
        float afterFinLength = defSideBar * (nextFinishAmountForTicket - finishAmount) / (nextFinishAmountForTicket - beforeFinishAmountForTicket);
        float differenceFin = afterFinLength - beforeFinLength;

        // Same computation for wins, using the win totals before and after.
        float beforeWinLength = defSideBar * (nextVictoryAmountForTiekct - beforeTwin) / (nextVictoryAmountForTiekct - beforeVictoryAmountForTicket);
        float afterWinLength = defSideBar * (nextVictoryAmountForTiekct - twin) / (nextVictoryAmountForTiekct - beforeVictoryAmountForTicket);
        float differenceWin = afterWinLength - beforeWinLength;

        // Each flag lets its sound play once per loop, and the flags are reset before each later
        // loop.
        int SoundFlag0 = 0;
        int SoundFlag1 = 0;
        int SoundFlag2 = 0;
        barTimeMax = 0.3f;
        barTime = 0f;
        // Interpolates the finish mask over 0.3 seconds of frame time, playing count_0 once in the
        // first half and count_1 once in the second. The last frame can overshoot slightly.
        while (barTime < barTimeMax * 1f)
        {
            barTime += Time.deltaTime;
            maskFinish.size = new Vector2((beforeFinLength + (differenceFin) * (barTime / barTimeMax) * 1f), maskFinish.size.y);
            if (barTime < barTimeMax * 1f * (1f / 2f))
            {
                if (SoundFlag0 == 0)
                {
                    SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                    SoundFlag0 = 1;
                }
            }
            else 
            {
                if (SoundFlag2 == 0)
                {
                    SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_1");
                    SoundFlag2 = 1;
                }

            }
            yield return null;
        }

        // The text and number switch to the new finish total only after the bar has moved.
        untilTicketFinishText.text = "チケットGETまで…  <size=50>" + (nextFinishAmountForTicket - finishAmount) + "</size>回";

        yield return new WaitForSeconds(0.2f);

        finishText.text = finishAmount.ToString();
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_number_count");
        finishText.transform.DOScale(new Vector3(1.5f, 1.5f,1.5f), 0.3f).SetLoops(2, LoopType.Yoyo);

        yield return new WaitForSeconds(0.5f);

        // The win bar and total move only when the result counted as a win, which includes a draw.
        if (isWIn)
        {
            SoundFlag0 = 0;
            SoundFlag2 = 0;

            barTimeMax = 0.3f;
            barTime = 0f;
            while (barTime < barTimeMax * 1f)
            {
                barTime += Time.deltaTime;
                maskWin.size = new Vector2(beforeWinLength + (differenceWin) * (barTime / barTimeMax) * 1f, maskWin.size.y);
                if (barTime < barTimeMax * 1f * (1f / 2f))
                {
                    if (SoundFlag0 == 0)
                    {
                        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                        SoundFlag0 = 1;
                    }
                }
                else 
                {
                    if (SoundFlag2 == 0)
                    {
                        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_1");
                        SoundFlag2 = 1;
                    }

                }
                yield return null;
            }

            barTime = 0f;

            untilTicketVictoryText.text = "チケットGETまで…  <size=50>" + (nextVictoryAmountForTiekct - twin) + "</size>勝";
            yield return new WaitForSeconds(0.2f);

            victoryText.text = twin.ToString();

            if (isWIn)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_number_count");
                victoryText.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).SetLoops(2, LoopType.Yoyo);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // On a win the streak number pulses only from 2 upward. On a loss a visible streak
        // collapses and is cleared.
        if (isWIn)
        {
            if (cwin > 1)
            {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_number_count");
                chainText.transform.DOScale(new Vector3(4 / 3f, 4 / 3f, 4 / 3f), 0.3f).SetLoops(2, LoopType.Yoyo);
                chainText.text = cwin.ToString();
                chainLabelText.text = "連勝中！";
                yield return new WaitForSeconds(0.8f);
            }
        }
        else
        {
            if (chainText.text != string.Empty)
            {
                chainText.transform.DOScaleY(0.0f, 0.3f);
                yield return new WaitForSeconds(0.3f);
                chainText.text = string.Empty;
                chainLabelText.text = string.Empty;
            }
        }

        // Snaps both masks to the exact final widths, removing any overshoot from the frame-based
        // loops.
        maskFinish.size = new Vector2(afterFinLength, maskFinish.size.y);
        maskWin.size = new Vector2(afterWinLength, maskWin.size.y);

        // Awards one ticket per threshold reached. Each pass counts it in prefs and re-reads the
        // next threshold, and the loop ends only once that threshold is above the current total.
        // The bar starts flashing only once.
        while (nextVictoryAmountForTiekct - twin <= 0)
        {
            if (!winBar.IsFlashed())
            {
                winBar.DoFlashRepeat(1.0f);
            }
            IxdaLixUtil.CountUpPref("PK_TGE_GETTICKET");
            IxdaLixUtil.CountUpPref("PK_TGE_NOWTICKET");
            getTicket++;
            nextVictoryAmountForTiekct = TGEventUtil.GetNextAmountForWinTicket();
        }

        // Same award loop for finish tickets, counted under its own key.
        while (nextFinishAmountForTicket - finishAmount <= 0)
        {
            if (!finishBar.IsFlashed())
            {
                finishBar.DoFlashRepeat(1.0f);
            }
            IxdaLixUtil.CountUpPref("PK_TGE_GETTICKET_FIN");
            IxdaLixUtil.CountUpPref("PK_TGE_NOWTICKET");
            getTicket++;
            nextFinishAmountForTicket = TGEventUtil.GetNextAmountForFinishTicket();
        }



        // The circle and new rank sprites animate only when the rank code changed; otherwise the
        // sequence goes straight to sending the rank.
        if (rank != beforeRank)
        {
            rankImage.sprite = rankArray[TGEventUtil.GetRank(rank)];

            int rankDetail = TGEventUtil.GetDetail(rank);

            // Same detail-to-badge mapping as in Start, applied here to the new images.
            switch (rankDetail)
            {
                case 0:
                    rankdetailImage.sprite = rankdetailArray[0];
                    rankImage.transform.SetLocalPositionX(331f);
                    break;
                case 1:
                    rankImage.transform.SetLocalPositionX(351f);
                    rankdetailImage.sprite = null;
                    break;
                case 2:
                case 3:
                case 4:
                    rankImage.transform.SetLocalPositionX(331f);
                    rankdetailImage.sprite = rankdetailArray[rankDetail - 1];
                    break;
                default:
                    break;
            }

            float circulTime = 0;

            float beforeDegree = 0;
            float afterDegree = 0;

            beforeDegree = defCircul * ((6 - (beforeRankDetail + 1)) / 6f);

            // Within the same tier the circle sweeps straight to the new detail angle. A tier up
            // first empties it to 0, and a tier down first fills it to 360.
            if (TGEventUtil.GetRank(rank) == TGEventUtil.GetRank(beforeRank))
            {
                afterDegree = defCircul * ((6 - (rankDetail + 1)) / 6f);
            }
            else if (TGEventUtil.GetRank(rank) > TGEventUtil.GetRank(beforeRank))
            {
                afterDegree = 0;
            }
            else if (TGEventUtil.GetRank(rank) < TGEventUtil.GetRank(beforeRank))
            {
                afterDegree = defCircul;
            }

            float defferenceDegree = afterDegree - beforeDegree;

            SoundFlag0 = 0;
            SoundFlag1 = 0;
            SoundFlag2 = 0;

            barTimeMax = 0.5f;
            // Sweeps the circle over 0.5 seconds with a sound in each third; the first and last
            // sounds are swapped between win and loss.
            while (circulTime < barTimeMax * 1f)
            {
                circulTime += Time.deltaTime;
                maskCircul.degree = beforeDegree + (defferenceDegree) * (circulTime / barTimeMax) * 1f;

                if (circulTime < barTimeMax * 1f * (1f / 3f))
                {
                    if (SoundFlag0 == 0)
                    {
                        if(isWIn){
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                        }else{
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_1");
                        }
                        SoundFlag0 = 1;
                    }
                }
                else if (circulTime < barTimeMax * 1f * (2f / 3f))
                {
                    if (SoundFlag1 == 0)
                    {
                        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_1");
                        SoundFlag1 = 1;
                    }
                }
                else 
                {
                    if (SoundFlag2 == 0)
                    {
                        if (isWIn)
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_1");
                        }
                        else
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                        }
                        SoundFlag2 = 1;
                    }

                }

                yield return null;
            }

            maskCircul.degree = afterDegree;

            // RankAnim runs in parallel with the refill below and is not waited for.
            StartCoroutine(RankAnim(isWIn, beforeRank, beforeRankDetail, rank, rankDetail));


            // The flags are reset so the refill sweep plays its own pair of sounds.
            SoundFlag0 = 0;
            SoundFlag2 = 0;

            barTimeMax = 0.5f;
            // After a tier up, the circle flashes, restarts full in pink and shrinks to the new
            // detail angle. For example, detail 4 at 60 degrees sweeps to 0, then 360 shrinks to
            // 300 for a new detail 0.
            if (afterDegree == 0)
            {
                //一周する必要がある場合
                circulBase.DOColor(Color.white, 0.2f);
                circulBase.DOColor(Color.black, 0.2f);

                yield return new WaitForSeconds(0.4f);

                // The target is recomputed from the new detail because afterDegree held the empty
                // or full stop angle.
                afterDegree = defCircul * ((6 - (rankDetail + 1)) / 6f);

                maskCircul.degree = defCircul;

                circulBase.DOColor(pinkColor, 0f);

                circulTime = 0f;

                while (circulTime < barTimeMax * 1f)
                {
                    circulTime += Time.deltaTime;
                    maskCircul.degree = defCircul - (defCircul - afterDegree) * (circulTime / barTimeMax) * 1f;

                    if (circulTime < barTimeMax * 1f * (1f / 3f))
                    {
                        if (SoundFlag0 == 0)
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                            SoundFlag0 = 1;
                        }
                    }
                    else 
                    {
                        if (SoundFlag2 == 0)
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_2");
                            SoundFlag2 = 1;
                        }

                    }
                    yield return null;
                }

                maskCircul.degree = afterDegree;
            }
            else if (afterDegree == defCircul)
            {
                //一周する必要が合った場合
                circulBase.DOColor(Color.black, 0f);
                // After a tier down, the circle restarts empty and its base turns black, then
                // fades back to pink over 1.7 seconds while the circle grows from 0 to the new
                // detail angle.
                maskCircul.degree = 0;

                yield return null;

                circulBase.DOColor(pinkColor, 1.7f);

                yield return new WaitForSeconds(0.4f);

                afterDegree = defCircul * ((6 - (rankDetail + 1)) / 6f);

                circulTime = 0f;

                while (circulTime < barTimeMax * 1f)
                {
                    circulTime += Time.deltaTime;
                    maskCircul.degree = 0 + (afterDegree) * (circulTime / barTimeMax) * 1f;

                    if (circulTime < barTimeMax * 1f * (1f / 3f))
                    {
                        if (SoundFlag0 == 0)
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_2");
                            SoundFlag0 = 1;
                        }
                    }
                    else 
                    {
                        if (SoundFlag2 == 0)
                        {
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxEve_graf_count_0");
                            SoundFlag2 = 1;
                        }

                    }

                    yield return null;
                }

                maskCircul.degree = afterDegree;
            }
            // A short pause before the rank is sent.
            yield return new WaitForSeconds(0.5f);
        }
        //ランクを送信

        TGEventUtil.SendRank();

        // The buttons appear only after the whole sequence, sliding from -500 to 79 over 1.5
        // seconds.
        buttonOk.SetActive(true);
        buttonShare.SetActive(true);

        buttonOk.transform.DOLocalMoveY(79.0f,1.5f);
        buttonShare.transform.DOLocalMoveY(79.0f,1.5f);
        

    }

    /// <summary>
    /// Shares through EasyShare.Tweet with stage.nameJp. The win or loss wording depends only on
    /// whether every enemy was defeated, not on the result state.
    /// </summary>
    void ButtonShare()
    {
        if (defeatEnemy == enemyAmount)
        {
            EasyShare.Tweet(stage.nameJp + "で勝利！", true, "TGEventResult", string.Empty);
        }
        else
        {
            EasyShare.Tweet(stage.nameJp + "で敗北！", true, "TGEventResult", string.Empty);
        }
    }
    /// <summary>
    /// When any ticket was earned, first shows a confirmation with that count and the stored ticket
    /// total. Either way the trophy screen is shown and, once created, receives the battle data
    /// collected here.
    /// </summary>
    void ButtonOk()
    {
        if (getTicket > 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxReviewBonusSuccess");
            ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirm.SetTitle("チケットを" + getTicket + "枚ゲットしたよ！");
            int nowTicket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
            confirm.SetNote("現在のチケット所持数は" + nowTicket + "枚です！");
            // In the ticket case, the trophy screen opens only when the confirmation's yes handler
            // runs.
            confirm.onYes = delegate()
            {
                ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen)
                {
                    screen.GetComponent<ScreenTGEventTrophyController>().Show(this.stage, this.defeatEnemy, this.enemyAmount, this.fastest, this.isComp, this.beforeDevide, this.sFlag);
                };
                SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventTrophy", onShowFinish);
            };
        }
        else
        {
            ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen)
            {
                screen.GetComponent<ScreenTGEventTrophyController>().Show(this.stage, this.defeatEnemy, this.enemyAmount, this.fastest, this.isComp, this.beforeDevide, this.sFlag);
            };
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventTrophy", onShowFinish);
        }
    }



    /// <summary>
    /// Routes a player's message to every row whose view reports the same player ID; with no match,
    /// nothing is shown.
    /// </summary>
    public void RecieveMessage(string message, string playerId)
    {
        for (int i = 0; i < recordArray.Length; i++)
        {
            TGEventPlayerResultViewController viewController = recordArray[i].part.GetComponent<TGEventPlayerResultViewController>();

            if (viewController.IsSameID(playerId))
            {
                viewController.ShowMessage(message);
            }
        }
    }


    /// <summary>
    /// Checks each filled row against the players still in the Photon room and marks the row's
    /// player as gone when not found. Rows without a model are skipped.
    /// </summary>
    void OnPhotonPlayerDisconnected()
    {
        foreach (IxdaLixPart record in recordArray)
        {
            TGEventPlayerResultViewController viewController = record.part.GetComponent<TGEventPlayerResultViewController>();

            if (viewController.model == null)
            {
                continue;
            }
            // The stored playerId must parse as an integer, since it is the Photon player number
            // in text form.
            int playerId = int.Parse(viewController.model.playerId);

            if (PhotonPlayer.Find(playerId) == null)
            {
                viewController.PlayerLeftRoom();
            }
        }
    }
}
