/*
 * A stage selection popup for tag play that needs two separate setups before it can show anything:
 * a POST to the stage server and joining the Photon lobby. Each completion sets its own flag,
 * doneServer or donePhoton, and calls ShowStage only when the other flag is set too, so they can
 * finish in either order. Any failure sets networkError, so the teardown and error dialog happen
 * once. ShowStage filters the stages, pages them across the record parts and fills stageNameDic,
 * which OnReceivedRoomListUpdate uses to push room counts into the rows and into the open confirm.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpTagStageController : MonoBehaviour, IStageSelectable
{
	public IxdaLixPart[] record;

	private List<Stage> stageList;

	/// <summary>
	/// Maps a stage name to the row showing it; it is null until ShowStage runs and is rebuilt on
	/// each page change, so only visible rows get counts.
	/// </summary>
	private Dictionary<string, PartTagStageRecordController> stageNameDic;

	private ConfirmTagChallengeController confirmTagChallenge;

	public TextMesh connectUserText;

	private bool doneServer;

	private bool donePhoton;

	public SimplePageNavi navi;

	private int nowPage;

	/// <summary>
	/// Set by the first failure of either setup; later callbacks check it so the teardown runs
	/// once.
	/// </summary>
	private bool networkError;

	/// <summary>
	/// Refreshes room counts right away so the new confirm gets its player count.
	/// </summary>
	public void SelectStage(Stage stage)
	{
		confirmTagChallenge = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTagChallenge").GetComponent<ConfirmTagChallengeController>();
		confirmTagChallenge.Show(stage);
		OnReceivedRoomListUpdate();
	}

	public void ButtonRule()
	{
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://rules.example/?p=3871", base.gameObject, null);
	}

	/// <summary>
	/// Dismisses the popup, drops the Photon connection and pops both the screen and popup stacks.
	/// </summary>
	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
		TagPlayUtil.Disconnect();
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
	}

	private void OnDestroy()
	{
		// Disconnects only when not inside a room.
		if (PhotonNetwork.room == null)
		{
			TagPlayUtil.Disconnect();
		}
	}

	private void Start()
	{
		SingletonMonoBehaviour<MoEventController>.Instance.enabled = true;
		SingletonMonoBehaviour<TGMoEventController>.Instance.enabled = false;
		nowPage = 1;
		string moduleBaseDnsName = "http://stageserver.example/TagPlayGetStage";
		if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.isDebug)
		{
			// Debug builds post to the same endpoint with Test appended.
			moduleBaseDnsName += "Test";
		}
		Dictionary<string, string> forms = new Dictionary<string, string>
		{
			{
				"lv",
				UserInfoDao.GetInst().lv.ToString()
			},
			{
				"os",
				IxdaLixUtil.GetOs()
			},
			{
				"ver",
				EasyBundleInfoUtil.GetVersionName()
			},
			{
				"pkg",
				EasyBundleInfoUtil.GetIdentifier()
			},
			{
				"userId",
				UserInfoDao.GetInst().userId
			}
		};
		// The callback does nothing if the lobby join has already failed; JoinLobby starts right
		// after the post, without waiting for it.
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post(moduleBaseDnsName, forms, delegate(bool success, string result)
		{
			if (!networkError)
			{
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
				base.gameObject.transform.SetLocalPositionZ(0f);
				// An empty body counts as a failure, the same as !success.
				if (!success || result == string.Empty)
				{
					networkError = true;
					SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
					SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
					SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
					TagPlayUtil.Disconnect();
					SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
					TagPlayUtil.ShowNetWorkError(delegate
					{
					}, "fail GET_STAGE from Server");
				}
				else
				{
					bool isBuilt = false;
					// Malformed JSON or missing keys make BuildStage throw, which is handled like
					// a network failure.
					try
					{
						isBuilt = BuildStage(result);
					}
					catch (Exception ex)
					{
						networkError = true;
						SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
						SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
						SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
						TagPlayUtil.Disconnect();
						SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
						TagPlayUtil.ShowNetWorkError(delegate
						{
						}, "fail GET_STAGE crazy data" + ex.ToString());
						return;
					}
					// false means the server requires a newer version code for this OS; the user
					// is offered the store page, and the screen is popped either way.
					if (!isBuilt)
					{
						SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
						ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
						confirmCommon.titleText.text = "バージョンアップしてね！";
						confirmCommon.noteText.text = "協力プレイをするには\nバージョンアップする必要があるよ！する？";
						confirmCommon.onYes = delegate
						{
							Application.OpenURL(MyConst.GetMarket());
							SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
						};
						confirmCommon.onNo = delegate
						{
							SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
						};
					}
					else
					{
						doneServer = true;
						if (donePhoton)
						{
							ShowStage();
						}
					}
				}
			}
		}, null, 10f);
		JoinLobby();
	}

	/// <summary>
	/// Reads the required version under the key named by the OS string and returns false, with no
	/// stages parsed, if the app's version code is lower; required 12 with version code 11 returns
	/// false. Each stage entry is serialized back to JSON for the Stage constructor.
	/// </summary>
	private bool BuildStage(string result)
	{
		stageList = new List<Stage>();
		IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(result);
		IList stageArray = (IList)json["stage"];
		int requiredVersion = int.Parse(json[IxdaLixUtil.GetOs()].ToString());
		if (requiredVersion > int.Parse(EasyBundleInfoUtil.GetVersionCode()))
		{
			return false;
		}
		foreach (IDictionary item in stageArray)
		{
			stageList.Add(new Stage(MiniJSON.Json.Serialize(item).ToString()));
		}
		return true;
	}

	private void JoinLobby()
	{
		PhotonNetwork.autoJoinLobby = true;
		// An existing lobby session is reused, and OnJoinLobby then runs synchronously.
		if (PhotonNetwork.connected && PhotonNetwork.insideLobby)
		{
			OnJoinLobby(true, "JoinLobby");
		}
		else
		{
			SingletonMonoBehaviour<MoMatchingController>.Instance.ConnectServer(OnJoinLobby);
		}
	}

	private void OnJoinLobby(bool result, string error)
	{
		if (!result)
		{
			if (!networkError)
			{
				networkError = true;
				SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
				TagPlayUtil.Disconnect();
				TagPlayUtil.ShowNetWorkError(delegate
				{
				}, "fail OnJoinLobby " + error);
			}
		}
		else
		{
			donePhoton = true;
			PhotonNetwork.sendRate = 1;
			if (doneServer)
			{
				ShowStage();
			}
		}
	}

	public void OnReceivedRoomListUpdate()
	{
		// Does nothing before ShowStage builds stageNameDic or while outside the lobby.
		if (stageNameDic != null && PhotonNetwork.insideLobby)
		{
			RoomInfo[] roomList = PhotonNetwork.GetRoomList();
			Dictionary<string, int> waitRoomCount = new Dictionary<string, int>();
			Dictionary<string, int> battleRoomCount = new Dictionary<string, int>();
			Dictionary<string, RoomInfo> joinableRoom = new Dictionary<string, RoomInfo>();
			foreach (RoomInfo roomInfo in roomList)
			{
				// Rooms are grouped by their Label property, which must equal a stage name to
				// reach a row; closed rooms count as battles and open rooms as waiting.
				string key = (string)roomInfo.customProperties["Label"];
				if (!roomInfo.open)
				{
					if (battleRoomCount.ContainsKey(key))
					{
						battleRoomCount[key]++;
					}
					else
					{
						battleRoomCount.Add(key, 1);
					}
				}
				else if (waitRoomCount.ContainsKey(key))
				{
					waitRoomCount[key]++;
				}
				else
				{
					waitRoomCount.Add(key, 1);
				}
				// For each label, keeps the open, not-full room with the most players; open rooms
				// with 2 and 4 players give playerNum 4.
				if (roomInfo.playerCount < roomInfo.maxPlayers && roomInfo.open)
				{
					if (joinableRoom.ContainsKey(key))
					{
						RoomInfo currentRoom = joinableRoom[key];
						if (currentRoom.playerCount < roomInfo.playerCount)
						{
							joinableRoom[key] = roomInfo;
						}
					}
					else
					{
						joinableRoom.Add(key, roomInfo);
					}
				}
			}
			// Stages with no rooms get 0 for all three counts.
			foreach (string stageName in stageNameDic.Keys)
			{
				int playerNum;
				if (joinableRoom.ContainsKey(stageName))
				{
					playerNum = joinableRoom[stageName].playerCount;
				}
				else
				{
					playerNum = 0;
				}
				int waitRoom;
				if (waitRoomCount.ContainsKey(stageName))
				{
					waitRoom = waitRoomCount[stageName];
				}
				else
				{
					waitRoom = 0;
				}
				int battleRoom;
				if (battleRoomCount.ContainsKey(stageName))
				{
					battleRoom = battleRoomCount[stageName];
				}
				else
				{
					battleRoom = 0;
				}
				stageNameDic[stageName].UpdateState(playerNum, waitRoom, battleRoom);
				if (confirmTagChallenge != null && confirmTagChallenge.IsSame(stageName))
				{
					confirmTagChallenge.UpdateState(playerNum);
				}
			}
			connectUserText.text = string.Format("現在の接続ユーザ数：{0}人", PhotonNetwork.countOfPlayers);
		}
	}

	private void ShowStage()
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		stageNameDic = new Dictionary<string, PartTagStageRecordController>();
		SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
		List<Stage> newStageList = new List<Stage>();
		for (int i = 0; i < stageList.Count; i++)
		{
			// A stage is listed when it is open and either has no level requirement in tweetId
			// (empty or at most 0) or the user's level meets it.
			if (StageStateDao.GetInst().IsOpen(stageList[i]) && (string.IsNullOrEmpty(stageList[i].tweetId) || int.Parse(stageList[i].tweetId) <= 0 || UserInfoDao.GetInst().lv >= int.Parse(stageList[i].tweetId)))
			{
				newStageList.Add(stageList[i]);
			}
		}
		UpdateView(newStageList);
		OnReceivedRoomListUpdate();
		// Ceiling division: 7 stages with 5 records gives 6/5 + 1 = 2 pages; 0 stages gives -1/5 +
		// 1 = 1, since integer division truncates toward zero.
		int maxPage = (newStageList.Count - 1) / record.Length + 1;
		if (maxPage == 1)
		{
			navi.gameObject.SetActive(false);
		}
		else
		{
			navi.gameObject.SetActive(true);
			// Page changes rebuild the rows from the same filtered list captured here, then
			// refresh the counts.
			navi.Init(1, maxPage, delegate(int page)
			{
				nowPage = page;
				UpdateView(newStageList);
				OnReceivedRoomListUpdate();
			});
		}
	}

	private void UpdateView(List<Stage> newStageList)
	{
		stageNameDic.Clear();
		for (int i = 0; i < record.Length; i++)
		{
			// Page p starts at index (p-1) * record.Length; page 2 with 5 records starts at 5.
			// Rows past the end of the list are hidden.
			int num = i + (nowPage - 1) * record.Length;
			if (num < newStageList.Count)
			{
				PartTagStageRecordController component = record[i].part.GetComponent<PartTagStageRecordController>();
				component.ShowStage(newStageList[num]);
				record[i].part.SetActive(true);
				// Dictionary.Add throws if two stages on one page share a name.
				stageNameDic.Add(newStageList[num].name, component);
			}
			else
			{
				record[i].part.SetActive(false);
			}
		}
	}
}
