/*
 * Runs one multiplayer quiz battle. Show builds the enemy groups, seats each player's ally, plays
 * the opening and asks the server for the first question. ShowQuestion's coroutine waits for
 * isAttacking to clear, then draws the question and choices and opens the timer that Update
 * advances. SelectSelection or NotifyTimeUp sends one answer, and ShowAnswerResult and
 * ShowResultEffect reveal it, play each player's reaction and hand the stored result to the attack
 * phase, requesting another question while the server reports BattleState.ATTACK. The Notify
 * methods, RecieveMessage and NotifyRemovePlayer apply other players' events to ally controllers
 * keyed by player id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class ScreenTagPlayBattleController : MonoBehaviour, ISelectable, ITagMessageRecievable
{
	/// <summary>
	/// Maps a player id string to the ally slot controller that shows that player. Show fills it,
	/// and most Notify methods index it directly, so an unknown id throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, TagAllyController> playerIdDic = new Dictionary<string, TagAllyController>();
	/// <summary>
	/// Maps enemy slot index 0 to 2 to the enemy controller in that slot; ShowEnemy reuses the same
	/// three slots for every enemy group.
	/// </summary>
	private Dictionary<int, TagEnemyController> enemyIdDic = new Dictionary<int, TagEnemyController>();
	/// <summary>
	/// X scale of the enemy gauge while every enemy is alive; OnAttackFinished shrinks it in
	/// proportion to the survivors.
	/// </summary>
	private const float MAX_ENEMY_GAGE = 360f;
	/// <summary>
	/// Full width of the time gauge, which is drawn with a negative X scale, so -gageMax means the
	/// whole time limit has passed.
	/// </summary>
	private const float gageMax = 289f;
	private QuizeLogic quizeLogic = new QuizeLogic();

	public IxdaLixPart[] allyArray;
	public IxdaLixPart[] enemyArray;

	private List<EnemyGroup> enemyGroupList;
	/// <summary>
	/// Maps a player id to the index of that player's current ally within their AllyGroup; it
	/// starts at 0, and ChangeAlly and ChangeGhost move it.
	/// </summary>
	private Dictionary<string, int> allyPlaceDic;
    
    /// <summary>
    /// While this is true, ShowQuestionCoroutine holds the next question back. Show and
    /// ShowAnswerResult set it and ReadyQuize clears it, so a question that arrives during the
    /// opening or an attack waits for that phase to end.
    /// </summary>
    private  bool isAttacking;
    private PhotonPlayer[] playerList;

	public GameObject enemyGroupObj;
	/// <summary>
	/// Number drawn on the question label; it starts at 1 and goes up after each question is
	/// displayed, using digit sprites for up to three digits.
	/// </summary>
	private int questionIndex = 1;

	private Stage stage;

	public GameObject quizeGroupObj;

	public GameObject allyGroupObj;

	public GameObject enemyGage;

	private int enemyAmount;

	public QuestionController question;
	public QuestionTitleController questionTitle;

	private List<PartSelectionController> selectionAnchor = new List<PartSelectionController>();

	public IxdaLixPart[] selectionPartArray;
    /// <summary>
    /// Choice number, 1 to 4, that holds the correct answer for the open question; it is used both
    /// to lay out the choices and to reveal them.
    /// </summary>
    private int answer; 
    private Question questionModel;

    public int selectedNo;

	//制限時間

	private float starttime;
	/// <summary>
	/// True only while a question accepts an answer. Update times it, and SelectSelection and
	/// NotifyTimeUp both clear it, so whichever runs first sends the only answer for that question.
	/// </summary>
	public bool inTime;
	public GameObject timeGage;
	public GameObject timeSpeedyGage;
    private  PopupTagCommentController partTagComment;

    private string[] before = new string[] {"C'mon!","Yeah!","Go!!","Nice!","Cool!","Wow!", "oh,no!", "sorry!", "it's OK!","Please","Thanks","Eiigo!" };
    private string[] after = new string[] { "OMG!", "Help!","Skill!","Left!","Center!","Right!", "Yes!", "No!", "いっけ〜!", "ドーン!","マジで!?","やるぅ!" };
    private string[] center = new string[] { "ごめん!", "大丈夫!", "ありがと!", "ガンバ!", "( >ω<)و", "♪(´▽｀)", "", "??", "(>д<;)", "(´･ω･`)", "ｼｮﾎﾞﾝ", "(˘ω˘)ｽﾔｧ" };

    bool didGetCard;

    public SpriteRenderer[] questionLabelSpriteArray;
	public Sprite[] noSpriteArray;
	public SpriteRenderer attackRacioSpriteRenderer;
	public Sprite[] attackRacioSprite;

    /// <summary>
    /// Set while the quiz-start call to the server is outstanding; ShowQuestionCoroutine freezes
    /// the label animation until the callback clears it.
    /// </summary>
    bool needWait;

	//敵の場所
	private int enemyPlace;

	//残りの攻撃回数
	private int attackCounter;

    /// <summary>
    /// Set once the battle is leaving for a result screen, so that LeftRoom no longer ends tag play
    /// by itself.
    /// </summary>
    bool goResult;

    private List<CardOnHand> getCardList;
    private Dictionary<string, AllyGroup> allyGroupDic;
    private Dictionary<string, TagPlayerModel> tagPlayerModelDic;

    private GameObject backObj;
    private DangeonBackController backObjContro;

	//ピックアップカード
	public SpriteRenderer labelDai;
	public SpriteRenderer labelMon;
	public TextMesh getCardText;
	public GameObject retireButton;

    bool isSelfMode;
    GameObject effectWating;

    /// <summary>
    /// Seconds charged to the open question, including the delay the server reports at quiz start.
    /// </summary>
    private float elapsedTime;
    private float maxTime;
    /// <summary>
    /// Real-time stamp of the previous timed Update; 0 means no sample has been taken yet, so the
    /// first timed frame adds nothing.
    /// </summary>
    private float beforeTime;
    /// <summary>
    /// Answer result kept for ReadyAttack, which runs only after the result tweens.
    /// </summary>
    private TagResultModel result;

    /// <summary>
    /// Marks the removed player's ally as having a bad connection. It then marks the first
    /// still-connected ally, in the dictionary's enumeration order, as good and stops looking. If
    /// that ally belongs to the local player, this client takes over targeting for every
    /// disconnected ally by marking their target controllers as its own. Ids not in playerIdDic are
    /// ignored.
    /// </summary>
    public void NotifyRemovePlayer(string removedPlayerId)
    {
        if(playerIdDic.ContainsKey(removedPlayerId)){
            bool foundMe = false;
            playerIdDic[removedPlayerId].SetDenpaBad();
            foreach(string playerId in playerIdDic.Keys){
                if(playerIdDic[playerId].IsBad()){
                    continue;
                }
                playerIdDic[playerId].SetDenpaGood();
                if(playerId == PhotonNetwork.player.ID.ToString()){
                    foundMe = true;
                }
                break;
            }
            if(foundMe){
                foreach(string playerId in playerIdDic.Keys){
                    if(playerIdDic[playerId].IsBad()){
                        playerIdDic[playerId].targetController.SetIsMine(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The master client cannot retire while another player is in the room and only gets an
    /// explanation; every other player gets a retire confirmation.
    /// </summary>
    public void ButtonRetire()
    {
        if(PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount > 1){
            var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirm.SetTitle("リーダーはリタイアできません。");
            confirm.SetNote("他プレイヤーが続行できなくなるためです。");
            return;
        }

        var confirmRetire = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmRetire", true).GetComponent<ConfirmCommon> ();
        confirmRetire.SetNote(string.Empty);
        // On yes, the timer stops and goResult is set before disconnecting, so LeftRoom does not
        // finish tag play a second time. The card list is cleared, so the trophy screen receives
        // no cards, and the defeated count is the starting enemy count minus the survivors.
        confirmRetire.onYes = delegate () {
            inTime = false;
            goResult = true;
            getCardList.Clear();
            CoroutineCommon.StopAllCoroutine();
            TagPlayUtil.Disconnect();
            SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagTrophy", delegate(GameObject screen)
            {
                screen.GetComponent<ScreenTagTrophyController>().Show(stage, getCardList, enemyAmount - GetAliveEnemyAmount(), enemyAmount, false);
                GetComponentInParent<Camera>().clearFlags = CameraClearFlags.Color;
            }, false);
        };
    }

    /// <summary>
    /// Throws KeyNotFoundException for any id outside the three enemy slots.
    /// </summary>
    public TagEnemyController GetEnemy(int enemyId){
        return enemyIdDic[enemyId];
    }
	/// <summary>
	/// Counts living enemies across every group of the stage, not only the group on screen.
	/// </summary>
	private int GetAliveEnemyAmount()
	{
		int alive = 0;
		foreach(EnemyGroup eg in this.enemyGroupList){
			alive += eg.GetAlives().Count;
		}
		return alive;
	}

    /// <summary>
    /// Gives back the AP that Show consumed when a battle fails, but only while online and not in
    /// the background.
    /// </summary>
    public void CancelBattleByReader(){
        if(IxdaLixUtil.IsOnline() && !SingletonMonoBehaviour<MoTagClientController>.Instance.isBackGround){
            UserInfoDao.GetInst().AddAp(this.stage.ap);
        }
    }

    /// <summary>
    /// Starts a battle. It consumes the stage's AP, resets skill, chain and test state, builds the
    /// enemy groups and seats the players. It then starts the opening and requests the first
    /// question straight away; that question waits in ShowQuestionCoroutine because isAttacking is
    /// set here.
    /// </summary>
    public void Show(string masterPlayerId, Stage stage, List<TagPlayerModel> playerList, bool isKeyRoom)
    {
        this.goResult = false;
        this.isSelfMode = GameFlagDao.GetInst().GetFlag("TGEventSelfMode", false);
    	this.stage = stage;
        UserInfoDao.GetInst().StartStage();
        UserInfoDao.GetInst().ConsumeAp (this.stage.ap);
        TagSkillManager.Clear();
        SkillManager.Clear();
        PerformanceManager.ChangeHighPerformance();
    	GetComponentInParent<Camera>().clearFlags = CameraClearFlags.Depth;
        this.enemyGage.transform.SetLocalScaleX(0f);
        this.timeGage.transform.SetLocalScaleX(-289f);
		this.getCardText.transform.parent.gameObject.SetActive(false);
        ChainHolder.Clear();

        this.getCardList = new List<CardOnHand>();

        TestStateHolder.Clear(stage);

        this.playerIdDic.Clear();
        this.enemyIdDic.Clear();

        // Enemy strength is scaled by province only outside key rooms and only for provinces 1 to
        // 99, so province 50 gives 0.5. Any other case keeps the full strength of 1.
        float strength = 1;
        if(!isKeyRoom && stage.province > 0 && stage.province < 100)
        {
        	strength = stage.province / 100.0f;
        }
        this.enemyGroupList = EnemyBuilder.buildGroupList(this.stage.enemy, strength, 1.0f, true);
        this.retireButton.SetActive(false);
    	this.quizeGroupObj.transform.SetLocalScaleY(0f);
    	this.enemyGroupObj.transform.SetLocalPositionX(0);
		this.enemyGroupObj.transform.SetLocalPositionY(741f);
        this.enemyGroupObj.transform.localScale = new Vector3(1f, 1f, 1f);

    	this.allyGroupObj.transform.SetLocalPositionY(450f);

        // Counted before any enemy can die, so this total is the base for the defeated count and
        // for the gauge ratio.
        this.enemyAmount = GetAliveEnemyAmount();
        this.enemyPlace = 0;

        // Exactly three enemy slots are registered, so enemyArray needs at least three entries.
        for(var i = 0; i < 3; i++){
            TagEnemyController tec = this.enemyArray[i].part.GetComponent<TagEnemyController>();
            this.enemyIdDic.Add(i, tec);
        }

        this.enemyGroupObj.transform.SetLocalScaleY(0f);


        this.allyPlaceDic = new Dictionary<string, int>();
        this.tagPlayerModelDic = new Dictionary<string, TagPlayerModel> ();
        this.allyGroupDic = new Dictionary<string, AllyGroup>();
    	// Players fill ally slots in list order. Slots beyond the player count are hidden, and
    	// players beyond allyArray.Length get no slot. Dictionary.Add throws ArgumentException on
    	// a repeated player id.
    	for(var i = 0; i < this.allyArray.Length; i++){
            TagAllyController tac = this.allyArray[i].part.GetComponent<TagAllyController>();
            if(i < playerList.Count){
                string playerId = playerList[i].playerId;
                TagPlayerModel tagPlayerModel = playerList[i];
                this.tagPlayerModelDic.Add(playerId, tagPlayerModel);
                allyGroupDic.Add(playerId, tagPlayerModel.CreateAllyGroup());
                List<CardOnHand> deckModelList = new List<CardOnHand>();
                foreach(System.Collections.IDictionary cardDic in tagPlayerModel.deckArray){
                    deckModelList.Add(new CardOnHand(cardDic));
                }
                tac.Show(allyGroupDic[playerId].Get(0), playerId);
                tac.gameObject.SetActive(true);
                tac.transform.SetLocalScaleY(0f);
                tac.GetComponent<TagAllyController>().ClearSelection();
                this.playerIdDic.Add(playerId, tac);
                this.allyPlaceDic.Add(playerId, 0);
            }
            else{
                tac.gameObject.SetActive(false);
            }
    	}

        // The skill manager gets its lists after seating, so it sees only occupied ally slots and
        // the three enemy slots.
        TagSkillManager.SetAllyList(new List<TagAllyController>(this.playerIdDic.Values), masterPlayerId);
        TagSkillManager.SetEnemyList(new List<TagEnemyController>(this.enemyIdDic.Values));

        this.isAttacking = true;

        StartCoroutine(ShowOpeningView(playerList));

    	// Clicks stay disabled through the opening; ShowQuestionCoroutine enables them again once
    	// a question can be shown.
    	SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
        this.retireButton.SetActive(false);
        SingletonMonoBehaviour<MoTagClientController>.Instance.GetQuestionToS(ShowQuestion);
	}

    /// <summary>
    /// Plays the opening. Each seated ally pops in with a brief overshoot scale and then gets its
    /// name, cut to four characters, so a nine-character name keeps only its first four. The
    /// encounter effect, the enemy gauge filling and the first enemy group follow.
    /// </summary>
    public IEnumerator ShowOpeningView(List<TagPlayerModel> playerList){
        yield return new WaitForSeconds(1f);

        //登場
        for (var i = 0; i < playerList.Count; i++) {
            // Index i must also stay below allyArray.Length, which matches the slots Show filled.
            TagAllyController tagAlly = this.allyArray[i].part.GetComponent<TagAllyController>();
            tagAlly.transform.SetLocalScaleY(0);
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
            TweenFacade.ScaleXYTo(tagAlly.gameObject, 0.2f, 1, 1.1f, iTween.EaseType.easeOutQuad);
            yield return new WaitForSeconds(0.2f);
            TweenFacade.ScaleXYTo(tagAlly.gameObject, 0.1f, 1, 1, iTween.EaseType.easeInQuad);
            yield return new WaitForSeconds(0.1f);
            string playerName = this.tagPlayerModelDic[playerList[i].playerId].playerName;
            if(playerName.Length > 4){
                playerName = playerName.Substring(0, 4);
            }
            tagAlly.GetComponent<TagAllyController>().SetName(playerName);
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(1.5f);

        EffectEncountController encountEffect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectEncounter", 1).GetComponent<EffectEncountController>();
        encountEffect.Show(1, enemyGroupList.Count, TagPlayUtil.IsFirstAttack(stage.boss, enemyPlace));
        backObjContro.MoveAnim();

        yield return new WaitForSeconds(2f);

        //敵のゲージ
        TweenFacade.ScaleXYTo(enemyGage, 1f, MAX_ENEMY_GAGE, 0.5f, iTween.EaseType.easeInOutQuart);

        ShowEnemy();

		yield return new WaitForSeconds(1f);

        //カード表示
        TweenFacade.ScaleXYTo(quizeGroupObj, 1f, 1f, 1f);
        // These tweens shrink the enemies to half size, shift them by (179, 229) and lift the
        // allies by 300. ShowResultEffect undoes them with exactly the opposite values, so both
        // places must change together. The ally move also names ReadyQuize on this object.
        TweenFacade.MoveXYBy(enemyGroupObj, 1f, 179f, 229f);
        TweenFacade.ScaleXYTo(enemyGroupObj, 1f, 0.5f, 0.5f);
        TweenFacade.MoveXYBy(allyGroupObj, 1f, 0f, 300f, gameObject, "ReadyQuize");
        yield return new WaitForSeconds(1f);
        partTagComment.Hide (0.1f);

        // ReadyQuize clears isAttacking, which releases any question already waiting.
        ReadyQuize();
    }

	/// <summary>
	/// Shows the group at enemyPlace in up to three slots centred on the row, at x = 12 + (3 -
	/// count) * 117.5 + i * 235. Three enemies sit at 12, 247 and 482, two at 129.5 and 364.5, and
	/// one at 247. Unused slots are deactivated.
	/// </summary>
	private void ShowEnemy()
	{
		this.enemyGroupObj.transform.SetLocalScaleY(0f);
    	EnemyGroup eg = this.enemyGroupList[this.enemyPlace];
    	for(var i = 0; i < 3; i++){
    		if(i < eg.Count()){
    			this.enemyIdDic[i].Show(eg.Get(i), i);
    			this.enemyIdDic[i].gameObject.SetActive(true);
                this.enemyArray[i].gameObject.SetActive(true);
                this.enemyArray[i].transform.SetLocalPositionX(12 + (3 - eg.Count()) * 117.5f + i * 235f);
    		}
    		else{
    			this.enemyArray[i].gameObject.SetActive(false);
    		}
    	}
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
        TweenFacade.ScaleXYTo(enemyGroupObj, 0.7f, 1f, 1f, iTween.EaseType.easeOutBack);
	}

	// Use this for initialization
	void Start () {
        // Photon's send rate starts at one per second; ShowQuestionCoroutine raises it only while
        // a question is open.
        PhotonNetwork.sendRate = 1;

		// Every selection button starts hidden at zero height and unclickable, and is registered
		// in selectionAnchor in array order, so slot i is choice i + 1.
		foreach(IxdaLixPart selectionPart in selectionPartArray){
			PartSelectionController partSelecitonController = selectionPart.part.GetComponent<PartSelectionController>();
			partSelecitonController.PartOf(gameObject);
			this.selectionAnchor.Add(partSelecitonController);
			partSelecitonController.transform.SetLocalScaleY(0f);
            partSelecitonController.DisableClick();
		}

        GameObject tagComObj = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartTagComment", this.gameObject);
        partTagComment = tagComObj.GetComponent<PopupTagCommentController>();
        tagComObj.transform.SetLocalPositionZ(-350f);
        partTagComment.SetComment(before, center, after);
        partTagComment.Show(0.1f);

        // The background is created as a root object rather than a child of this screen, which is
        // why OnDestroy destroys it explicitly.
        backObj = (GameObject)Instantiate(Resources.Load("Prefab/DangeonBack"), new Vector3(0, 0, 0), Quaternion.identity);
        backObjContro = backObj.GetComponent<DangeonBackController>();

        // Records before the battle whether the card box is already full.
        if(CardOnHandDao.GetInst().HasMaxCard()){
			GetCardLogic.overLimitCard = true;
		}
		else{
			GetCardLogic.overLimitCard = false;
		}
	}

    /// <summary>
    /// Relays another player's target choice to that player's ally; an unknown id throws.
    /// </summary>
    public void NotifyTarget(string playerId, int targetEnemyId){
        this.playerIdDic[playerId].targetController.NotifyTarget(targetEnemyId);
    }

    /// <summary>
    /// Fires the named player's ally skill; an unknown id throws.
    /// </summary>
    public void NotifySkillFire(string playerId){
        this.playerIdDic[playerId].SkillFire();
    }

    public void NotifySkillRemove(string playerId){
        this.playerIdDic[playerId].SkillRemove();
    }

    /// <summary>
    /// Acts only while the question is open. It sends -1 as the answer with the full maxTime, shows
    /// -1 as the local selection, saves it and greys out every choice.
    /// </summary>
    public void NotifyTimeUp()
    {
        if (this.inTime)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
            this.retireButton.SetActive(false);
            this.effectWating = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectWaitingTimeUp", null);
            SingletonMonoBehaviour<MoTagClientController>.Instance.SendAnswerToS(-1, ShowAnswerResult, this.maxTime);
		    this.NotifySelectionToC(PhotonNetwork.player.ID.ToString(), -1);
            this.quizeLogic.SaveResult(this.questionModel, -1, this.answer, 0, this.elapsedTime);
			for (int i = 0; i < this.selectionAnchor.Count; i++)
			{
		        this.selectionAnchor[i].ChangeColor(Color.gray);
		        this.selectionAnchor[i].DisableClick();
			}
			this.inTime = false;
		}
	}

	// Update is called once per frame
	private void Update () {
		if (!this.inTime) return;
        // beforeTime is reset to 0 when a question opens, so time spent in animations before
        // inTime was set is not counted here.
        if (beforeTime == 0)
        {
            beforeTime = Time.realtimeSinceStartup;
        }
        float nowTime = Time.realtimeSinceStartup;
        this.elapsedTime+=(nowTime - beforeTime);
        beforeTime = nowTime;
		this.timeGage.transform.SetLocalScaleX(-gageMax*this.elapsedTime/this.maxTime);
	}

	/// <summary>
	/// Takes the first answer for an open question. The id is 1-based, so choice id sits in slot id
	/// - 1. That slot is drawn white, the rest turn grey, and every choice stops taking clicks.
	/// </summary>
	public void SelectSelection(int id)
	{
		if (!this.inTime) return;
		this.inTime = false;
		this.effectWating = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectWaiting", null);
        // The answer goes to the server with the question's maxTime, and the reply arrives in
        // ShowAnswerResult.
        SingletonMonoBehaviour<MoTagClientController>.Instance.SendAnswerToS(id, ShowAnswerResult, this.maxTime);
		this.NotifySelectionToC(PhotonNetwork.player.ID.ToString(), id);
		this.quizeLogic.SaveResult(this.questionModel, id, this.answer, 0, this.elapsedTime);
		for (int i = 0; i < this.selectionAnchor.Count; i++)
		{
			if (i == (id - 1))
			{
		        this.selectionAnchor[i].ChangeColor(Color.white);
			}
			else
			{
		        this.selectionAnchor[i].ChangeColor(Color.gray);
			}
	        this.selectionAnchor[i].DisableClick();
		}
	}

    /// <summary>
    /// Ends tag play when the room is lost mid-battle, unless goResult shows that a screen change
    /// already owns the exit.
    /// </summary>
    public void LeftRoom(string reason){
        if(!this.goResult){
            this.inTime = false;
            TagPlayUtil.FinishTagPlay("OnLeftRoom in battle " + reason);
        }
    }

    
    /// <summary>
    /// A null result means the answer exchange failed, so the battle ends and the AP is refunded.
    /// Otherwise clicks are locked and isAttacking is set so the next question waits, and then the
    /// reveal coroutine runs. In both cases the send rate drops back to one per second.
    /// </summary>
    private void ShowAnswerResult(TagResultModel result){
        PhotonNetwork.sendRate = 1;
        if(result == null){
            this.inTime = false;
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(this.effectWating);
            TagPlayUtil.FinishTagPlay("fail ShowAnswerResult in battle");
            CancelBattleByReader();
            return;
        }

        SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
        this.retireButton.SetActive(false);

        this.isAttacking = true;
        StartCoroutine(ShowResultEffect(result));
    }

    private IEnumerator ShowResultEffect(TagResultModel result){
		yield return new WaitForSeconds(1f);
        SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(this.effectWating);
        
        // Wrong choices are filled in slot order, skipping the answer slot, which is the same
        // mapping ShowQuestionCoroutine used. With answer 3, slots 1, 2 and 4 show selections 1, 2
        // and 3.
        int ansIndex = 1;
        for(int selectionId = 1; selectionId <= this.selectionAnchor.Count; selectionId++){
            if(selectionId ==  this.answer){
                this.selectionAnchor[selectionId - 1].ShowCorrectWithJp(this.questionModel.answerJp);
            }
            else{
                this.selectionAnchor[selectionId - 1].ShowWrongWithJp(this.questionModel.GetSelectionJp(ansIndex));
                ansIndex++;
            }
        }

        if(GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
        {
            SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.questionModel.soundAnswer, null);
        }
        // A single overlay effect shows the room-wide result; each player's own result is handled
        // further down.
        GameObject effect = null;
        switch((EnumQuizeResult)result.answerResult){
            case EnumQuizeResult.TimeOver:
            effect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectTimeUp");
            break;
            
            case EnumQuizeResult.DoubleCircle:
            effect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrectSpeedy");
            break;
            
            case EnumQuizeResult.Correct:
            effect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrect");
            break;

            case EnumQuizeResult.Wrong:
            effect = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectsWrong");
            break;
        }

        effect.transform.SetLocalPositionY(100f);
        effect.transform.SetLocalScaleX(0.6f);
        effect.transform.SetLocalScaleY(0.6f);
        // Stored before the finish callback so that ReadyAttack can read it.
        this.result = result;
        // When the effect ends, the layout returns to the battle view and ReadyAttack is named as
        // the callback of the ally move. Every player who answered correctly or speedily sends
        // their ally forward, and its skill counts down by one.
        effect.GetComponent<EffectController>().SetOnFinish(delegate()
        {
            TweenFacade.ScaleXYTo(this.quizeGroupObj, 1f, 1f, 0f);
            TweenFacade.MoveXYBy(this.enemyGroupObj, 1f, -179f, -229f);
            TweenFacade.ScaleXYTo(this.enemyGroupObj, 1f, 1f, 1f);

            TweenFacade.MoveXYBy(this.allyGroupObj, 1f, 0, -300f, this.gameObject, "ReadyAttack");
            foreach(string playerId in result.answerResultDic.Keys){
                this.playerIdDic [playerId].HideSelection();
                if(result.answerResultDic[playerId] == (int)EnumQuizeResult.DoubleCircle || result.answerResultDic[playerId] == (int)EnumQuizeResult.Correct){
                    // The key is copied into a local, so the delayed callback keeps this
                    // iteration's id.
                    string tempId = playerId;
                    this.playerIdDic[playerId].Go(delegate() {
                    	this.playerIdDic[tempId].ally.SkillCountDownForEvent(1);
                    });
                }
            }
        });

        // Each player's own result picks that ally's reaction, independent of the overall effect
        // above.
        foreach(string playerId in result.answerResultDic.Keys){
            switch((EnumQuizeResult)result.answerResultDic[playerId]){
                case EnumQuizeResult.TimeOver:
                this.playerIdDic[playerId].TimeUpAnswer();
                break;
 
                case EnumQuizeResult.DoubleCircle:
                this.playerIdDic[playerId].CorrectSpeedyAnswer();
                break;
                
                case EnumQuizeResult.Correct:
                this.playerIdDic[playerId].CorrectAnswer();
                break;

                case EnumQuizeResult.Wrong:
                this.playerIdDic[playerId].WrongAnswer();
                break;
            }
        }
        yield return new WaitForSeconds(1f);

        // The next question is requested only while the server still reports the attack state; it
        // then waits in ShowQuestionCoroutine until isAttacking is cleared.
        if(result.battleState == BattleState.ATTACK){
            SingletonMonoBehaviour<MoTagClientController>.Instance.GetQuestionToS(ShowQuestion);
        }
    }

    /// <summary>
    /// Clears the question display and every answering player's mark, then starts AllyAtack with
    /// the stored result, so ShowResultEffect must already have set this.result.
    /// </summary>
    private void ReadyAttack(){
        this.question.Clear();
        this.questionTitle.Clear();

        foreach(string playerId in this.result.answerResultDic.Keys){
            this.playerIdDic[playerId].ClearSelection();
        }
        StartCoroutine(AllyAtack(this.result));
    }
                
    /// <summary>
    /// Replaces a player's fallen ally with a zero-HP placeholder built from a fixed card, records
    /// the new place and calls ChainHolder.SetDied. The model is set at once, while the visible
    /// swap waits one second and pops the slot in from zero height.
    /// </summary>
    private IEnumerator ChangeGhost(string playerId, int playerNowAllyPlace){
        this.playerIdDic[playerId].SkillRemove();
        this.allyPlaceDic[playerId] = playerNowAllyPlace;
        AllyModel ghost = new AllyModel(new CardOnHand(394, 1, 0));
        ghost.maxHp = 0;
        ghost.nowHp = 0;
        ghost.doneDieEffect = false;
        this.playerIdDic[playerId].SetAlly(ghost);
		yield return new WaitForSeconds(1f);

        this.playerIdDic[playerId].transform.SetLocalScaleY(0f);
        this.playerIdDic[playerId].Show(ghost, playerId);
        this.playerIdDic[playerId].gameObject.SetActive(true);
        ChainHolder.SetDied();
        TweenFacade.ScaleXYTo(this.playerIdDic[playerId].gameObject, 0.5f, 1, 1);
    }

    /// <summary>
    /// Moves a player to the ally at playerNowAllyPlace in their group and takes its skill count
    /// from the result's allyAfterCountDic, so this.result must hold the current result. The slot
    /// is redrawn one second later. If the previous ally carried a temporary attribute, the new
    /// ally takes the attribute TagSkillManager reports for the slot.
    /// </summary>
    private IEnumerator ChangeAlly(string playerId, int playerNowAllyPlace){
        this.playerIdDic[playerId].SkillRemove();
        this.allyPlaceDic[playerId] = playerNowAllyPlace;
        AllyModel beforeAlly = this.playerIdDic[playerId].ally;
        AllyModel ally = this.allyGroupDic[playerId].Get(playerNowAllyPlace);
        ally.nsCount = this.result.allyAfterCountDic[playerId];
        this.playerIdDic[playerId].SetAlly(ally);
        yield return new WaitForSeconds(1f);
        this.playerIdDic[playerId].ankObj.SetActive(false);

        this.playerIdDic[playerId].transform.SetLocalScaleY(0f);
        this.playerIdDic[playerId].Show(ally, playerId);
        if(beforeAlly.usingTmpAttribute){
            this.playerIdDic[playerId].ally.ChangeAttribute(TagSkillManager.GetNowAttribute(this.playerIdDic[playerId]));
        }
        this.playerIdDic[playerId].gameObject.SetActive(true);
        TweenFacade.ScaleXYTo(this.playerIdDic[playerId].gameObject, 0.5f, 1, 1);
    }

	/// <summary>
	/// Resets the four choices to hidden and white, then clears isAttacking so a waiting
	/// ShowQuestionCoroutine can go on; selectionAnchor needs at least four entries.
	/// </summary>
	private void ReadyQuize()
	{
		for (var selectionId = 1; selectionId <= 4; selectionId++)
		{
			this.StartCoroutine(this.selectionAnchor[selectionId-1].HideWithAnim(true));
	        this.selectionAnchor[selectionId-1].ChangeColor(Color.white);
		}
        this.isAttacking = false;
	}

    /// <summary>
    /// Asks the server for the final results and then switches to the result screen. goResult is
    /// set first, so a room loss in the meantime does not end tag play separately.
    /// </summary>
    public void BackToQuest(){
        this.goResult = true;
        this.inTime = false;
        SingletonMonoBehaviour<MoTagClientController>.Instance.GetResultToS(delegate(bool isSuccess, List<TagPlayerModel> result) {
            GetComponentInParent<Camera>().clearFlags = CameraClearFlags.Color;
            SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
            SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagPlayResult", delegate(GameObject screen)
            {
                screen.GetComponent<ScreenTagPlayResultController>().SetStage(this.stage, getCardList, enemyAmount - GetAliveEnemyAmount(), enemyAmount);
                screen.GetComponent<ScreenTagPlayResultController>().OnRecieveResult(isSuccess, result);
            }, false);
        });
    }

    /// <summary>
    /// Counts one finished attack and applies its damage. Once the target's death effect is done,
    /// the enemy gauge is tweened to 360 * alive / total, so 6 of 9 enemies alive gives 240.
    /// </summary>
    public void OnAttackFinished(float damage, EnumAttribute attribute, CharactorBaseModel nowTargetCharactor)
    {
        this.attackCounter--;
		nowTargetCharactor.DamageEffect (attribute, damage);
        if(nowTargetCharactor.doneDieEffect)
        {
            int alives = this.GetAliveEnemyAmount();
            // The running gauge tween is stopped first so that two tweens do not drive the same
            // scale.
            TweenFacade.Stop(this.enemyGage);
            TweenFacade.ScaleXYTo(this.enemyGage, 1f, MAX_ENEMY_GAGE*alives/this.enemyAmount, 0.5f, iTween.EaseType.easeOutQuart);
        }
    }

    /// <summary>
    /// maxTime is stored at once, before the wait. The question is laid out only after isAttacking
    /// clears.
    /// </summary>
    private IEnumerator ShowQuestionCoroutine(Question test, int answer, float speedyTime, float maxTime)
    {
        this.maxTime = maxTime;
        while(this.isAttacking){
            yield return null;
        }
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        this.retireButton.SetActive(true);
		// The speedy mark uses the same scale as the timer, so a speedy limit of 3 of 10 seconds
		// sits at -86.7.
		this.timeSpeedyGage.transform.SetLocalScaleX(-gageMax * speedyTime / maxTime);
        TweenFacade.ScaleXYTo(this.timeGage, 0.5f, 0, 1);
        this.answer = answer;
        this.questionModel = test;

		// Question 123 shows digits 1, 2 and 3 at -130, 0 and 130. Question 42 shows 4 and 2 at
		// -65 and 65. Single digits sit at 0. The two side labels move outward as digits are
		// added.
		if(this.questionIndex > 99)
		{
			labelDai.transform.SetLocalPositionX(100f);
			this.questionLabelSpriteArray[0].sprite = noSpriteArray[this.questionIndex / 100];
			this.questionLabelSpriteArray[0].transform.SetLocalPositionX(-130f);
			this.questionLabelSpriteArray[0].gameObject.SetActive(true);
			this.questionLabelSpriteArray[1].sprite = noSpriteArray[this.questionIndex / 10 % 10];
			this.questionLabelSpriteArray[1].transform.SetLocalPositionX(0);
			this.questionLabelSpriteArray[1].gameObject.SetActive(true);
			this.questionLabelSpriteArray[2].sprite = noSpriteArray[this.questionIndex % 10];
			this.questionLabelSpriteArray[2].transform.SetLocalPositionX(130f);
			this.questionLabelSpriteArray[2].gameObject.SetActive(true);
			labelMon.transform.SetLocalPositionX(620f);
		}
		else if(this.questionIndex > 9)
		{
			labelDai.transform.SetLocalPositionX(165f);
			this.questionLabelSpriteArray[0].gameObject.SetActive(false);
			this.questionLabelSpriteArray[1].sprite = noSpriteArray[this.questionIndex / 10];
			this.questionLabelSpriteArray[1].transform.SetLocalPositionX(-65f);
			this.questionLabelSpriteArray[1].gameObject.SetActive(true);
			this.questionLabelSpriteArray[2].sprite = noSpriteArray[this.questionIndex % 10];
			this.questionLabelSpriteArray[2].transform.SetLocalPositionX(65f);
			this.questionLabelSpriteArray[2].gameObject.SetActive(true);
			labelMon.transform.SetLocalPositionX(555f);
		}
		else{
			labelDai.transform.SetLocalPositionX(220f);
			this.questionLabelSpriteArray[0].gameObject.SetActive(false);
			this.questionLabelSpriteArray[1].gameObject.SetActive(false);
			this.questionLabelSpriteArray[2].sprite = noSpriteArray[this.questionIndex % 10];
			this.questionLabelSpriteArray[2].transform.SetLocalPositionX(0f);
			this.questionLabelSpriteArray[2].gameObject.SetActive(true);
			labelMon.transform.SetLocalPositionX(500f);
		}

		// Level 1 hides the attack ratio and lowers the label block by 50. Other levels use sprite
		// levelId - 2 and fall back to the first sprite when that index is out of range.
		if(test.levelId == 1)
		{
			attackRacioSpriteRenderer.transform.parent.gameObject.SetActive(false);
			labelDai.transform.parent.SetLocalPositionY(-50f);
		}
		else{
			attackRacioSpriteRenderer.transform.parent.gameObject.SetActive(true);
			labelDai.transform.parent.SetLocalPositionY(0f);
			try{
				attackRacioSpriteRenderer.sprite = attackRacioSprite[test.levelId -2];
			}
			catch (Exception e) {
				Debug.Log("test.levelId" + test.levelId);
				Debug.Log("e" + e.ToString());;
				attackRacioSpriteRenderer.sprite = attackRacioSprite[0];
			}
		}

		labelDai.transform.parent.GetComponent<Animator>().SetTrigger("Anim");

        needWait = true;

        // サーバとの通信自体の時間差
        this.elapsedTime = 0f;
        // The timer restarts here, and the server's reported delay is added when it is positive,
        // so the player is charged for the time the start message took. A failed call is only
        // logged, and the question still opens.
        SingletonMonoBehaviour<MoTagClientController>.Instance.SendQuizeStartToS (delegate(bool isSuccess, float passTime) {
            needWait = false;
            if(0 < passTime){
                this.elapsedTime += passTime;
            }
            if(!isSuccess){
                TagPlayUtil.TagDebugLog("fail SendQuizeStartToS in battle");
            }
        });

		// Each stamp sound paces the label animation; levels above 1 get a fourth stamp.
		yield return new WaitForSeconds(0.3f);

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");

		yield return new WaitForSeconds(0.3f);

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");

		yield return new WaitForSeconds(0.3f);

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");

		yield return new WaitForSeconds(0.3f);

		if(test.levelId != 1)
		{
        	SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		}

		yield return new WaitForSeconds(0.3f);

        // 通信終わるまで待機
        labelDai.transform.parent.GetComponent<Animator>().speed = 0;
        // The label animation is frozen at speed 0 and resumes only after the quiz-start reply has
        // arrived.
        while(needWait){
            yield return null;
        }
        labelDai.transform.parent.GetComponent<Animator>().speed = 1;

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxTagQuestion");

        yield return new WaitForSeconds(0.6f);

        // The question is read aloud for categories 1 and 5 unless formId is 1, and for category 3
        // unless formId is 3.
        if(GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
        {
            if (test.category == 1 || test.category == 5)
            {
                if(test.formId != 1)
                {
                    SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question, null);
                }
            }
            if (test.category == 3)
            {
                if(test.formId != 3)
                {
                    SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question, null);
                }
            }
        }

        question.Show(test);
		questionTitle.Show(test);
        // Choice number answer gets the correct answer, and the other slots take wrong selections
        // 1 to 3 in order.
        int selectionIndex = 1;
        for(int selectionId = 1; selectionId <= 4; selectionId++)
        {
			string selectionText, soundText;
			if(selectionId == answer)
			{
				selectionText = test.answer;
				soundText = test.soundAnswer;
			}
			else
			{
				selectionText = test.GetSelection(selectionIndex);
				soundText = test.GetSound(selectionIndex);
				selectionIndex++;
			}
			
			// Categories 1 and 5 with formId 2 give their choices no sound text and do not speak
			// them.
			if(test.category == 1 && test.formId == 2)
			{
				
                this.selectionAnchor[selectionId-1].ShowWithAnim(selectionId, selectionText, null, true);
			}
			else if(test.category == 5 && test.formId == 2)
			{
                this.selectionAnchor[selectionId-1].ShowWithAnim(selectionId, selectionText, null, true);
			}
			else
			{
				this.selectionAnchor[selectionId-1].ShowWithAnim(selectionId, selectionText, soundText, true);
                if(GameFlagDao.GetInst().GetFlag("SelectToggleTts", true))
                {
                    SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(soundText, null);
                }
			}
            this.selectionAnchor[selectionId-1].EnableClick();
        }
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        // The number advances and the timer sample resets before inTime opens the question, and
        // the send rate is raised to ten per second while it is open.
        this.questionIndex++;
        this.beforeTime = 0f;
        this.inTime = true;
        PhotonNetwork.sendRate = 10;
    }
    /// <summary>
    /// A null question means the request failed, so the battle ends and the AP is refunded instead
    /// of showing anything.
    /// </summary>
    private void ShowQuestion(Question test, int answer, float speedyTime, float maxTime)
    {
        if(test == null){
            this.inTime = false;
            TagPlayUtil.FinishTagPlay("fail GetQuestion");
            CancelBattleByReader();
            return;
        }
        this.StartCoroutine(ShowQuestionCoroutine(test, answer, speedyTime, maxTime));
    }

    public void NotifySelectionToC(string playerId, int selectionId)
    {
        // isSelfMode comes from a game flag read once in Show.
        this.playerIdDic[playerId].ShowSelection(selectionId, this.isSelfMode);
    }

    /// <summary>
    /// Set while a count-down skill effect is playing; every NotifySkillCountDown waits on it, so
    /// these effects play one at a time.
    /// </summary>
    private bool showing;
    public IEnumerator NotifySkillCountDown(string playerId, IDictionary countDic){
        while(this.showing){
            yield return null;
        }
        this.showing = true;
        this.playerIdDic[playerId].ShowMessage ("発動!");
        // The effect is created once and reused while it is still referenced.
        if(this.countDownSkillEffect == null){
            this.countDownSkillEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectTagCountDownSkill", null).GetComponent<EffectTagCountDownSkillController>();
        }
        this.playerIdDic[playerId].ally.nsCount = AllyModel.NSCOUNT_USED;
        this.playerIdDic[playerId].SkillRemove();
        this.playerIdDic[playerId].UpdateCount();
        // When the card is chosen it is added as a normal skill, and every other player's count is
        // set from countDic; int.Parse throws if a value is not an integer.
        this.countDownSkillEffect.Show(this.playerIdDic[playerId], delegate(Card card){
            TagSkillManager.AddNormalSkill(card, this.playerIdDic[playerId].ally.cardOnHandId);
            foreach(string playerIdKey in countDic.Keys){
                if(playerIdKey == playerId){
                    continue;
                }
                this.playerIdDic[playerIdKey].ally.nsCount = int.Parse(countDic[playerIdKey].ToString());
                this.playerIdDic[playerIdKey].UpdateCount();
            }
        });
        yield return new WaitForSeconds(2f);
        this.showing = false;
        // Two frames give a queued NotifySkillCountDown the chance to claim showing, and the
        // effect is dismissed only if none did.
        yield return null;
        yield return null;
        if(!this.showing && this.countDownSkillEffect != null){
            iTween.Stop(this.countDownSkillEffect.gameObject);
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(this.countDownSkillEffect.gameObject);
        }
    }

    EffectTagCountDownSkillController countDownSkillEffect;

    public void ButtonMessage(){
        // Opens the phrase picker with the same three phrase sets the on-screen comment part uses.
        GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopupTagComment", 1, false, true);
        popUp.GetComponent<PopupTagCommentController>().SetComment(before, center, after);
    }

    /// <summary>
    /// Unlike the other Notify methods, it ignores ids that are not seated.
    /// </summary>
    public void RecieveMessage(string message, string playerId){
        if (!this.playerIdDic.ContainsKey(playerId)){
            return;
        }
        this.playerIdDic[playerId].ShowMessage (message);
    }

    private void OnDestroy(){
        Destroy(backObj);
    }
}
