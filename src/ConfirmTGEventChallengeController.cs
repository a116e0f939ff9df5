/*
 * Drives the confirmation dialog shown before entering an event battle. Show stores the stage,
 * wait time, event id and split flag, and fills the stage record and the restriction labels. Start
 * builds the list of usable decks and wires the page navigator, and UpdateDeckView redraws the
 * selected deck. The selected deck id lives in player prefs and is shared by the navigator
 * callback, the return path from the deck editor and the yes handler. PopUpCommonYesOff checks AP,
 * cost, attribute, duplicates and lobby state in that order, then opens the matching screen; Show
 * must run before Start, because UpdateDeckView reads stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ConfirmTGEventChallengeController : MonoBehaviour, IClosable
{

  FriendDetailModel helper;


  /// <summary>
  /// One entry per card icon; UpdateDeckView fills entry i from deck position i + 1, so the array
  /// length sets how many positions are read.
  /// </summary>
  public IxdaLixPart[] decks;
  public SimplePageNavi navi;
  public TextMesh stateText;
  public TextMesh playerNameText;
  public TextMesh costText;
  public TextMesh attributeText;
  public TextMesh deckNum;

  /// <summary>
  /// Set by Show and passed unchanged to the matching screen by TryToJoinRoom.
  /// </summary>
  int waitTime;
  Stage stage;
  int eventId;


  public GameObject stageRecord;

  public TextMesh deckName;
  private bool beforeDevide;
  /// <summary>
  /// Ids of decks whose first position is filled, in ascending order; navigator page n shows
  /// deckIdList[n - 1].
  /// </summary>
  private List<int> deckIdList = new List<int>();
  /// <summary>
  /// 1-based navigator page; it stays 1 when the stored deck id is not in deckIdList.
  /// </summary>
  private int nowPage = 1;


  /// <summary>
  /// Saves the screen, popup and confirm stacks and opens the deck editor; when the editor calls
  /// back, the stacks are popped back and the deck list is rebuilt, since decks may have been
  /// filled, emptied or reselected meanwhile.
  /// </summary>
  public void DeckEditButton()
  {
    SingletonMonoBehaviour<ScreenManager>.Instance.Save();
    SingletonMonoBehaviour<PopUpManager>.Instance.Save();
    SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
    SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenDeckEdit");

    List<GameObject> screens = SingletonMonoBehaviour<ScreenManager>.Instance.GetNowShownScreen();

    // コスト制限バトル
    if (stage.turn != 0 && stage.turn != 999) {
      // stage.turn is passed to the editor as the cost cap; 0 and 999 skip this, the same values
      // that hide the cost row in Show.
      screens[0].GetComponent<ScreenDeckEditController>().SetCost(stage.turn);
    }


    screens[0].GetComponent<ScreenDeckEditController>().SetOnNext(() => {
      SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
      SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
      SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();

      //ここから下は入れないと、デッキ編成していない子が前に編成したデッキが使われるので
      deckIdList.Clear();
      nowPage = 1;
      int selectedDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID");
      // Same rebuild as in Start; the list was cleared above so entries from Start are not
      // appended twice.
      for (int i = 0; i < MyConst.GetDefDeckAmount(); i++) {
        if (DeckInfoArrayDao.GetInst().Get(i, 1) != 0) {
          deckIdList.Add(i);
          if (i == selectedDeckId) {
            nowPage = deckIdList.Count;
          }
        }
      }
      if (nowPage == 1) {
        IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", 0);
      }
      navi.Init(nowPage, deckIdList.Count, (pageNo) => {
        nowPage = pageNo;
        IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[pageNo - 1]);
        UpdateDeckView();
        var uraPopup = GetComponentInParent<ConfirmTournamentChallengeController>();
        if (uraPopup != null) {
          uraPopup.UpdateView();
        }
        var uraTournamentPopup = GetComponentInParent<ConfirmChallengeUraController>();
        if (uraTournamentPopup != null) {
          uraTournamentPopup.OnEnable();
        }
    });
      // Redraws with the rebuilt list and page.
      UpdateDeckView();
     });
  }

  /// <summary>
  /// Opens the name popup over a saved popup stack; when it finishes, the name is reread from prefs
  /// and shown, and the saved popup state is popped back.
  /// </summary>
  public void NameEditButton()
  {
    SingletonMonoBehaviour<PopUpManager>.Instance.Save();
    SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTournamentName", 30)
    .GetComponent<PopUpTournamentNameController>().onFinish = () => {
      string userName = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
      playerNameText.text = userName;
      SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
    };
  }

  /// <summary>
  /// Shows playerNum against a fixed capacity of 10, e.g. 3 gives 3/10.
  /// </summary>
  public void UpdateState(int playerNum)
  {
    stateText.text = "参加状況：" + playerNum + "/10";
  }



  // ///////////////////
  // IClosable
  // ///////////////////
  public void Close()
  {
    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
  }
  // ///////////////////
  // IClosable ここまで
  // ///////////////////

  // ///////////////////
  // バトル処理 ここから
  // ///////////////////
  public void Show(Stage stage, int waitTime, int eventId, bool beforeDevide)
  {
    // Draws the stage record for display only: its child colliders are disabled so taps on it do
    // nothing, and its state is hidden.
    var stageInfo = stageRecord.GetPartCompornent<PartTagStageRecordController>();
this.beforeDevide = beforeDevide;
    this.stage = stage;
    this.eventId = eventId;
    this.waitTime = waitTime;
    stageInfo.ShowStage(stage);
    stageInfo.gameObject.SetAllChildColiderEnable(false);
    stageInfo.HideState();

    // When no name has been saved, the literal "unknown" is shown.
    string userName = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
    playerNameText.text = userName;

    // コスト制限バトル
    if (stage.turn == 0 || stage.turn == 999) {
      // Only the visibility of the cost row is set here; costText itself is written by
      // UpdateDeckView.
      costText.transform.parent.gameObject.SetActive(false);
    } else {
      costText.transform.parent.gameObject.SetActive(true);
    }

    // enemyAmount selects the fixed-attribute label: 1 to 3 give single attributes, 4 to 6 give
    // pairs, and any other value, 0 included, gives the "none" label.
    switch (stage.enemyAmount) {
    default:
      attributeText.text = "なし";
      break;
    case 1:
      attributeText.text = "火属性";
      break;
    case 2:
      attributeText.text = "水属性";
      break;
      case 3:
        attributeText.text = "風属性";
        break;
      case 4:
        attributeText.text = "火水属性";
        break;
      case 5:
        attributeText.text = "水風属性";
        break;
      case 6:
        attributeText.text = "風火属性";
        break;
    }
  }

  // 「はい」が押された時
  public void PopUpCommonYesOff()
  {

    // Each check shows its own dialog and returns on failure, so only the first broken rule is
    // reported; for example, a deck over the cost cap is rejected before the attribute and
    // duplicate checks run.
    if (UserInfoDao.GetInst().nowAp < stage.ap) {
      SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true)
      .GetComponent<ConfirmLackOfApController>().targetName = stage.nameJp;
      return;
    }

    // The deck checked is the one stored in prefs, which is the page currently shown.
    int selectedDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID");

    // コスト制限バトル
    if (stage.turn != 0) {
      // Here only turn 0 means no cap; a deck that costs more than turn fails, e.g. turn 20 with
      // cost 21.
      int cost = DeckInfoArrayDao.GetInst().GetCost(selectedDeckId);
      if (stage.turn < cost) {
        // Saving first lets the onYes Pop restore the confirm stack with this dialog still open.
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance
          .ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        confirmCommon.SetTitle("上限コストを超えています。");
        confirmCommon.SetNote("上限コスト以下のデッキを編成して挑戦してね。");
        confirmCommon.onYes = delegate {
          SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
        };
        return;
      }
    }

    // 属性固定
    if (stage.enemyAmount != 0) {
      bool result = DeckInfoArrayDao.GetInst().IsNeedOnly(stage.enemyAmount, selectedDeckId);
      if (result == false) {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance
          .ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        confirmCommon.SetTitle("縛り属性以外が含まれています。");
        confirmCommon.SetNote("縛り属性だけのデッキを編成して挑戦してね。");
        confirmCommon.onYes = delegate {
          SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
        };
        return;
      }
    }

    // 重複確認
    bool isRedundancy = DeckInfoArrayDao.GetInst().IsRedundancy(selectedDeckId);
    if (isRedundancy == true) {
      ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance
      .ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
      confirmCommon.SetTitle("同じゆるキャラは使えません!");
      confirmCommon.SetNote("別のゆるキャラをデッキにセットしてね");
      return;
    }


    // Without a Photon lobby this dialog is closed and a network error is shown; its callback
    // clears all popups and disconnects.
    if (PhotonNetwork.insideLobby == false) {
SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
      TGEventUtil.ShowNetWorkError(()=>{
       SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
          TGEventUtil.Disconnect();
      }, "outside of lobby");
return;
    }

















    // The popup stack is saved inside the loading callback, after the animation, just before the
    // matching screen is requested.
    SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
      SingletonMonoBehaviour<PopUpManager>.Instance.Save();
      TryToJoinRoom();
    });
  }

  /// <summary>
  /// Raises Photon's send rate to 20 per second, then hands stage, waitTime, eventId and
  /// beforeDevide to the matching screen once it has been created.
  /// </summary>
  void TryToJoinRoom()
  {
    PhotonNetwork.sendRate = 20;
    SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventMatching", (screen) => {
      screen.GetComponent<ScreenTGEventMatchingController>().SetStage(stage, waitTime, eventId, beforeDevide);
    });
  }

  // 「いいえ」が押された時
  public void PopUpCommonNoOff()
  {
    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
  }
  // ///////////////////
  // バトル処理 ここまで
  // ///////////////////








  // Use this for initialization
  void Start()
  {
    //ここから下は入れないと、デッキ編成していない子が前に編成したデッキが使われるので
    int selectedDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID");
    // Builds deckIdList from decks whose first position is non-zero. Example: with decks 0, 2 and
    // 3 filled and stored id 3, the list is [0, 2, 3] and nowPage becomes 3; with stored id 1
    // (empty), nowPage stays 1.
    for (int i = 0; i < MyConst.GetDefDeckAmount(); i++) {
      if (DeckInfoArrayDao.GetInst().Get(i, 1) != 0) {
        deckIdList.Add(i);
        if (i == selectedDeckId) {
          nowPage = deckIdList.Count;
        }
      }
    }
    // Whenever the page is still 1, whether the stored deck was missing or was first in the list,
    // the stored id is reset to 0.
    if (nowPage == 1) {
      IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", 0);
    }
    // On each page change the stored deck id follows the page and the view redraws. Either parent
    // challenge controller, when present, is then refreshed so it reads the new id.
    navi.Init(nowPage, deckIdList.Count, (pageNo) => {
      nowPage = pageNo;
      IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[pageNo - 1]);
      UpdateDeckView();
      var uraPopup = GetComponentInParent<ConfirmTournamentChallengeController>();
      if (uraPopup != null) {
        uraPopup.UpdateView();
      }
      var uraTournamentPopup = GetComponentInParent<ConfirmChallengeUraController>();
      if (uraTournamentPopup != null) {
        uraTournamentPopup.OnEnable();
      }
    });
    UpdateDeckView();
  }

  void UpdateDeckView()
  {
    // Reads deck deckIdList[nowPage - 1], so at least one filled deck must exist. Position numbers
    // start at 1, so position i + 1 feeds icon i, and a position with no card on hand shows an
    // empty icon.
    for (int i = 0; i < decks.Length; i++) {

      CardOnHand cardOnHand = (CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(deckIdList[nowPage - 1], i + 1)));
      if (cardOnHand == null) {
        decks[i].part.GetSafeComponent<PartIconController>().Show(null);
      } else {
        decks[i].part.GetSafeComponent<PartIconController>().ShowCardById(cardOnHand.cardId);
      }

    }
    // Cost, number and name use the stored id rather than deckIdList.
    int selectedDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID");

    if (stage.turn != 0) {
      costText.text = DeckInfoArrayDao.GetInst().GetCost(selectedDeckId).ToString();
    }
    // The number is shown 1-based, so stored id 0 displays 1; a missing saved name falls back to
    // the default label with the same number.
    deckNum.text = (selectedDeckId + 1) + string.Empty;
    deckName.text = IxdaLixPlayerPrefs.GetString("PK_DN" + selectedDeckId, "デッキ名" + (selectedDeckId + 1));
  }
}
