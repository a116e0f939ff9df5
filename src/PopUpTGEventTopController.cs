/*
 * Runs the event top pop-up. Start posts to the event server and joins the Photon lobby at the
 * same time, and ShowStage draws the view only once both the doneServer and donePhoton flags are
 * set. BuildStage turns the server JSON into the stage, timing and ticket fields that the view,
 * the countdown and the entry confirm dialog read later. Update refreshes the user count and the
 * countdown about once a second, using a server clock advanced with Time.realtimeSinceStartup. Any
 * failure sets networkError, dismisses the pop-up and disconnects, and later callbacks then return
 * early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

public class PopUpTGEventTopController : MonoBehaviour {

	/// <summary>
	/// Full widths of the side bars and the middle gacha bar, and the full sweep in degrees of the
	/// circular rank mask; each bar is drawn as a fraction of these.
	/// </summary>
	private const float defSideBar = 253f;
	private const float defMiddleBar = 376f;
	private const float defCircul = 360f;
	/// <summary>
	/// Set only when the entry confirm dialog is opened; while it is null, being in a room makes
	/// OnReceivedRoomListUpdate leave that room.
	/// </summary>
	private ConfirmTGEventChallengeController confirmTagChallenge;
	public SpriteRenderer sRoomLabel;
	public Sprite[] sRoomLabelArray;
	public TextMesh rankBestText;
	public TextMesh cwinBestText;
	public SpriteRenderer topicSprite;
	public TextMesh finishText;
	public TextMesh untilFinishTicketText;
	public TextMesh totalWinText;
	public SpriteRenderer rankSprite;
	public SpriteRenderer rankDetailSprite;
	public Sprite[] rankSpriteArray;
	public Sprite[] rankDetailSpriteArray;
	public TextMesh untilTicketText;
	public TextMesh nowBattleCountText;
	public TextMesh nowWatingCountText;
	public TextMesh needApText;
	public TextMesh untilFixedGachaText;
	public TextMesh nowTicketText;
	public TextMesh deadLineText;
	public TextMesh nowUserText;
	public GameObject ballLimit;
	public SpriteRenderer ball1;
	public SpriteRenderer ball2_1;
	public SpriteRenderer ball2_2;
	public GameObject costLimit;
	public TextMesh costText;
	/// <summary>
	/// The server response and the lobby join can finish in either order; whichever finishes
	/// second, with the other flag already true, calls ShowStage.
	/// </summary>
	private bool doneServer;
	private bool donePhoton;
	/// <summary>
	/// Once true, later server and lobby callbacks return at once, so the error path runs only one
	/// time.
	/// </summary>
	private bool networkError;
	private Stage stage;
	private int eventId;
	private int gachaFixed;
	private int waitTime;
	/// <summary>
	/// Server times held as whole seconds (DateTime ticks divided by TicksPerSecond), so they can
	/// be subtracted directly.
	/// </summary>
	private long devideTime;
	private long deadline;
	private long nowTime;
	/// <summary>
	/// Daily closed window as HHmmss integers, compared in UpdateDeadLine against the advanced
	/// clock.
	/// </summary>
	private int closeTime;
	private int openTime;
	/// <summary>
	/// realtimeSinceStartup at the moment the server time was read; it is zero before data arrives
	/// and after the event ends, and zero stops the per-second countdown.
	/// </summary>
	private float startTime;
	private float intervalTime;
	public GameObject entryButton;
	public GameObject nightButton;
	private DateTime nowDate;
	public SpriteMask maskFinish;
	public SpriteMask maskWin;
	public SpriteMask maskGacha;
	public CircularSectorMeshRenderer maskCircul;
	public TextMesh nextRankText;
	/// <summary>
	/// True while the server's now is before devideTime; rooms are then counted without the
	/// PK_TGE_SFLAG name filter and the room label is hidden.
	/// </summary>
	private bool beforeDevide;
	public WinShineEffect winBar;

	public void ButtonStory(){
		// A beforeStory of 0 means there is no story, so the button does nothing.
		int id = ProvinceDao.GetInst ().Get ((EnumProvince)stage.id).beforeStory;
		if(id == 0){
			return;
		}

		// The stack is saved first so that the story's callback can Pop back to this pop-up and
		// restart the event BGM.
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		GameObject storyObj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStory", 6, false, false);
		storyObj.GetComponent<StoryController>().SetStory(id, () => {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Eve_sphinx");
		});
	}

	public void ButtonLog(){
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("https://game.example/%E9%81%8E%E5%8E%BB%E3%81%AE%E3%82%A4%E3%83%99%E3%83%B3%E3%83%88", gameObject, null);
	}
	
	public void ButtonRule(){
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://game.example/?p=5005", gameObject, null);
	}
	
	public void CloseButton() {	
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		TGEventUtil.Disconnect();
	}
	
	void OnDestroy() {
		// Runs only while still connected, and uses the disconnect variant without quest, unlike
		// CloseButton.
		if (PhotonNetwork.connected) {
			TGEventUtil.DisconnectWithoutQuest();
		}
	}
	
	void Start() {
		// Switches which event controller singleton is enabled and lowers Photon's send rate
		// before any network work starts.
		SingletonMonoBehaviour<MoEventController>.Instance.enabled = false;
		SingletonMonoBehaviour<TGMoEventController>.Instance.enabled = true;
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Eve_sphinx");
		string url = "https://gameserver.example/TGEventTop";
		PhotonNetwork.sendRate = 1;
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("os", IxdaLixUtil.GetOs());
		param.Add("ver", EasyBundleInfoUtil.GetVersionName());
		param.Add("userId", UserInfoDao.GetInst().userId);
		
		// Ten-second timeout; the callback can arrive after a lobby failure, which is why it
		// checks networkError first.
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post(url, param, delegate(bool success, string result) {
			if(networkError) {
				return;
			}
			
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			// An empty body is treated the same as a failed post.
			if(!success||result==String.Empty) {
				networkError = true;
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				TGEventUtil.Disconnect();
				SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
				TGEventUtil.ShowNetWorkError(() => {}, "fail GET_STAGE from Server");
				return;
			}
			
			bool success2 = false;
			// A missing key or a number that will not parse throws inside BuildStage, and that is
			// handled as a network error, not as a version problem.
			try {
				success2 = BuildStage(result);
			} catch(Exception e) {
				Debug.LogError(e.ToString());
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				TGEventUtil.Disconnect();
				SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
				TGEventUtil.ShowNetWorkError(() => {}, "fail GET_STAGE crazy data");
				return;
			}
			
			// A false result means the server requires a newer client; the user is offered the
			// market page, and both answers close the pop-up and disconnect.
			if(!success2) {
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
				confirm.titleText.text = "バージョンアップしてね！";
				confirm.noteText.text = "イベントに参加するには\nバージョンアップする必要があるよ！する？";
				confirm.onYes = () => {
					Application.OpenURL(MyConst.GetMarket());
					SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
					TGEventUtil.Disconnect();
				};
				confirm.onNo = () => {
					SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
					TGEventUtil.Disconnect();
				};
				return;
			}
			
			doneServer = true;
			if(donePhoton) {
				ShowStage();
			}
		}, null, 10f);
		
		// Started right after the post, not inside its callback, so both requests run together.
		JoinLobby();
	}
	
	/// <summary>
	/// Returns false only when the server's version code for this OS is above the local one, before
	/// any other field is read; otherwise it parses every field, and bad data throws. Example:
	/// server 120 and local 118 return false.
	/// </summary>
	private bool BuildStage(string result) {
		IDictionary obj = Json.Deserialize(result) as IDictionary;
		int version = int.Parse(obj[IxdaLixUtil.GetOs()].ToString());
		if (version > int.Parse(EasyBundleInfoUtil.GetVersionCode()))
		{
			
			return false;
		}
		
		eventId = int.Parse(obj["eventId"].ToString());
		int themeId = int.Parse(obj["themeId"].ToString());

		TGEventUtil.ResetData(eventId, themeId);
		
		List<int> ticketList = new List<int>();
		foreach(object o in Json.Deserialize(obj["ticket"].ToString()) as IList) {
			ticketList.Add(int.Parse(o.ToString()));
		}
		TGEventUtil.SetTicketList(ticketList);
		
		// All timestamps use the yyyyMMddHHmmss format with the invariant culture.
		deadline = (DateTime.ParseExact(obj["deadline"].ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture).Ticks / TimeSpan.TicksPerSecond);
		nowTime = (DateTime.ParseExact(obj["nowTime"].ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture).Ticks / TimeSpan.TicksPerSecond);
		nowDate = DateTime.ParseExact(obj["nowTime"].ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		// Anchor for advancing the server clock locally in UpdateDeadLine.
		startTime = Time.realtimeSinceStartup;

		gachaFixed = int.Parse(obj["gachaFixed"].ToString());
		waitTime = int.Parse(obj["waitTime"].ToString());
		
		closeTime = int.Parse(obj["closeTime"].ToString());
		openTime = int.Parse(obj["openTime"].ToString());

		devideTime = (DateTime.ParseExact(obj["devideTime"].ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture).Ticks / TimeSpan.TicksPerSecond);
		if(nowTime<devideTime) {
			beforeDevide = true;
		} else {
			beforeDevide = false;
		}
		
		// ステージ情報をコピー
		stage = new Stage();
		stage.id = themeId;
		// Stage fields carry event data here: turn holds the cost and enemyAmount holds the
		// attribute code that UpdateView reads.
		stage.turn = int.Parse(obj["cost"].ToString());
		stage.enemyAmount = int.Parse(obj["attribute"].ToString());
		stage.nameJp = obj["nameJp"].ToString();
		stage.targetTurn = int.Parse(obj["targetTurn"].ToString());
		stage.ap = int.Parse(obj["ap"].ToString());
		stage.gold = int.Parse(obj["gold"].ToString());
		stage.exp = int.Parse(obj["exp"].ToString());
		
		// AP cost is capped at a fifth of max AP using integer division: with maxAp 53 the cap is
		// 10, so an ap of 12 becomes 10.
		if(UserInfoDao.GetInst().maxAp/5<stage.ap) {
			stage.ap = UserInfoDao.GetInst().maxAp / 5;
		}
				
		return true;
	}
	
	/// <summary>
	/// Reuses an existing lobby connection by calling OnJoinLobby directly; otherwise it connects
	/// and gets the same callback.
	/// </summary>
	void JoinLobby() {
		PhotonNetwork.autoJoinLobby = true;
		if(PhotonNetwork.connected&&PhotonNetwork.insideLobby) {
			OnJoinLobby(true, "JoinLobby");
		}else {
			PhotonNetwork.sendRateOnSerialize = 1;
			SingletonMonoBehaviour<TGMoMatchingController>.Instance.ConnectServer(OnJoinLobby);
		}
	}
	
	private void OnJoinLobby(bool result, string error) {
		if(networkError) {
			return;
		}
		
		if(!result) {
			Debug.Log("fail:OnJoinLobby");
			networkError = true;
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
			TGEventUtil.Disconnect();
			TGEventUtil.ShowNetWorkError(() => {}, "fail OnJoinLobby "+error);
			return;
		}
		donePhoton = true;
		PhotonNetwork.sendRate = 1;
		
		if(doneServer) {
			ShowStage();
		}
	}
	
	/// <summary>
	/// Runs once both requests are done; it draws the view, fills in the room counts and counts up
	/// the open pref.
	/// </summary>
	void ShowStage() {
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		
		UpdateView();
		OnReceivedRoomListUpdate();
		
		IxdaLixUtil.CountUpPref("PK_TGE_OPEN");
	}
	
	public void ButtonGacha() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		// Saves the stack so the gacha pop-up can return here; it needs the stage built by
		// BuildStage.
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTGEventGacha", 1, false, true).GetComponent<PopUpTGEventGachaController>().Set(stage.id, gachaFixed);
	}
	
	public void ButtonRanking() {
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(()=> {
			SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			Instantiate(Resources.Load<GameObject>("Prefab/CanvasTGEventRanking")).GetComponent<TGEventRankingController>().Set(eventId);
		});
	}
	
	public void ButtonShare() {
		EasyShare.Tweet(stage.nameJp + " #英語物語", true, "EventTop", string.Empty);
	}
	
	private void UpdateView() {
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Gacha, "Gacha"+ stage.id, (sprite) => {
			topicSprite.sprite = sprite;
		});
		
		// Results come from player prefs, and rank defaults to 1.
		int twin = IxdaLixPlayerPrefs.GetInt("PK_TGE_TWIN", 0);
		int cwinBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN_BEST", 0);
		int rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
		int rankBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK_BEST", 1);
		int tlose = IxdaLixPlayerPrefs.GetInt("PK_TGE_LOSE", 0);
		int finish = twin + tlose;
		
		rankBestText.text = string.Format("{0}", TGEventUtil.GetRankText(rankBest));
		cwinBestText.text = string.Format("{0}連勝", cwinBest);
		
		
		// A cost of 999 and a cost of 0 both mean there is no limit, and both show the "none"
		// label.
		if(stage.turn == 999 || stage.turn == 0) {
			costText.text = "なし";
		} else {
			costText.text = stage.turn.ToString();
		}
		
		ballLimit.SetActive(false);
		
		// Codes 1–3 show a single ball with attribute 0–2, and codes 4–6 show the pairs (0,1),
		// (1,2) and (2,0); any other code shows the limit object instead.
		switch(stage.enemyAmount) {
		case 1:
			ball2_1.gameObject.SetActive(false);
			ball2_2.gameObject.SetActive(false);
			ball1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(0);
			break;
		case 2:
			ball2_1.gameObject.SetActive(false);
			ball2_2.gameObject.SetActive(false);
			ball1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(1);
			break;
		case 3:
			ball2_1.gameObject.SetActive(false);
			ball2_2.gameObject.SetActive(false);
			ball1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(2);
			break;
		case 4:
			ball2_1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(0);
			ball2_2.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(1);
			ball1.gameObject.SetActive(false);
			break;
		case 5:
			ball2_1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(1);
			ball2_2.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(2);
			ball1.gameObject.SetActive(false);
			break;
		case 6:
			ball2_1.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(2);
			ball2_2.sprite = SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(0);
			ball1.gameObject.SetActive(false);
			break;
		default:
			ballLimit.SetActive(true);
			break;
		}
		
		int nextFinish = TGEventUtil.GetNextAmountForFinishTicket();
		int beforeFinish = TGEventUtil.GetBeforetAmountForFinishTicket();
		
		finishText.text = finish.ToString();
		// Games left until the next finish ticket, clamped at zero, drawn as a fraction of the gap
		// between thresholds. Example: thresholds 10 and 20 with finish 14 give 6 left and a width
		// of 253*6/10 = 151.8.
		float finishBar = nextFinish - finish;
		if(finishBar < 0) {
			finishBar = 0;
		}
		untilFinishTicketText.text = "チケットGETまで…  <size=50>"+ finishBar + "</size>回";
		maskFinish.size = new Vector2(defSideBar * finishBar/(nextFinish - beforeFinish), maskFinish.size.y);
		
		totalWinText.text = twin.ToString();
		
		rankSprite.sprite = rankSpriteArray[TGEventUtil.GetRank(rank)];
		int detail = TGEventUtil.GetDetail(rank);
		// Detail 0 uses the first detail sprite, 1 hides it and centres the rank sprite, and 2–4
		// use sprite detail-1; any other value leaves both sprites as they were.
		switch(detail) {
		case 0:
			rankDetailSprite.sprite = rankDetailSpriteArray[0];
			rankSprite.transform.SetLocalPositionX(-29f);
			break;
		case 1:
			rankSprite.transform.SetLocalPositionX(0f);
			rankDetailSprite.sprite = null;
			break;
		case 2:
		case 3:
		case 4:
			rankSprite.transform.SetLocalPositionX(-29f);
			rankDetailSprite.sprite = rankDetailSpriteArray[detail - 1];
			break;
		}
		
		// Wins to the next rank are (5 - detail)*2 divided by GetWinRankUp, rounded up; detail 2
		// with a rank-up of 2 gives ceil(6/2) = 3. The circle mask then sweeps 360*3/5 = 216
		// degrees.
		nextRankText.text = Mathf.CeilToInt(((5f - detail) * 2f) / TGEventUtil.GetWinRankUp()).ToString();
		maskCircul.degree = defCircul * (5 - detail) / 5;
		
		
		UpdateUntilTicketView(twin);
		UpdateGachaView();
		
		// Before devideTime the room label is hidden and the sflag switch is skipped.
		if(beforeDevide) {
			sRoomLabel.gameObject.SetActive(false);
			return;
		}
		
		sRoomLabel.gameObject.SetActive(true);
		int sflag = IxdaLixPlayerPrefs.GetInt("PK_TGE_SFLAG", 0);
		// Only sflag values 0–2 set a label sprite; other values keep the current one.
		switch(sflag) {
		case 0:
			sRoomLabel.sprite = sRoomLabelArray[0];
			break;
		case 1:
			sRoomLabel.sprite = sRoomLabelArray[1];
			break;
		case 2:
			sRoomLabel.sprite = sRoomLabelArray[2];
			break;
		}
	}

	private void UpdateUntilTicketView(int twin) {
		
		
		int nextWin = TGEventUtil.GetNextAmountForWinTicket();
		int beforeWin = TGEventUtil.GetBeforeAmountForWinTicket();
		
		// When twin has reached the next win threshold, both ticket prefs are counted up and the
		// method calls itself again; it returns only once the threshold it reads is above twin.
		if(nextWin - twin <= 0) {
			IxdaLixUtil.CountUpPref("PK_TGE_GETTICKET");
			IxdaLixUtil.CountUpPref("PK_TGE_NOWTICKET");			
			UpdateUntilTicketView(twin);
			return;
		}
		
		// After the check above this clamp never triggers; the width uses the same fraction rule
		// as the finish bar.
		float winBar = nextWin - twin;
		if(winBar < 0) {
			winBar = 0;
		}
		untilTicketText.text = "チケットGETまで…  <size=50>"+ winBar + "</size>勝";
		maskWin.size = new Vector2(defSideBar * winBar/(nextWin - beforeWin), maskWin.size.y);
	}

	public void UpdateGachaView() {
		int nowTicket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
		int gachaTryted = IxdaLixPlayerPrefs.GetInt("PK_TGE_GACHATRY", 0);
		
		needApText.text = stage.ap.ToString();
		nowTicketText.text = nowTicket.ToString();
		
		// gachaTryted % gachaFixed is the position in the cycle: with gachaFixed 10 and 7 tries
		// the bar is 376*2/10 and the text shows 3. When one pull remains, the bar is empty and
		// the effect flashes.
		maskGacha.size = new Vector2(defMiddleBar * (gachaFixed - (gachaTryted % gachaFixed) - 1) / gachaFixed, maskGacha.size.y);
		
		// Also refreshes the countdown so it is right as soon as the view is drawn.
		UpdateDeadLine();
		
		if(gachaFixed - (gachaTryted % gachaFixed) == 1){
			if(!winBar.IsFlashed()) {
				winBar.DoFlashRepeat(1f);
			}
			
			untilFixedGachaText.text = "次のガチャが超絶以上確定！";		
		} else {
			winBar.StopAllCoroutines();
			
			untilFixedGachaText.text = "超絶レア以上確定ガチャまで…  <size=50>"+ (gachaFixed - (gachaTryted % gachaFixed)) + "</size>回";		
		}
	}

	/// <summary>
	/// Sums frame time so the body runs about once a second; the user count refreshes even before
	/// server data arrives, but the countdown waits for startTime.
	/// </summary>
	void Update() {		
		intervalTime = intervalTime + Time.deltaTime;
		if(intervalTime > 1) {
			intervalTime = 0;
			UpdateUserAmount();
			if(startTime == 0) {
				return;
			}
			UpdateDeadLine();
		}
	}
	
	private void UpdateDeadLine() {
		// Remaining seconds are the deadline minus the server's now plus the seconds elapsed since
		// startTime.
		long restTime = (deadline) - (nowTime + (long)(Time.realtimeSinceStartup - startTime));
		// Below zero the event is over: startTime is set to zero so Update stops calling this, and
		// the night button replaces the entry button.
		if(restTime<0) {
			startTime = 0;
			deadLineText.text = "イベントは終了しました。";
			entryButton.SetActive(false);
			nightButton.SetActive(true);
			return;
		} else if(restTime<=60) {
			deadLineText.text = String.Format("イベント終了まであと{0}秒", restTime);
			entryButton.SetActive(true);
			nightButton.SetActive(false);
		} else if(restTime/60<=60) {
			deadLineText.text = String.Format("イベント終了まであと{0}分", restTime/60);
			entryButton.SetActive(true);
			nightButton.SetActive(false);
		} else if(restTime/60/60<=24) {
			deadLineText.text = String.Format("イベント終了まであと{0}時間", restTime/60/60);
			entryButton.SetActive(true);
			nightButton.SetActive(false);
		} else {
			deadLineText.text = String.Format("イベント終了まであと{0}日", restTime/60/60/24);
			entryButton.SetActive(true);
			nightButton.SetActive(false);
		}
		
		// This check overrides the buttons set above. When the advanced time of day is strictly
		// between closeTime and openTime, entry is hidden; for example, closeTime 10000 and
		// openTime 80000 make 03:00:00 (30000) closed.
		DateTime now = nowDate.AddSeconds(Time.realtimeSinceStartup - startTime);
		int time = int.Parse(now.ToString("HHmmss"));
		if(closeTime < time && time < openTime) {
			entryButton.SetActive(false);
			nightButton.SetActive(true);
		} else {
			entryButton.SetActive(true);
			nightButton.SetActive(false);
		}
	}
	
	public void OnReceivedRoomListUpdate() {
		// Being in a room with no confirm dialog means a stray room, so the room is left and the
		// counts are not updated.
		if(PhotonNetwork.inRoom&&confirmTagChallenge==null) {
			//部屋にいるのに、確認ウインドウがない
			Debug.Log("inRoom");
			PhotonNetwork.LeaveRoom();
			return;
		}
		if (!PhotonNetwork.insideLobby) {
			return;
		}
		
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		int playerCount = 0;
		int closeCount = 0;
		// Closed rooms count as battles. For open rooms, playerCount takes the count of the last
		// matching room, not a sum; after devideTime a room matches only if its name contains "__"
		// followed by the sflag.
		foreach(var room in rooms) {
			if(!room.open) {
				closeCount++;
				continue;
			}
			if(beforeDevide) {
				playerCount = room.playerCount;
			} else {
				int sflag = IxdaLixPlayerPrefs.GetInt("PK_TGE_SFLAG", 0);
				if(room.name.Contains("__" + sflag)) {
					playerCount = room.playerCount;
				}
			}
		}
		
		nowBattleCountText.text = closeCount.ToString();
		nowWatingCountText.text = playerCount.ToString();
		
		if(confirmTagChallenge!=null) {
			confirmTagChallenge.UpdateState(playerCount);
		}
	}
	
	private void UpdateUserAmount() {
		nowUserText.text = string.Format("現在接続中のユーザ数：{0}人", PhotonNetwork.countOfPlayers);
	}
	
	public void ButtonEntryS() {
		ButtonEntry();
	}
	
	public void ButtonEntry() {
		// Pressing entry while in a room only leaves that room; a second press opens the dialog.
		if(PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
			return;
		}
		
		if(PhotonNetwork.insideLobby) {
			confirmTagChallenge = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTGEventChallenge", true).GetComponent<ConfirmTGEventChallengeController>();
			confirmTagChallenge.Show(stage, waitTime, eventId, beforeDevide);
			OnReceivedRoomListUpdate();
		} else {
			// When not in the lobby, it connects under a loading animation and then opens the
			// dialog the same way; a failure closes the pop-up.
			PhotonNetwork.sendRateOnSerialize = 1;
			SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
				SingletonMonoBehaviour<TGMoMatchingController>.Instance.ConnectServer((result, error) => {
					SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
					if(!result) {
						networkError = true;
						SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
						TGEventUtil.Disconnect();
						TGEventUtil.ShowNetWorkError(() => {}, "fail OnJoinLobby 2_"+error);
						return;
					}
					confirmTagChallenge = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTGEventChallenge", true).GetComponent<ConfirmTGEventChallengeController>();
					confirmTagChallenge.Show(stage, waitTime, eventId, beforeDevide);
					OnReceivedRoomListUpdate();
				});
			});
		}
	}
}
