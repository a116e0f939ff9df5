/*
 * Runs the screen for a networked team quiz battle, where players on two sides answer the same
 * questions and their characters then act on the result. Show builds the player-ID maps for allies
 * and enemies and plays the opening view, then requests the first question. ShowQuestion and its
 * coroutine display the question and start the answer timer, which Update draws each frame.
 * SelectSelection or NotifyTimeUp sends the answer, and ShowAnswerResult and ShowResultEffect play
 * out the server's verdict before asking for the next question. isAttacking holds back question
 * display until ReadyQuize clears it, inTime gates input and the timer, and goResult makes the
 * cancel and leave paths return early once the battle is ending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タグ戦転送ゲート 戦闘画面コントローラ
/// </summary>
public partial class ScreenTGEventBattleController : MonoBehaviour, ISelectable, ITagMessageRecievable
{
	/// <remarks>
	/// バー１本分UIで、右から左に動かすので、場所は真ん中
	/// </remarks>
	private const float MAX_ENEMY_GAGE = 360;

	/// <summary>
	/// バー１本分の幅
	/// </summary>
	private const float gageMax = 289f;

	/// <summary>
	/// 味方
	/// </summary>
	public IxdaLixPart[] allyArray;

	/// <summary>
	/// 敵
	/// </summary>
	public IxdaLixPart[] enemyArray;

	/// <summary>
	/// アクション中フラグtrue = アクション中
	/// </summary>
	private bool isAttacking;

	/// <summary>
	/// TagPlayerIdと画面上の味方場所の対応
	/// </summary>
	private Dictionary<string, int> allyPlaceDic;

	/// <summary>
	/// TagPlayerIdと画面上の敵場所の対応
	/// </summary>
	private Dictionary<string, int> enemyPlaceDic;

	/// <summary>
	/// プレイヤー毎のオブジェクト配下にある味方、敵
	/// </summary>
	public GameObject enemyGroupObj;

	/// <summary>
	/// クエストステージ
	/// </summary>
	private Stage stage;

	/// <summary>
	/// クイズオブジェクト
	/// </summary>
	public GameObject quizeGroupObj;

	/// <summary>
	/// 味方オブジェクト
	/// </summary>
	public GameObject allyGroupObj;

	/// <summary>
	/// 敵バーUI
	/// </summary>
	public GameObject enemyGage;

	/// <summary>
	/// 敵総数
	/// </summary>
	private int enemyAmount;

	/// <summary>
	/// クイズ文
	/// </summary>
	public QuestionController question;

	/// <summary>
	/// クイズタイトル
	/// </summary>
	public QuestionTitleController questionTitle;

	/// <summary>
	/// 選択肢
	/// </summary>
	public IxdaLixPart[] selectionPartArray;

	/// <summary>
	/// クエスト回答コントローラ
	/// </summary>
	private QuizeLogic quizeLogic = new QuizeLogic();

	/// <summary>
	/// Filled in Start from selectionPartArray in the same order, so index i holds the choice
	/// numbered i + 1. SelectSelection and ShowResultEffect rely on this when they compare the
	/// index with id - 1 and answer - 1. ReadyQuize and ShowQuestionCoroutine index 0 to 3, so four
	/// parts are needed.
	/// </summary>
	private List<PartSelectionController> selectionAnchor = new List<PartSelectionController>();

	/// <summary>
	/// 正解の選択肢ID
	/// </summary>
	private int answer;

	/// <summary>
	/// クイズ問題
	/// </summary>
	private Question questionModel;

	/// <summary>
	/// ユーザーが選択した答え
	/// </summary>
	public int selectedNo;

	/// <summary>
	/// 回答可能時間中はtrue
	/// </summary>
	public bool inTime;

	/// <summary>
	/// 回答時間表示バー
	/// </summary>
	public GameObject timeGage;

	/// <summary>
	/// Set to -gageMax * speedyTime / maxTime when a question opens, marking the speedy window on
	/// the same scale as timeGage. With a speedy time of 3 and a max of 10, the scale is about
	/// -86.7.
	/// </summary>
	public GameObject timeSpeedyGage;

	/// <summary>
	/// Question Index
	/// </summary>
	private int questionIndex = 1;

	/// <summary>
	/// Question No Label
	/// </summary>
	public SpriteRenderer[] questionLabelSpriteArray;

	/// <summary>
	/// Question No Sprite
	/// </summary>
	public Sprite[] noSpriteArray;

	/// <summary>
	/// 正解率水印
	/// </summary>
	public SpriteRenderer attackRacioSpriteRenderer;

	/// <summary>
	/// 正解率图片
	/// </summary>
	public Sprite[] attackRacioSprite;

	/// <summary>
	/// 開始時間測定用
	/// </summary>
	private float startTime;

	/// <summary>
	/// プレイヤーIdは[キー]タグプレイヤーオブジェクト[値]
	/// </summary>
	private Dictionary<string, TGEventAllyController> playerIdDic = new Dictionary<string, TGEventAllyController>();

	/// <summary>
	/// プレイヤーIdは[キー]敵オブジェクト[値]
	/// </summary>
	private Dictionary<string, TGEventEnemyController> enemyIdDic = new Dictionary<string, TGEventEnemyController>();

	/// <summary>
	/// Lowered by one on each OnAttackFinished call.
	/// </summary>
	private int attackCounter;

	/// <summary>
	/// タグプレイヤー情報
	/// </summary>
	private Dictionary<string, AllyGroup> allyGroupDic;

	/// <summary>
	/// 敵プレイヤー情報
	/// </summary>
	private Dictionary<string, AllyGroup> enemyGroupDic;

	/// <summary>
	/// 味方プレイヤー情報
	/// </summary>
	private Dictionary<string, TagPlayerModel> allyPlayerModelDic;

	/// <summary>
	/// 敵プレイヤー情報
	/// </summary>
	private Dictionary<string, TagPlayerModel> enemyPlayerModelDic;

	/// <summary>
	/// Moved left or right by the digit count in ShowQuestionCoroutine, so that the number digits
	/// sit between this label and labelMon.
	/// </summary>
	public SpriteRenderer labelDai;

	public SpriteRenderer labelMon;

	public TextMesh getCardText;

	/// <summary>
	/// 戦闘現在画面でスキップするボタン
	/// </summary>
	public GameObject retireButton;

	/// <summary>
	/// Created in Start from a prefab, and hidden at the end of the opening view.
	/// </summary>
	private PopupTGEventCommentController partTagComment;

	/// <summary>
	/// The latest answer result, stored by ShowResultEffect before the effect's finish callback.
	/// ReadyAttack and ChangeAlly read it later.
	/// </summary>
	private TGEventResultModel result;

	/// <summary>
	/// GoToResult waits each frame while this is true, and switches to the result screen only once
	/// it is false.
	/// </summary>
	private bool inAnim;

	/// <summary>
	/// This array, center and after each hold twelve phrases, and they are always passed together
	/// to the comment controllers in Start and ButtonMessage.
	/// </summary>
	private string[] before = new string[] { "C'mon!", "Yeah!", "Game!", "Nice!", "Cool!", "Wow!", "Oops!", "Sorry!", "It's OK!", "Please", "Thanks", "Eiigo!" };

	private string[] after = new string[] { "ガンバ！", "Wait♥", "Skill♥", "１", "２", "３", "４", "５", "いっけ〜!", "ドーン!", "マジで!?", "やるぅ!" };

	private string[] center = new string[] { "(^o^)ﾉ", "??", "٩( 'ω' )و", "(∩'ω'∩)", "( >ω<)و", "♪(´▽｀)", "", "(´д｀|||)", "(>д<;)", "あわわわ", "神回!！", "Go!" };

	public void ButtonRetire()
	{
		// While others are still in the room, the master only sees an explanation dialog.
		// OnPhotonPlayerDisconnected shows the retire button again once the master is alone.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount > 1)
		{
			ConfirmCommon _confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
			_confirmCommon.SetTitle("マスターはリタイアできません。");
            _confirmCommon.SetNote("他プレイヤーが続行できなくなるためです。");
        }
		else
		{
			ConfirmCommon _confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmRetire", true).GetComponent<ConfirmCommon>();
            _confirmCommon.SetTitle("やる気の消費やランクDownがあるよ？");
			_confirmCommon.SetNote(string.Empty);
            // On confirm, the timer is stopped and all coroutines are halted. goResult is set
            // before disconnecting, so that CancelBattleByLeader and LeftRoom return at once if
            // they run afterwards. Clicks are then re-enabled and the review list screen is shown.
            _confirmCommon.onYes = delegate
			{
				inTime = false;
				CoroutineCommon.StopAllCoroutine();
				goResult = true;
				TGEventUtil.DisconnectWithoutQuest();
				SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
				Retire();
			};
		}
	}

	private void Retire()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", null, false);
	}

	/// <summary>
	/// プレイヤーIdから、所持しているキャラクタを取得
	/// </summary>
	/// <returns>キャラクタマスタ</returns>
	public TGEventEnemyController GetEnemy(int enemyId)
	{
		// The keys are player ID strings, so the number is converted first. An ID that was never
		// registered in Show makes the indexer throw KeyNotFoundException.
		return enemyIdDic[enemyId.ToString()];
	}

	/// <summary>
	/// プレイヤーIdから、所持しているキャラクタを取得
	/// </summary>
	/// <returns>キャラクタマスタ</returns>
	public TGEventAllyController GetAlly(int enemyId)
	{
		// This looks up the ally-side map, whatever the parameter's name suggests.
		return playerIdDic[enemyId.ToString()];
	}

	/// <summary>
	/// Sums the living members of every enemy group. For example, enemy players with 3 and 1 alive
	/// give 4.
	/// </summary>
	private int GetAliveEnemyAmount()
	{
		int emptyCount = 0;
		foreach (string id in enemyGroupDic.Keys)
		{
			emptyCount += enemyGroupDic[id].GetAlives().Count;
		}
		return emptyCount;
	}

	/// <summary>
	/// Counts enemy players with at least one living member. Groups with 3 and 0 alive give 1, and
	/// GoToResult uses this to work out how many enemy players were beaten.
	/// </summary>
	private int GetAliveEnemyPlayerAmount()
	{
		int emptyCount = 0;
		foreach (string id in enemyGroupDic.Keys)
		{
			if (enemyGroupDic[id].GetAlives().Count > 0)
			{
				emptyCount++;
			}
		}
		return emptyCount;
	}

	/// <summary>
	/// Same count for the ally groups, passed to the result screen as the number of surviving ally
	/// players.
	/// </summary>
	private int GetAliveAllyPlayerAmount()
	{
		int emptyCount = 0;
		foreach (string id in allyGroupDic.Keys)
		{
			if (allyGroupDic[id].GetAlives().Count > 0)
			{
				emptyCount++;
			}
		}
		return emptyCount;
	}

	private void OnPhotonPlayerDisconnected()
	{
		// Shows the retire button once the master is the only one left, which is the only case in
		// which ButtonRetire lets the master retire.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount == 1)
		{
			retireButton.SetActive(true);
		}
	}

	public void CancelBattleByLeader(string reason)
	{
		// After BackToQuest or a retire, the battle is already ending, so a cancel request does
		// nothing.
		if (goResult)
		{
			return;
		}
		// When offline, or when the client controller reports being in the background, the plain
		// finish is used. Only the remaining case passes the stage to the custom finish.
		if (!IxdaLixUtil.IsOnline())
		{
			TGEventUtil.FinishTagPlay(reason);
			return;
		}
		if (SingletonMonoBehaviour<TGMoClientController>.Instance.isBackGround)
		{
			TGEventUtil.FinishTagPlay(reason);
			return;
		}
		TGEventUtil.FinishTagPlayCustom(reason, stage);
	}

	/// <summary>
	/// タグ画面初期表示
	/// </summary>
	/// <param name="allyList">タグプレイヤー情報</param>
	/// <param name="enemyList">敵プレイヤー情報</param>
	/// <param name="isTeamA">チームAか</param>
	public void Show(Stage stage, List<TagPlayerModel> allyList, List<TagPlayerModel> enemyList, bool isTeamA, bool beforeDevide)
	{
		// Show resets every piece of per-battle state before the slot loop. The loop uses
		// enemyList[i] with the same index as allyList, so enemyList must be at least as long as
		// allyList. Also, allyList[0] is read after the loop, so allyList must not be empty.
		this.beforeDevide = beforeDevide;
        // Read from a stored flag that defaults to false, and later passed only to the ally side's
        // ShowSelection.
        this.isSelfMode = GameFlagDao.GetInst().GetFlag("TGEventSelfMode", false);
		goResult = false;
		this.isTeamA = isTeamA;
		timeOverCount = 0;
		TGEventSkillManager.Clear();
		TGEventServerSkillManager.Clear();
		PerformanceManager.ChangeHighPerformance();
		// The enemy gage starts collapsed and the time gage starts at full width, which is -289.
		enemyGage.transform.SetLocalScaleX(0f);
		timeGage.transform.SetLocalScaleX(gageMax * -1);
		getCardText.transform.parent.gameObject.SetActive(false);
		ChainHolder.Clear();
		this.stage = stage;
		TestStateHolder.Clear(stage);
		this.playerIdDic.Clear();
		this.enemyIdDic.Clear();
		this.retireButton.SetActive(false);
		// The quiz panel is flattened until the opening view scales it back up.
		this.quizeGroupObj.transform.SetLocalScaleY(0f);
		// These starting positions are paired with the relative moves made later. The opening view
		// moves the enemy group by (60, 60) and the ally group by (0, 300), and the result effect
		// moves them back by the opposite amounts, so any change here must keep those moves
		// matched.
		this.enemyGroupObj.transform.SetLocalPositionX(60f);
		this.enemyGroupObj.transform.SetLocalPositionY(910f);
		this.enemyGroupObj.transform.localScale = new Vector3(1, 1, 1);
		this.allyGroupObj.transform.SetLocalPositionY(450f);
		allyPlaceDic = new Dictionary<string, int>();
		enemyPlaceDic = new Dictionary<string, int>();
		allyPlayerModelDic = new Dictionary<string, TagPlayerModel>();
		enemyPlayerModelDic = new Dictionary<string, TagPlayerModel>();
		allyGroupDic = new Dictionary<string, AllyGroup>();
		enemyGroupDic = new Dictionary<string, AllyGroup>();

		// Walks every on-screen slot. Slots past the number of players are hidden, and used slots
		// map a player ID to its controller.
		for (int i = 0; i < allyArray.Length; i++)
		{
			TGEventAllyController ally = allyArray[i].part.GetComponent<TGEventAllyController>();
			TGEventEnemyController enemy = enemyArray[i].part.GetComponent<TGEventEnemyController>();
			if (i < allyList.Count)
			{
				string allyId = allyList[i].playerId;
				string enemyId = enemyList[i].playerId;
				allyPlayerModelDic.Add(allyId, allyList[i]);
				enemyPlayerModelDic.Add(enemyId, enemyList[i]);
				allyGroupDic.Add(allyId, allyList[i].CreateAllyGroupForEvent(stage.id));
				enemyGroupDic.Add(enemyId, enemyList[i].CreateAllyGroupForEvent(stage.id));
				// Checked before Show, because Get(0) needs at least one member. An empty group
				// cancels the battle and returns, leaving later slots unset and no question
				// requested.
				if (allyGroupDic[allyId].list.Count == 0)
				{
					CancelBattleByLeader("ally list is 0");
					return;
				}
				ally.Show(allyGroupDic[allyId].Get(0), allyId);
				ally.gameObject.SetActive(true);
				ally.transform.SetLocalScaleY(0f);
				ally.GetComponent<TGEventAllyController>().ClearSelection();
				if (enemyGroupDic[enemyId].list.Count == 0)
				{
					CancelBattleByLeader("enemy list is 0");
					return;
				}
				enemy.Show(enemyGroupDic[enemyId].Get(0), enemyList[i].playerId);
				enemy.gameObject.SetActive(true);
				enemy.transform.SetLocalScaleY(0f);
				enemy.GetComponent<TGEventEnemyController>().ClearSelection();
				this.playerIdDic.Add(allyId, ally);
				this.enemyIdDic.Add(enemyId, enemy);
				// Each player starts at place 0, the member shown first. ChangeAlly and
				// ChangeGhost update the place as members are replaced.
				this.allyPlaceDic.Add(allyId, 0);
				this.enemyPlaceDic.Add(enemyId, 0);
				// Skips the hiding below, which applies only to unused slots.
				continue;
			}
			ally.gameObject.SetActive(false);
			enemy.gameObject.SetActive(false);
		}
		// The skill managers receive the full controller maps and the first player ID of each
		// list.
		TGEventSkillManager.SetAllyList(playerIdDic, allyList[0].playerId);
		TGEventSkillManager.SetEnemyList(enemyIdDic, enemyList[0].playerId);
		// Set so that ShowQuestionCoroutine waits until ReadyQuize clears the flag at the end of
		// the opening move.
		isAttacking = true;
		StartCoroutine(ShowOpeningView(allyList, enemyList));
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		this.retireButton.SetActive(false);
		// Counted only after the loop, when every enemy group exists.
		this.enemyAmount = GetAliveEnemyAmount();
		// The question is requested right away. If it arrives during the opening view, its display
		// still waits on isAttacking.
		SingletonMonoBehaviour<TGMoClientController>.Instance.GetQuestionToS(ShowQuestion);
	}

	/// <summary>
	/// Each ally takes about 1 second to appear (0.2 + 0.1 + 0.7). With three allies, the quiz
	/// panel starts growing after 1 + 3 + 2 + 1 = 7 seconds. The enemies appear in a separate
	/// coroutine that runs at the same time as the later steps.
	/// </summary>
	public IEnumerator ShowOpeningView(List<TagPlayerModel> allyList, List<TagPlayerModel> enemyList)
	{
		yield return new WaitForSeconds(1f);
		int j = 0;
		while (j < allyList.Count)
		{
			TGEventAllyController tagAlly = allyArray[j].part.GetComponent<TGEventAllyController>();
			tagAlly.transform.SetLocalScaleY(0f);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
			tagAlly.gameObject.ScaleXYTo(0.2f, 1f, 1.1f, iTween.EaseType.easeOutQuad);
			yield return new WaitForSeconds(0.2f);
			tagAlly.gameObject.ScaleXYTo(0.1f, 1f, 1f, iTween.EaseType.easeInQuad);
			yield return new WaitForSeconds(0.1f);
			string name = allyPlayerModelDic[allyList[j].playerId].playerName;
			// Names are cut to four characters, so "ABCDEFG" is shown as "ABCD".
			if (name.Length > 4)
			{
				name = name.Substring(0, 4);
			}
			tagAlly.GetComponent<TGEventAllyController>().SetName(name);
			yield return new WaitForSeconds(0.7f);
			int num = j + 1;
			j = num;
		}
		yield return new WaitForSeconds(2f);
		this.enemyGage.ScaleXYTo(1f, MAX_ENEMY_GAGE, 0.5f, iTween.EaseType.easeInOutQuart);
		StartCoroutine(ShowEnemy(enemyList));
		yield return new WaitForSeconds(1f);
		this.quizeGroupObj.ScaleXYTo(1f, 1f, 1f, null, null);
		this.enemyGroupObj.MoveXYBy(1f, 60f, 60f, null, null);
		this.enemyGroupObj.ScaleXYTo(1f, 0.8f, 0.8f, null, null);
		// ReadyQuize is not called directly here. Its name is passed as a string with this
		// gameObject, so renaming it would break this link.
		allyGroupObj.MoveXYBy(1f, 0f, 300f, base.gameObject, "ReadyQuize");
		yield return new WaitForSeconds(1f);
		// The comment popup made in Start is hidden once the opening is over.
		this.partTagComment.Hide(0.1f);
		yield break;
	}

	/// <summary>
	/// Each enemy takes 0.6 seconds. Nothing waits for this coroutine to finish.
	/// </summary>
	private IEnumerator ShowEnemy(List<TagPlayerModel> enemyList)
	{
		int i = 0;
		while (i < enemyList.Count)
		{
			TGEventEnemyController enemy = enemyArray[i].part.GetComponent<TGEventEnemyController>();
			enemy.transform.SetLocalScaleY(0f);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
			enemy.gameObject.ScaleXYTo(0.2f, 1f, 1.1f, iTween.EaseType.easeOutQuad);
			yield return new WaitForSeconds(0.2f);
			enemy.gameObject.ScaleXYTo(0.1f, 1f, 1f, iTween.EaseType.easeInQuad);
			yield return new WaitForSeconds(0.1f);
			string name = enemyPlayerModelDic[enemyList[i].playerId].playerName;
			if (name.Length > 4)
			{
				name = name.Substring(0, 4);
			}
			enemy.GetComponent<TGEventEnemyController>().SetName(name);
			yield return new WaitForSeconds(0.3f);
			int num = i + 1;
			i = num;
		}
		yield break;
	}

	private bool goResult;

	private bool isTeamA;

	private int timeOverCount;

	private bool isSelfMode;

	private bool beforeDevide;

	private void Start()
	{
		// Every choice is linked to this screen, added to selectionAnchor in array order,
		// flattened and made unclickable until a question is shown.
		foreach (IxdaLixPart part in selectionPartArray)
		{
			PartSelectionController selection = part.part.GetComponent<PartSelectionController>();
			selection.PartOf(this.gameObject);
			this.selectionAnchor.Add(selection);
			selection.transform.SetLocalScaleY(0f);
			selection.DisableClick();
		}
		GameObject obj = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartTGEventComment", this.gameObject);
		this.partTagComment = obj.GetComponent<PopupTGEventCommentController>();
		obj.transform.SetLocalPositionZ(-350f);
		obj.transform.SetLocalPositionY(-539f);
		this.partTagComment.SetComment(this.before, this.center, this.after);
		this.partTagComment.isHide = true;
		// Sets a static flag from whether the card hand is at its maximum, for GetCardLogic to
		// read.
		if (CardOnHandDao.GetInst().HasMaxCard())
		{
			GetCardLogic.overLimitCard = true;
		}
		else
		{
			GetCardLogic.overLimitCard = false;
		}
	}

	public void NotifyTarget(string playerId, int targetEnemyId)
	{
		// An ID in the ally map goes to the ally controller, and any other ID goes to the enemy
		// map. An ID in neither map makes the indexer throw KeyNotFoundException. The Notify
		// methods below route the same way.
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].targetController.NotifyTarget(targetEnemyId);
		}
		else
		{
			enemyIdDic[playerId].targetController.NotifyTarget(targetEnemyId);
		}
	}

	public void NotifySkillFire(string playerId)
	{
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].SkillFire();
		}
		else
		{
			enemyIdDic[playerId].SkillFire();
		}
	}

	public void NotifySkillRemove(string playerId)
	{
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].SkillRemove();
		}
		else
		{
			enemyIdDic[playerId].SkillRemove();
		}
	}

	public void NotifySelectionToC(string playerId, int selectionId)
	{
		if (playerIdDic.ContainsKey(playerId))
		{
			// Only the ally side is told whether self mode is on.
			playerIdDic[playerId].ShowSelection(selectionId, isSelfMode);
		}
		else
		{
			enemyIdDic[playerId].ShowSelection(selectionId);
		}
	}

	public void NotifyTimeUp()
	{
		// Acts only while answering is open. Clearing inTime at the end also makes a later
		// SelectSelection return early, so each question sends at most one answer from this
		// client.
		if (inTime)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			retireButton.SetActive(false);
			effectWating = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectWaitingTimeUp", null);
			// -1 stands for no answer here. The elapsed time sent is 0, unlike SelectSelection,
			// which sends the time since startTime.
			SingletonMonoBehaviour<TGMoClientController>.Instance.SendAnswerToS(-1, ShowAnswerResult, 0f, maxTime);
			NotifySelectionToC(PhotonNetwork.player.ID.ToString(), -1);
			quizeLogic.SaveResult(questionModel, -1, answer, 0, elapsedTime);
			int i;
			for (i = 0; i < selectionAnchor.Count; i = i + 1)
			{
				selectionAnchor[i].ChangeColor(Color.gray);
				selectionAnchor[i].DisableClick();
			}
			inTime = false;
		}
	}

	private float elapsedTime;

	private float maxTime;

	private float beforeTime;

	private GameObject effectWating;

	private void Update()
	{
		// The timer runs only while answering is open. beforeTime of 0 marks the first frame of a
		// question, because ShowQuestionCoroutine resets it just before setting inTime.
		if (!inTime)
		{
			return;
		}
		if (beforeTime == 0f)
		{
			beforeTime = Time.realtimeSinceStartup;
		}
		float _now = Time.realtimeSinceStartup;
		// Time is summed from realtimeSinceStartup deltas, so it is not affected by
		// Time.timeScale. elapsedTime may already hold the server's passTime, added in the
		// quiz-start callback.
		elapsedTime += _now - beforeTime;
		beforeTime = _now;
        this.timeGage.transform.SetLocalScaleX(gageMax * -1 * elapsedTime / maxTime);
    }

	/// <summary>
	/// id is the one-based choice number. The chosen choice stays white, every other choice turns
	/// gray, and all choices stop taking clicks.
	/// </summary>
	public void SelectSelection(int id)
	{
		if (!inTime)
		{
			return;
		}
		inTime = false;
		// The progress sent to the server is measured from startTime, while the locally saved
		// result uses elapsedTime.
		float progress = Time.realtimeSinceStartup - startTime;
		effectWating = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectWaiting", null);
		SingletonMonoBehaviour<TGMoClientController>.Instance.SendAnswerToS(id, ShowAnswerResult, progress, maxTime);
		NotifySelectionToC(PhotonNetwork.player.ID.ToString(), id);
		quizeLogic.SaveResult(questionModel, id, answer, 0, elapsedTime);
		for (int _i = 0; _i < selectionAnchor.Count; _i = _i + 1)
		{
			if (_i == id - 1)
			{
				selectionAnchor[_i].ChangeColor(Color.white);
			}
			else
			{
				selectionAnchor[_i].ChangeColor(Color.gray);
			}
			selectionAnchor[_i].DisableClick();
		}
		// Lowers the Photon send rate back to 1 one frame later. ShowQuestionCoroutine raised it
		// to 10 when answering opened.
		StartCoroutine(SendRate());
	}

	/// <summary>
	/// The single yield return null delays the rate change by one frame.
	/// </summary>
	private IEnumerator SendRate()
	{
		yield return null;
		PhotonNetwork.sendRate = 1;
		yield break;
	}

	public void LeftRoom(string reason)
	{
		// Ignored once the battle is ending. Otherwise the timer stops and the tag play is
		// finished with the given reason.
		if (goResult)
		{
			return;
		}
		inTime = false;
		TGEventUtil.FinishTagPlay("OnLeftRoom in battle " + reason);
	}

	private void ShowAnswerResult(TGEventResultModel result)
	{
		// The send rate is lowered again here, whichever way the answer was sent.
		PhotonNetwork.sendRate = 1;
		// A null result means the answer round failed: the waiting effect is removed and the
		// battle is cancelled.
		if (result == null)
		{
			inTime = false;
			SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectWating);
			CancelBattleByLeader("fail ShowAnswerResult in battle");
			return;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		retireButton.SetActive(false);
		// Holds back the next question until ReadyQuize clears this flag after the attack phase.
		isAttacking = true;
		StartCoroutine(ShowResultEffect(result));
	}

	private IEnumerator ShowResultEffect(TGEventResultModel result)
	{
		yield return new WaitForSeconds(1f);
		SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectWating);
		// Counts the wrong selections in order while skipping the correct position. For example,
		// with answer 3, indices 0 and 1 show selections 1 and 2, index 2 shows the correct
		// answer, and index 3 shows selection 3. This matches the mapping used in
		// ShowQuestionCoroutine.
		int correctAnswerIndex = 1;
		for (int i = 0; i < this.selectionAnchor.Count; i++)
		{
			if (i == this.answer - 1)
			{
				this.selectionAnchor[i].ShowCorrectWithJp(this.questionModel.answerJp);
			}
			else
			{
				this.selectionAnchor[i].ShowWrongWithJp(this.questionModel.GetSelectionJp(correctAnswerIndex));
				correctAnswerIndex++;
			}
		}
		if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
		{
			SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.questionModel.soundAnswer, null, 1f);
		}
		GameObject effectResult = null;
		switch ((EnumQuizeResult)result.answerResult)
		{
			case EnumQuizeResult.Wrong:
				effectResult = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectsWrong");
				// Any result other than a time-out resets the counter, so only time-outs in a row
				// build up toward the disconnect check after the wait.
				this.timeOverCount = 0;
				break;
			case EnumQuizeResult.Correct:
				effectResult = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrect");
				this.timeOverCount = 0;
				break;
			case EnumQuizeResult.DoubleCircle:
				effectResult = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrectSpeedy");
				this.timeOverCount = 0;
				break;
			case EnumQuizeResult.TimeOver:
				effectResult = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectTimeUp");
				this.timeOverCount++;
				break;
		}
		effectResult.transform.SetLocalPositionY(100f);
		effectResult.transform.SetLocalScaleX(0.6f);
		effectResult.transform.SetLocalScaleY(0.6f);
		this.result = result;
		// When the result effect ends, the quiz panel shrinks and the opening moves are reversed.
		// The ally group's return names ReadyAttack as a string. Players whose raw result code is
		// 1 or 2 play Go, and their skill counts down by one when it finishes.
		effectResult.GetComponent<EffectController>().SetOnFinish(delegate
		{
			this.quizeGroupObj.ScaleXYTo(1f, 1f, 0f, null, null);
			this.enemyGroupObj.MoveXYBy(1f, -60f, -60f, null, null);
			this.enemyGroupObj.ScaleXYTo(1f, 1f, 1f, null, null);
			this.allyGroupObj.MoveXYBy(1f, 0f, -300f, base.gameObject, "ReadyAttack");
			foreach (string pId in result.answerResultDic.Keys)
			{
				if (this.playerIdDic.ContainsKey(pId))
				{
					this.playerIdDic[pId].HideSelection();
					if (result.answerResultDic[pId] == 2 || result.answerResultDic[pId] == 1)
					{
						// Copying into a local gives each closure its own ID. With older C#
						// compilers, the foreach variable is shared across iterations when
						// captured.
						string tempId = pId;
						this.playerIdDic[pId].Go(delegate
						{
							this.playerIdDic[tempId].ally.SkillCountDownForEvent(1);
						});
					}
				}
				else
				{
					this.enemyIdDic[pId].HideSelection();
					if (result.answerResultDic[pId] == 2 || result.answerResultDic[pId] == 1)
					{
						string tempId = pId;
						this.enemyIdDic[pId].Go(delegate
						{
							this.enemyIdDic[tempId].ally.SkillCountDownForEvent(1);
						});
					}
				}
			}
		});
		// The local player's own entry must be in answerResultDic, or this indexer throws before
		// the other players are handled.
		switch ((EnumQuizeResult)result.answerResultDic[PhotonNetwork.player.ID.ToString()])
		{
			case EnumQuizeResult.Wrong:
				if (this.playerIdDic.ContainsKey(PhotonNetwork.player.ID.ToString()))
				{
					this.playerIdDic[PhotonNetwork.player.ID.ToString()].WrongAnswer();
				}
				else
				{
					this.enemyIdDic[PhotonNetwork.player.ID.ToString()].WrongAnswer();
				}
				break;
			case EnumQuizeResult.Correct:
				if (this.playerIdDic.ContainsKey(PhotonNetwork.player.ID.ToString()))
				{
					this.playerIdDic[PhotonNetwork.player.ID.ToString()].CorrectAnswer();
				}
				else
				{
					this.enemyIdDic[PhotonNetwork.player.ID.ToString()].CorrectAnswer();
				}
				break;
			case EnumQuizeResult.DoubleCircle:
				if (this.playerIdDic.ContainsKey(PhotonNetwork.player.ID.ToString()))
				{
					this.playerIdDic[PhotonNetwork.player.ID.ToString()].CorrectSpeedyAnswer();
				}
				else
				{
					this.enemyIdDic[PhotonNetwork.player.ID.ToString()].CorrectSpeedyAnswer();
				}
				break;
			case EnumQuizeResult.TimeOver:
				if (this.playerIdDic.ContainsKey(PhotonNetwork.player.ID.ToString()))
				{
					this.playerIdDic[PhotonNetwork.player.ID.ToString()].TimeUpAnswer();
				}
				else
				{
					this.enemyIdDic[PhotonNetwork.player.ID.ToString()].TimeUpAnswer();
				}
				break;
		}
		// Every player in the result, whichever side they are on, gets the reaction that matches
		// their result code.
		foreach (string playerId in result.answerResultDic.Keys)
		{
			switch ((EnumQuizeResult)result.answerResultDic[playerId])
			{
				case EnumQuizeResult.Wrong:
					if (this.playerIdDic.ContainsKey(playerId))
					{
						this.playerIdDic[playerId].WrongAnswer();
					}
					else
					{
						this.enemyIdDic[playerId].WrongAnswer();
					}
					break;
				case EnumQuizeResult.Correct:
					if (this.playerIdDic.ContainsKey(playerId))
					{
						this.playerIdDic[playerId].CorrectAnswer();
					}
					else
					{
						this.enemyIdDic[playerId].CorrectAnswer();
					}
					break;
				case EnumQuizeResult.DoubleCircle:
					if (this.playerIdDic.ContainsKey(playerId))
					{
						this.playerIdDic[playerId].CorrectSpeedyAnswer();
					}
					else
					{
						this.enemyIdDic[playerId].CorrectSpeedyAnswer();
					}
					break;
				case EnumQuizeResult.TimeOver:
					if (this.playerIdDic.ContainsKey(playerId))
					{
						this.playerIdDic[playerId].TimeUpAnswer();
					}
					else
					{
						this.enemyIdDic[playerId].TimeUpAnswer();
					}
					break;
			}
		}
		yield return new WaitForSeconds(3);
		// After 3 seconds, a non-master client with two or more time-outs in a row is disconnected
		// with an explanation, and confirming goes to the review list. The master is exempt.
		if (this.timeOverCount > 1 && !PhotonNetwork.isMasterClient)
		{
			this.inTime = false;
			CoroutineCommon.StopAllCoroutine();
			this.goResult = true;
			TGEventUtil.DisconnectWithoutQuest();
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
			ConfirmCommon _confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
			_confirmCommon.SetTitle("接続を中断しました。");
			_confirmCommon.SetNote("皆様が快適にプレイできるよう、\n２回時間切れになると中断されます。");
			_confirmCommon.onYes = delegate
			{
				this.Retire();
			};
		}
		else
		{
			// The next question is requested only when the server reports the GO_QUIZE state.
			if (result.battleState == (int)EnumTagBtState.GO_QUIZE)
			{
				SingletonMonoBehaviour<TGMoClientController>.Instance.GetQuestionToS(ShowQuestion);
				yield break;
			}
		}
		yield break;
	}

	/// <summary>
	/// Reached when the ally group's return move names this method. The question text and every
	/// listed player's selection are cleared before AllyAtack starts with the stored result.
	/// </summary>
	private void ReadyAttack()
	{
		question.Clear();
		questionTitle.Clear();
		foreach (string key in result.answerResultDic.Keys)
		{
			if (playerIdDic.ContainsKey(key))
			{
				playerIdDic[key].ClearSelection();
			}
			else
			{
				enemyIdDic[key].ClearSelection();
			}
		}
		StartCoroutine(AllyAtack(result));
	}

	private IEnumerator ChangeGhost(string playerId, int playerNowAllyPlace)
	{
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].SkillRemove();
			allyPlaceDic[playerId] = playerNowAllyPlace;
			AllyModel ghost = new AllyModel(new CardOnHand(394, 1, 0));
			ghost.attribute = EnumAttribute.FireWaterWind;
			ghost.str = 1000;
			ghost.cardOnHandId = int.Parse(playerId);
			ghost.maxHp = 0;
			ghost.nowHp = 0;
			ghost.doneDieEffect = false;
			playerIdDic[playerId].SetAlly(ghost);
			yield return new WaitForSeconds(1f);
			playerIdDic[playerId].transform.SetLocalScaleY(0f);
			playerIdDic[playerId].Show(ghost, playerId);
			playerIdDic[playerId].gameObject.SetActive(true);
			ChainHolder.SetDied();
			playerIdDic[playerId].gameObject.ScaleXYTo(0.5f, 1f, 1f, null, null);
		}
		else
		{
			enemyIdDic[playerId].SkillRemove();
			enemyPlaceDic[playerId] = playerNowAllyPlace;
			AllyModel ghost = new AllyModel(new CardOnHand(394, 1, 0));
			ghost.attribute = EnumAttribute.FireWaterWind;
			ghost.str = 1000;
			ghost.cardOnHandId = int.Parse(playerId);
			ghost.maxHp = 0;
			ghost.nowHp = 0;
			ghost.doneDieEffect = false;
			enemyIdDic[playerId].SetAlly(ghost);
			yield return new WaitForSeconds(1f);
			enemyIdDic[playerId].transform.SetLocalScaleY(0f);
			enemyIdDic[playerId].Show(ghost, playerId);
			enemyIdDic[playerId].gameObject.SetActive(true);
			ChainHolder.SetDied();
			enemyIdDic[playerId].gameObject.ScaleXYTo(0.5f, 1f, 1f, null, null);
		}
		yield break;
	}

	/// <summary>
	/// Moves a player on to the group member at the given place. The remaining skill count comes
	/// from team A's map for this client's side when isTeamA is set, and from team B's map
	/// otherwise. The enemy side uses the opposite maps.
	/// </summary>
	private IEnumerator ChangeAlly(string playerId, int playerNowAllyPlace)
	{
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].SkillRemove();
			allyPlaceDic[playerId] = playerNowAllyPlace;
			AllyModel beforeAlly = playerIdDic[playerId].ally;
			AllyModel nextAlly = allyGroupDic[playerId].Get(playerNowAllyPlace);
			if (isTeamA)
			{
				nextAlly.nsCount = result.aAfterCountDic[playerId];
			}
			else
			{
				nextAlly.nsCount = result.bAfterCountDic[playerId];
			}
			playerIdDic[playerId].SetAlly(nextAlly);
			yield return new WaitForSeconds(1f);
			playerIdDic[playerId].ankObj.SetActive(false);
			playerIdDic[playerId].transform.SetLocalScaleY(0f);
			playerIdDic[playerId].Show(nextAlly, playerId);
			// A temporary attribute on the outgoing character is carried over to the incoming one
			// through TGEventSkillManager.
			if (beforeAlly.usingTmpAttribute)
			{
				playerIdDic[playerId].ally.ChangeAttribute(TGEventSkillManager.GetAttribute(beforeAlly, playerId));
			}
			playerIdDic[playerId].gameObject.SetActive(true);
			playerIdDic[playerId].gameObject.ScaleXYTo(0.5f, 1f, 1f, null, null);
		}
		else
		{
			enemyIdDic[playerId].SkillRemove();
			enemyPlaceDic[playerId] = playerNowAllyPlace;
			AllyModel beforeAlly = enemyIdDic[playerId].ally;
			AllyModel nextAlly = enemyGroupDic[playerId].Get(playerNowAllyPlace);
			if (isTeamA)
			{
				nextAlly.nsCount = result.bAfterCountDic[playerId];
			}
			else
			{
				nextAlly.nsCount = result.aAfterCountDic[playerId];
			}
			enemyIdDic[playerId].SetAlly(nextAlly);
			yield return new WaitForSeconds(1f);
			enemyIdDic[playerId].ankObj.SetActive(false);
			enemyIdDic[playerId].transform.SetLocalScaleY(0f);
			enemyIdDic[playerId].Show(nextAlly, playerId);
			if (beforeAlly.usingTmpAttribute)
			{
				enemyIdDic[playerId].ally.ChangeAttribute(TGEventSkillManager.GetAttribute(beforeAlly, playerId));
			}
			enemyIdDic[playerId].gameObject.SetActive(true);
			enemyIdDic[playerId].gameObject.ScaleXYTo(0.5f, 1f, 1f, null, null);
		}
		yield break;
	}

	private void ReadyQuize()
	{
		// Loops over choice numbers 1 to 4, hiding each choice and resetting its color. Clearing
		// isAttacking afterwards releases ShowQuestionCoroutine's wait.
		for (int _index = 1; _index <= 4; _index = _index + 1)
		{
			StartCoroutine(this.selectionAnchor[_index - 1].HideWithAnim(true));
			this.selectionAnchor[_index - 1].ChangeColor(Color.white);
		}
		isAttacking = false;
	}

	public void BackToQuest(RESULT_STATE state)
	{
		// Setting goResult here stops cancel and leave calls from taking over while the results
		// are fetched.
		inTime = false;
		goResult = true;
		SingletonMonoBehaviour<TGMoClientController>.Instance.GetResultToS(delegate (bool isSuccess, List<TagPlayerModel> result)
		{
			StartCoroutine(GoToResult(isSuccess, result, state));
		});
	}

	private IEnumerator GoToResult(bool isSuccess, List<TagPlayerModel> result, RESULT_STATE state)
	{
		while (inAnim)
		{
			yield return null;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventResult", delegate (GameObject screen)
		{
			// Defeated enemy players are the total minus those still alive. With 3 enemy players
			// and 1 still alive, the screen gets 2 of 3.
			screen.GetComponent<ScreenTGEventResultController>().SetStage(this.stage, this.enemyIdDic.Count - this.GetAliveEnemyPlayerAmount(), this.enemyIdDic.Count, this.GetAliveAllyPlayerAmount(), this.allyGroupDic.Count, beforeDevide);
			screen.GetComponent<ScreenTGEventResultController>().OnRecieveResult(isSuccess, result, state);
		}, false);
		yield break;
	}

	public void OnAttackFinished(float damage, EnumAttribute attribute, CharactorBaseModel nowTargetCharactor, float leftHp)
	{
		this.attackCounter--;
		// Restores the HP from before the hit. For example, 300 damage that leaves 200 gives 500.
		nowTargetCharactor.nowDamageHp = damage + leftHp;
		nowTargetCharactor.DamageEffectTGEvebt(attribute, damage, leftHp);
	}

	private IEnumerator ShowQuestionCoroutine(Question test, int answer, float speedyTime, float maxTime)
	{
		// maxTime is stored before the wait, so Update and the speedy bar use the new question's
		// limit.
		this.maxTime = maxTime;
		while (isAttacking)
		{
			yield return null;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		retireButton.SetActive(true);
		timeSpeedyGage.transform.SetLocalScaleX(gageMax * -1 * speedyTime / maxTime);
		timeGage.ScaleXYTo(0.5f, 0f, 1f, null, null);
		this.answer = answer;
		questionModel = test;
		// Digits are split by place value. For 123, the sprites are 123 / 100 = 1, 123 / 10 % 10 =
		// 2 and 123 % 10 = 3. From 10 to 99 two digits are shown, and below 10 only one. The
		// labels are shifted to match the digit count.
		if (questionIndex > 99)
		{
			this.labelDai.transform.SetLocalPositionX(100f);
			questionLabelSpriteArray[0].sprite = this.noSpriteArray[questionIndex / 100];
			questionLabelSpriteArray[0].transform.SetLocalPositionX(-130f);
			questionLabelSpriteArray[0].gameObject.SetActive(true);
			questionLabelSpriteArray[1].sprite = this.noSpriteArray[questionIndex / 10 % 10];
			questionLabelSpriteArray[1].transform.SetLocalPositionX(0f);
			questionLabelSpriteArray[1].gameObject.SetActive(true);
			questionLabelSpriteArray[2].sprite = this.noSpriteArray[questionIndex % 10];
			questionLabelSpriteArray[2].transform.SetLocalPositionX(130f);
			questionLabelSpriteArray[2].gameObject.SetActive(true);
			labelMon.transform.SetLocalPositionX(620f);
		}
		else
		{
			if (questionIndex > 9)
			{
				this.labelDai.transform.SetLocalPositionX(165f);
				questionLabelSpriteArray[0].gameObject.SetActive(false);
				questionLabelSpriteArray[1].sprite = this.noSpriteArray[questionIndex/10];
				questionLabelSpriteArray[1].transform.SetLocalPositionX(-65f);
				questionLabelSpriteArray[1].gameObject.SetActive(true);
				questionLabelSpriteArray[2].sprite = this.noSpriteArray[questionIndex % 10];
				questionLabelSpriteArray[2].transform.SetLocalPositionX(65f);
				questionLabelSpriteArray[2].gameObject.SetActive(true);
				labelMon.transform.SetLocalPositionX(555f);
			}
			else
			{
				this.labelDai.transform.SetLocalPositionX(220f);
				questionLabelSpriteArray[0].gameObject.SetActive(false);
				questionLabelSpriteArray[1].gameObject.SetActive(false);
				questionLabelSpriteArray[2].sprite = this.noSpriteArray[questionIndex % 10];
				questionLabelSpriteArray[2].transform.SetLocalPositionX(0f);
				questionLabelSpriteArray[2].gameObject.SetActive(true);
				labelMon.transform.SetLocalPositionX(500f);
			}
		}
		// Levels 2 to 8 pick sprite levelId - 2, so level 5 uses index 3. Levels above 8 are
		// logged and use index 6, the same as level 8. attackRacioSprite therefore needs seven
		// entries.
		if (test.levelId <= 1 || test.levelId < 0)
		{
			//levelIdが1以下、または負の数なら水印を表示しない
			attackRacioSpriteRenderer.transform.parent.gameObject.SetActive(false);
			this.labelDai.transform.parent.SetLocalPositionY(-50f);
		}
		else
		{
			if(test.levelId > 8)
			{
				Debug.Log("eeror:" + test.levelId);
				attackRacioSpriteRenderer.transform.parent.gameObject.SetActive(true);
				this.labelDai.transform.parent.SetLocalPositionY(0f);
				attackRacioSpriteRenderer.sprite = attackRacioSprite[6];
			}
			else
			{
				attackRacioSpriteRenderer.transform.parent.gameObject.SetActive(true);
				this.labelDai.transform.parent.SetLocalPositionY(0f);
				attackRacioSpriteRenderer.sprite = attackRacioSprite[test.levelId - 2];
			}
		}
		this.labelDai.transform.parent.GetComponent<Animator>().SetTrigger("Anim");
		// needWait is cleared by the server's quiz-start reply whether or not it succeeds. A
		// positive passTime is added to elapsedTime, so the timer starts partly used. A failure is
		// only logged.
		this.needWait = true;
		this.elapsedTime = 0f;
		SingletonMonoBehaviour<TGMoClientController>.Instance.SendQuizeStartToS(delegate (bool isSuccess, float passTime)
		{
			this.needWait = false;
			if (passTime > 0f)
			{
				this.elapsedTime += passTime;
			}
			if (!isSuccess)
			{
				TGEventUtil.TagDebugLog("fail SendQuizeStartToS in battle");
				return;
			}
		});
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		yield return new WaitForSeconds(0.3f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		yield return new WaitForSeconds(0.3f);
		// Four stamp sounds are played, or three when levelId is 1.
		if (test.levelId != 1)
		{
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		}
		yield return new WaitForSeconds(0.3f);
		// The label animation is paused until the server reply arrives, then resumed.
		this.labelDai.transform.parent.GetComponent<Animator>().speed = 0f;
		while (needWait)
		{
			yield return null;
		}
		this.labelDai.transform.parent.GetComponent<Animator>().speed = 1f;

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxTagQuestion");
		yield return new WaitForSeconds(0.6f);
		bool isToggleOn = GameFlagDao.GetInst().GetFlag("SelectToggleTts", true);
		// The question is read aloud, when the toggle is on, for multiple-choice and true/false
		// questions except FORM_1, and for listening questions except FORM_3.
		if (test.category == (int)EnumQuizeCategory.MULTIPLE_CHOICE || test.category == (int)EnumQuizeCategory.TRUE_FALSE_CHOICE)
		{
			if (test.formId != (int)EnumQuizeForm.FORM_1)
			{
				if (isToggleOn)
				{
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question, null, 1f);
				}
			}
		}
		else if (test.category == (int)EnumQuizeCategory.LISTENING && test.formId != (int)EnumQuizeForm.FORM_3)
		{
			if (isToggleOn)
			{
				SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(test.question, null, 1f);
			}
		}
		this.question.Show(test);
		this.questionTitle.Show(test);
		// Counts the wrong selections, so positions other than answer take selections 1, 2 and 3
		// in order.
		int index = 1;
		for (int i = 1; i <= 4; i++)
		{
			string selectionContent;
			string selectionSound;
			if (i == answer)
			{
				selectionContent = test.answer;
				selectionSound = test.soundAnswer;
			}
			else
			{
				selectionContent = test.GetSelection(index);
				selectionSound = test.GetSound(index);
				index++;
			}
			// FORM_2 multiple-choice and true/false choices are shown without sound and are not
			// read aloud. All other cases pass the sound and may speak it.
			if (test.category == (int)EnumQuizeCategory.MULTIPLE_CHOICE && test.formId == (int)EnumQuizeForm.FORM_2)
			{
				selectionAnchor[i - 1].ShowWithAnim(i, selectionContent, null, true);
			}
			else if (test.category == (int)EnumQuizeCategory.TRUE_FALSE_CHOICE && test.formId == (int)EnumQuizeForm.FORM_2)
			{
				selectionAnchor[i - 1].ShowWithAnim(i, selectionContent, null, true);
			}
			else
			{
				selectionAnchor[i - 1].ShowWithAnim(i, selectionContent, selectionSound, true);
				if (isToggleOn)
				{
					SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(selectionSound, null, 1f);
				}
			}
			this.selectionAnchor[i - 1].EnableClick();
		}
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		questionIndex++;
		//問題～回答用の設定
		this.beforeTime = 0f;
		inTime = true;
		startTime = Time.realtimeSinceStartup;
		PhotonNetwork.sendRate = 10;
		yield break;
	}

	/// <summary>
	/// Callback for GetQuestionToS. A null question cancels the battle instead of showing anything.
	/// </summary>
	private void ShowQuestion(Question test, int answer, float speedyTime, float maxTime)
	{
		if (test == null)
		{
			inTime = false;
			CancelBattleByLeader("fail GetQuestion");
			return;
		}
		StartCoroutine(ShowQuestionCoroutine(test, answer, speedyTime, maxTime));
	}

	private bool needWait;

	/// <summary>
	/// Only ally IDs are handled. The removed player is marked bad, and the first entry not marked
	/// bad in the map's enumeration order is marked good. If that entry is the local player, this
	/// client takes target control for every bad ally.
	/// </summary>
	public void NotifyRemovePlayer(string removedPlayerId)
	{
		if (playerIdDic.ContainsKey(removedPlayerId))
		{
			bool mine = false;
			playerIdDic[removedPlayerId].SetDenpaBad();
			foreach (string playerId in playerIdDic.Keys)
			{
				if (playerIdDic[playerId].IsBad())
				{
				}
				else
				{
					playerIdDic[playerId].SetDenpaGood();
					if (playerId == PhotonNetwork.player.ID.ToString())
					{
						mine = true;
					}
					break;
				}
			}
			if (mine)
			{
				foreach (string playerId in playerIdDic.Keys)
				{
					if (playerIdDic[playerId].IsBad())
					{
						playerIdDic[playerId].targetController.SetIsMine(true);
					}
				}
			}
		}
	}

	private bool showing;

	public IEnumerator NotifySkillCountDown(string playerId, IDictionary countDic)
	{
		// Calls are serialized by showing. Each call waits for the previous one's 3-second window,
		// so countdown skills from different players play one at a time.
		while (showing)
		{
			yield return null;
		}
		showing = true;
		if (playerIdDic.ContainsKey(playerId))
		{
			playerIdDic[playerId].ShowMessage("発動!");
			// The effect is created only once and reused by later calls until it is dismissed.
			if (countDownSkillEffect == null)
			{
				countDownSkillEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectTagCountDownSkill", null).GetComponent<EffectTagCountDownSkillController>();
			}
			playerIdDic[playerId].ally.nsCount = AllyModel.NSCOUNT_USED;
			playerIdDic[playerId].SkillRemove();
			playerIdDic[playerId].UpdateCount();
		}
		else
		{
			enemyIdDic[playerId].ShowMessage("発動!");
			if (countDownSkillEffect == null)
			{
				countDownSkillEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectTagCountDownSkill", null).GetComponent<EffectTagCountDownSkillController>();
			}
			enemyIdDic[playerId].ally.nsCount = AllyModel.NSCOUNT_USED;
			enemyIdDic[playerId].SkillRemove();
			enemyIdDic[playerId].UpdateCount();
		}
		if (playerIdDic.ContainsKey(playerId))
		{
			// When the effect hands back a card, the skill is added. Then, for each ID in
			// countDic, an ally controlled here with a positive count in the FIRE state asks the
			// server to remove its skill: a false reply fires the skill again, and a true reply
			// removes it. Every other player simply takes the new count.
			countDownSkillEffect.Show(playerIdDic[playerId], delegate (Card card)
			{
				TGEventSkillManager.AddNormalSkill(card, playerIdDic[playerId].ally);
				foreach (string pId in countDic.Keys)
				{
					if (playerIdDic.ContainsKey(pId) && playerIdDic[pId].targetController.IsMine())
					{
						// Values are parsed through ToString, so any boxed number works as long as
						// its text is an integer.
						if (int.Parse(countDic[pId].ToString()) > 0 && playerIdDic[pId].GetState() == TGEventAllyController.SkillState.FIRE)
						{
							playerIdDic[pId].SkillWaiting();
							playerIdDic[pId].isSelecting = true;
							SingletonMonoBehaviour<TGMoClientController>.Instance.SendSkillRemoveToS(pId, delegate (bool result)
							{
								playerIdDic[pId].isSelecting = false;
								if (!result)
								{
									playerIdDic[pId].SkillFire();
								}
								else
								{
									playerIdDic[pId].SkillRemove();
								}
							});
						}
					}
					else if (playerIdDic.ContainsKey(pId))
					{
						playerIdDic[pId].ally.nsCount = int.Parse(countDic[pId].ToString());
						playerIdDic[pId].UpdateCount();
					}
					else
					{
						enemyIdDic[pId].ally.nsCount = int.Parse(countDic[pId].ToString());
						enemyIdDic[pId].UpdateCount();
					}
				}
			});
		}
		else
		{
			countDownSkillEffect.Show(enemyIdDic[playerId], delegate (Card card)
			{
				TGEventSkillManager.AddNormalSkill(card, enemyIdDic[playerId].ally);
				foreach (string pId in countDic.Keys)
				{
					if (playerIdDic.ContainsKey(pId) && playerIdDic[pId].targetController.IsMine())
					{
						if (int.Parse(countDic[pId].ToString()) > 0 && playerIdDic[pId].GetState() == TGEventAllyController.SkillState.FIRE)
						{
							playerIdDic[pId].SkillWaiting();
							playerIdDic[pId].isSelecting = true;
							SingletonMonoBehaviour<TGMoClientController>.Instance.SendSkillRemoveToS(pId, delegate (bool result)
							{
								playerIdDic[pId].isSelecting = false;
								if (!result)
								{
									playerIdDic[pId].SkillFire();
								}
								else
								{
									playerIdDic[pId].SkillRemove();
								}
							});
						}
					}
					else if (playerIdDic.ContainsKey(pId))
					{
						playerIdDic[pId].ally.nsCount = int.Parse(countDic[pId].ToString());
						playerIdDic[pId].UpdateCount();
					}
					else
					{
						enemyIdDic[pId].ally.nsCount = int.Parse(countDic[pId].ToString());
						enemyIdDic[pId].UpdateCount();
					}
				}
			});
		}
		// After 3 seconds the lock is released, and two frames pass. The effect is dismissed only
		// if no other call has taken the lock in the meantime.
		yield return new WaitForSeconds(3f);
		showing = false;
		yield return null;
		yield return null;
		if (!showing && countDownSkillEffect != null)
		{
			iTween.Stop(countDownSkillEffect.gameObject);
			SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(countDownSkillEffect.gameObject);
		}
		yield break;
	}

	private EffectTagCountDownSkillController countDownSkillEffect;

	public void ButtonMessage()
	{
		// Opens the comment picker with the same three phrase arrays used by the in-battle popup.
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopupTagComment", PopUpManager.Type.BASE_UPDATE, false, true);
		popUp.GetComponent<PopupTagCommentController>().SetComment(this.before, this.center, this.after);
	}

	public void RecieveMessage(string message, string playerId)
	{
		// Both maps are checked on their own, so an unknown ID is ignored here, unlike in the
		// Notify methods.
		if (this.playerIdDic.ContainsKey(playerId))
		{
			this.playerIdDic[playerId].ShowMessage(message);
		}
		if (this.enemyIdDic.ContainsKey(playerId))
		{
			this.enemyIdDic[playerId].ShowMessage(message);
		}
	}

	/// <summary>
	/// Passed by BackToQuest through GoToResult to the result screen, unchanged.
	/// </summary>
	public enum RESULT_STATE
	{
		WIN,
		LOSE,
		DRAE
	}
}
