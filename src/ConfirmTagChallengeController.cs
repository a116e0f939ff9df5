/*
 * Shows the pre-battle confirm for a tag stage: the stage record, the player's name, a cost label
 * and a pageable view of the player's usable decks. Once its checks pass, it starts the challenge.
 * Show must run first, because every check and view reads the stored stage. Start and the
 * deck-edit callback build deckIdList from the deck slots, and the page navigator keeps nowPage
 * and the PREF_KEY_NOW_DECKID pref in step. ButtonKey and PopUpCommonYesOff both go through
 * CanChallenge and then a full-hand warning before they open the key-room confirm or the wait
 * screen. Dialogs opened over this one mostly follow a Save-then-show, Pop-on-close pattern on the
 * manager stacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ConfirmTagChallengeController : MonoBehaviour, IClosable
{
    /// <summary>
    /// Indexes of the deck slots whose first entry is non-zero; page n of the navigator shows
    /// deckIdList[n - 1].
    /// </summary>
    List<int> deckIdList = new List<int>();
    Stage stage;
    /// <summary>
    /// 1-based page number into deckIdList.
    /// </summary>
    int nowPage = 1;
	FriendDetailModel helper;
    public IxdaLixPart[] decks;
    public SimplePageNavi navi;

    public TextMesh stateText;
    public TextMesh playerNameText;
    public TextMesh costText;
    public TextMesh deckNum;
    public GameObject stageRecord;
    public TextMesh deckName;


    public bool IsSame(string stageId)
    {
        // Matches on the stored stage's name, so Show must have set stage before this is called.
        if (stage.name == stageId)
        {
            return true;
        }
        return false;
    }

    public void ButtonKey()
    {
        if (CanChallenge())
        {
            // Both branches open the same key-room confirm for the stored stage; with a full hand
            // the over-limit confirm comes first, and the key room opens only from its continue
            // callback.
            if (CardOnHandDao.GetInst().HasMaxCard())
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = () =>
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTagKeyRoom", true).GetComponent<ConfirmTagKeyRoomController>().SetStage(stage);
                };
                return;
            }


            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTagKeyRoom", true).GetComponent<ConfirmTagKeyRoomController>().SetStage(stage);
        }
    }

    public void DeckEditButton()
    {
        // The screen, pop-up and confirm stacks are saved before leaving; the onNext callback
        // restores the pop-up and confirm stacks with Pop and clears the screens with
        // DismissAllScreen.
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();

        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenDeckEdit");

        List<GameObject> nowShownScreen = SingletonMonoBehaviour<ScreenManager>.Instance.GetNowShownScreen();
        // Assumes the deck edit screen is the first entry in the shown-screen list.
        ScreenDeckEditController ctrl = nowShownScreen[0].GetComponent<ScreenDeckEditController>();

        ctrl.SetOnNext(() =>
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
            SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            // Decks may have been emptied or filled while editing, so the list and the page are
            // rebuilt from scratch by the same rules as Start.
            deckIdList.Clear();
            nowPage = 1;

            int lastNowPage = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);

            //有効なデッキのみの数を取得する(大事！)
            for (int i = 0; i < MyConst.GetDefDeckAmount(); i++)
            {
                if (DeckInfoArrayDao.GetInst().Get(i, 1) != 0)
                {
                    deckIdList.Add(i);
                    if (i == lastNowPage)
                    {
                        // nowPage becomes the 1-based position of the saved deck among the valid
                        // decks; with valid slots 0, 2 and 3 and a saved id of 2, deckIdList is
                        // [0, 2, 3] and nowPage is 2.
                        nowPage = deckIdList.Count;
                    }
                }
            }

            //一番左だった時は、PREF_KEY_NOW_DECKIDを0に書き込みなおし！nowPageは１から始まっているので1=0
            if (nowPage == 1)
            {
                // nowPage is still 1 either when the saved deck is first in the list or when it
                // was not found, and in both cases 0 is written.
                IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", 0);
            }

            // The navigator reports 1-based pages; the handler stores the real deck id for that
            // page, redraws, and refreshes any parent ConfirmTournamentChallengeController or
            // ConfirmChallengeUraController, either of which may be absent.
            navi.Init(nowPage, deckIdList.Count, (pageNo) =>
            {
                nowPage = pageNo;
                //PREF_KEY_NOW_DECKIDからのPrefが崩さないように書き直し
                IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[pageNo - 1]);
                UpdateDeckView();

                ConfirmTournamentChallengeController confirmTournamentChallengeCtrl = this.transform.GetComponentInParent<ConfirmTournamentChallengeController>();
                if (confirmTournamentChallengeCtrl != null)
                {
                    confirmTournamentChallengeCtrl.UpdateView();
                }

                ConfirmChallengeUraController _confirmChallengeUraController = this.transform.GetComponentInParent<ConfirmChallengeUraController>();
                if (_confirmChallengeUraController != null)
                {
                    _confirmChallengeUraController.OnEnable();
                }


            });
            // UpdateDeckView reads deckIdList[nowPage - 1], so this needs at least one deck with a
            // non-zero first entry.
            UpdateDeckView();
        });
    }

    public void NameEditButton()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();

        // onFinish re-reads the PRE_KEY_USERNAME pref into the name label, falling back to
        // "unknown", and then pops the pop-up stack saved just above.
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTournamentName", 30).GetComponent<PopUpTournamentNameController>().onFinish = () =>
        {
            string userNameString = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
            playerNameText.text = userNameString;
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();

        };
    }

    public void UpdateState(int playerNum)
    {
        // Shows the joined count against a fixed capacity of five, for example "3/5".
        stateText.text = string.Format("参加状況：{0}/5", playerNum);
    }

    public void Close()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    }


    public void Show(Stage stage)
    {
        // Stored for every later check and view, all of which dereference it.
        this.stage = stage;

        var recordCtrl = stageRecord.GetPartCompornent<PartTagStageRecordController>();
        recordCtrl.ShowStage(stage);
        // The record is for display only here, so its child colliders are switched off and its
        // state is hidden.
        recordCtrl.gameObject.SetAllChildColiderEnable(false);
        recordCtrl.HideState();

        string userNameString = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        playerNameText.text = userNameString;


        //~コストから選択デッキで対応させるので、選択部分はActive falseに
        if (stage.turn == 0)
        {
            // A turn of 0 means the stage has no cost cap; CanChallenge and UpdateDeckView skip
            // cost in that case, so the parent of the cost row is hidden.
            costText.transform.parent.gameObject.SetActive(false);
            return;
        }
        costText.transform.parent.gameObject.SetActive(true);
    }


    //GoRoom
    public void PopUpCommonYesOff()
    {
        //コストオーバー、条件違反で対戦フィールド
        if (CanChallenge())
        {
            // Same flow as ButtonKey, but it ends in GoRoom instead of the key-room confirm.
            if (CardOnHandDao.GetInst().HasMaxCard())
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = () =>
                {
                    GoRoom();
                };
                return;
            }
            GoRoom();
        }
    }

	/// <summary>
	/// PopUpCommonYesOffから呼ばれる関数
	/// </summary>
	/// <returns><c>true</c>, if challenge was caned, <c>false</c> otherwise.</returns>
	private bool CanChallenge()
    {
        // Checks run in a fixed order and stop at the first failure, so the player sees one
        // message at a time; each ConfirmCommon failure saves the confirm stack, and its OK button
        // pops it. The deck checked is the one in PREF_KEY_NOW_DECKID, which the page navigator
        // keeps current.
        int deckNumId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);

        if (stage.turn != 0)
        {
            int cost = DeckInfoArrayDao.GetInst().GetCost(deckNumId);
            // stage.turn acts as the cost cap: with a turn of 10, a deck costing 12 is refused,
            // while one costing exactly 10 passes.
            if (stage.turn < cost)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
                ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                confirmCommonCtrl.SetTitle("上限コストを超えています。");
                confirmCommonCtrl.SetNote("上限コスト以下のデッキを編成して挑戦してね。");
                confirmCommonCtrl.onYes = () =>
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
                };
                return false;
            }
        }
        // stage.back, stage.far and stage.middle are numeric strings: an empty or non-positive
        // value means no rule, and a non-numeric value makes int.Parse throw. A positive back
        // value is checked with IsOnlyRare, and a true result refuses the deck with the rarity
        // message.
        if (!string.IsNullOrEmpty(stage.back) && int.Parse(stage.back) > 0 && DeckInfoArrayDao.GetInst().IsOnlyRare(deckNumId, int.Parse(stage.back)))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommonCtrl.SetTitle("縛りレアのみのデッキにしてね！");
            confirmCommonCtrl.SetNote("別のゆるキャラをデッキにセットしてね");
            confirmCommonCtrl.onYes = () =>
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
            return false;
        }
        // A positive far value is passed to IsOnlyArea, and a true result refuses the deck with
        // the region message.
        if (!string.IsNullOrEmpty(stage.far) && int.Parse(stage.far) > 0 && DeckInfoArrayDao.GetInst().IsOnlyArea(deckNumId, int.Parse(stage.far)))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommonCtrl.SetTitle("縛り地方だけのデッキにしてね!");
            confirmCommonCtrl.SetNote("別のゆるキャラをデッキにセットしてね");
            confirmCommonCtrl.onYes = () =>
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
            return false;
        }
        // A positive middle value refuses the deck when IsNeedOnly returns false; the value goes
        // in as the first argument and the deck id as the second.
        if (!string.IsNullOrEmpty(stage.middle) && int.Parse(stage.middle) > 0 && !DeckInfoArrayDao.GetInst().IsNeedOnly(int.Parse(stage.middle), deckNumId))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommonCtrl.SetTitle("縛り属性以外が含まれています。");
            confirmCommonCtrl.SetNote("縛り属性だけのデッキを編成して挑戦してね。");
            confirmCommonCtrl.onYes = () =>
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
            return false;
        }
        // A positive tweetId is a minimum player level: with tweetId "20" and level 15, the
        // challenge is refused.
        if (!string.IsNullOrEmpty(stage.tweetId) && int.Parse(stage.tweetId) > 0 && UserInfoDao.GetInst().lv < int.Parse(stage.tweetId))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommonCtrl.SetTitle("Level足りてないようです。");
            confirmCommonCtrl.SetNote("経験値を貯めてLevelUpしてから挑戦してね。");
            confirmCommonCtrl.onYes = () =>
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
            return false;
        }
        // Refuses any deck that IsRedundancy flags, showing the duplicate-character message.
        if (DeckInfoArrayDao.GetInst().IsRedundancy(deckNumId))
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
            ConfirmCommon confirmCommonCtrl = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommonCtrl.SetTitle("同じゆるキャラは使えません!");
            confirmCommonCtrl.SetNote("別のゆるキャラをデッキにセットしてね");
            confirmCommonCtrl.onYes = () =>
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            };
            return false;
        }

        // Without a Photon lobby this confirm is dismissed outright, and the network error's
        // callback clears all pop-ups and disconnects, in place of the Save/Pop pattern.
        if (!PhotonNetwork.insideLobby)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
            TagPlayUtil.ShowNetWorkError(() =>
            {
                SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
                TagPlayUtil.Disconnect();
            }, "outside of lobby");
            return false;
        }
        // AP is checked last, so a player short of AP sees this only once every deck rule passes;
        // no Save is made before this confirm.
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = stage.nameJp;
            return false;
        }

        return true;
    }

    //PopUpCommonYesOffから呼ばれる関数
    public void GoRoom()
    {
        // Everything runs in the loading animation's callback: the pop-up stack is saved, Photon
        // is set to send 10 times a second and serialize once a second, and the wait screen
        // receives the stored stage once it is shown.
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.Save();
            PhotonNetwork.sendRate = 10;
            PhotonNetwork.sendRateOnSerialize = 1;
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagPlayWait", (screen) =>
            {
                screen.GetComponent<ScreenTagPlayWaitController>().SetStage(stage);
            });
        });
    }

    //No
    public void PopUpCommonNoOff()
    {
        // Only dismisses this confirm; no check or stack save happens.
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
    }

    void Start()
    {
        // Rebuilds the list and the page once at start, the same way as the deck-edit callback,
        // where the worked example is.
        int deckNumId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);

        for (int i = 0; i < MyConst.GetDefDeckAmount(); i++)
        {
            if (DeckInfoArrayDao.GetInst().Get(i, 1) != 0)
            {
                deckIdList.Add(i);
                if (i == deckNumId)
                {
                    nowPage = deckIdList.Count;
                }
            }
        }

        if (nowPage == 1)
        {
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", 0);
        }

        // Same navigator handler as in DeckEditButton.
        navi.Init(nowPage, deckIdList.Count, (pageNo) =>
        {
            nowPage = pageNo;
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[pageNo - 1]);
            UpdateDeckView();

            ConfirmTournamentChallengeController confirmTournamentChallengeCtrl = this.transform.GetComponentInParent<ConfirmTournamentChallengeController>();
            if (confirmTournamentChallengeCtrl != null)
            {
                confirmTournamentChallengeCtrl.UpdateView();
            }

            ConfirmChallengeUraController _confirmChallengeUraController = this.transform.GetComponentInParent<ConfirmChallengeUraController>();
            if (_confirmChallengeUraController != null)
            {
                _confirmChallengeUraController.OnEnable();
            }
        });
        // Draws the starting page, which needs deckIdList to be non-empty.
        UpdateDeckView();
    }


    void UpdateDeckView()
    {

        //もってきているprefabをアップデートしていく
        for (int k = 0; k < decks.Length; k++)
        {
            // Deck entries are 1-based, so icon k shows entry k + 1 of the current page's deck; an
            // entry with no card on hand gives an empty icon.
            CardOnHand card = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(deckIdList[nowPage - 1], k + 1));
            if (card == null)
            {
                decks[k].part.GetSafeComponent<PartIconController>().Show(null);
            }
            else
            {
                //card_number を渡すだけで何にでも対応できるようになった
                decks[k].part.GetSafeComponent<PartIconController>().ShowCardById(card.cardId);
            }

        }

        #region ラベル
        #region 費用
		// The labels read the deck id from the pref rather than from deckIdList, so they match the
		// icons only while the pref holds deckIdList[nowPage - 1].
		int deckNumId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
		// The cost label is left untouched when the stage has no cost cap, because Show hides its
		// row.
		if (stage.turn != 0)
		{
			costText.text = DeckInfoArrayDao.GetInst().GetCost(deckNumId).ToString();
		}
        #endregion

		#region デッキナンバー
		// Shown 1-based, so deck id 0 displays as "1".
		deckNum.text = (deckNumId + 1) + "";
        #endregion
        
        #region デッキネーム
        // Custom names are stored under "PK_DN" plus the id: deck id 2 reads the key PK_DN2, and
        // if that is unset it defaults to the generic deck-name text followed by 3.
        deckName.text = IxdaLixPlayerPrefs.GetString("PK_DN" + deckNumId, "デッキ名" + (deckNumId + 1));
        #endregion

        #endregion
    }
}
