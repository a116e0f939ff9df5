/*
 * Drives a deck selection panel: paging through non-empty decks, showing each deck's five card
 * icons, its number, name and leader skill text, and the helper skill. Start builds deckIdList and
 * gives SimplePageNavi a callback. Each page change saves the chosen deck id to
 * PREF_KEY_NOW_DECKID, redraws, and refreshes a parent tournament or challenge confirm controller
 * if one exists. DeckEditButton saves the screen, popup and confirm managers and opens the edit
 * screen; on return it pops them and rebuilds the list the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PartDeckIconController : MonoBehaviour
{
		public SimplePageNavi navi;
		public TextMesh leaderSkillText;
		public TextMesh helperSkillText;
		EasyTextMeshAutoBreaker lsAutoBreaker;
		EasyTextMeshAutoBreaker hpAutoBreaker;
		public GameObject helperButton;

		public TextMesh deckNum;
		/// <summary>
		/// Cost cap passed on to the deck edit screen; 0 means none is passed.
		/// </summary>
		private int limitCost;
		public TextMesh deckName;

		/// <summary>
		/// Filled in Start from the children Deck1 to Deck5. ShowEachIcon iterates exactly these
		/// five.
		/// </summary>
		private GameObject[] decks = new GameObject[5];

		/// <summary>
		/// Deck ids, in ascending order, that have a card in their first slot. Page n shows
		/// deckIdList[n - 1].
		/// </summary>
		private List<int> deckIdList = new List<int> ();

		/// <summary>
		/// 1-based page index into deckIdList.
		/// </summary>
		private int nowPage = 1;

		public void SetLimitCost (int cost)
		{
				this.limitCost = cost;
		}

		void Start ()
		{
				lsAutoBreaker = this.leaderSkillText.GetComponent<EasyTextMeshAutoBreaker> ();
				hpAutoBreaker = this.helperSkillText.GetComponent<EasyTextMeshAutoBreaker> ();

				if (StageStateDao.GetInst ().IsClear (4)) {
					this.helperButton.SetActive(true);
				} else {
					this.helperButton.SetActive(false);
				}

				decks [0] = this.transform.FindChild ("Deck1").gameObject;
				decks [1] = this.transform.FindChild ("Deck2").gameObject;
				decks [2] = this.transform.FindChild ("Deck3").gameObject;
				decks [3] = this.transform.FindChild ("Deck4").gameObject;
				decks [4] = this.transform.FindChild ("Deck5").gameObject;

				int nowDeckId = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID", 0);
				// Example: decks 0, 2 and 3 filled with saved id 2 give deckIdList [0, 2, 3] and
				// nowPage 2. Selecting page 3 later saves id 3.
				for (int i = 0; i < MyConst.GetDefDeckAmount (); i++) {
						if (DeckInfoArrayDao.GetInst().Get (i, 1) != 0) {
								this.deckIdList.Add (i);
								if (i == nowDeckId) {
										this.nowPage = this.deckIdList.Count;
								}
						}
				}
				// Page 1 is also the fallback when the saved id is not in the list, and in that
				// case the saved id is rewritten to 0.
				if (this.nowPage == 1) {
						IxdaLixPlayerPrefs.SetInt ("PREF_KEY_NOW_DECKID", 0);
				}
				navi.Init (this.nowPage, this.deckIdList.Count, (pageNo) => {
						this.nowPage = pageNo;
						IxdaLixPlayerPrefs.SetInt ("PREF_KEY_NOW_DECKID", deckIdList [pageNo - 1]);
						this.UpdateDeckView ();
						var confirmTournament = this.transform.GetComponentInParent<ConfirmTournamentChallengeController> ();
						if (confirmTournament != null) {
								confirmTournament.UpdateView ();
						}
						var confirmUra = this.transform.GetComponentInParent<ConfirmChallengeUraController> ();
						if (confirmUra != null) {
								confirmUra.OnEnable ();
						}
				});

				UpdateDeckView ();

				this.UpdateHelper();
		}

		public void UpdateHelper() {
			int helperCardId = IxdaLixPlayerPrefs.GetInt ("PRF_KEY_HELPER_CARDID", 0);
			// A saved helper id of 0 means none is set, and the message is shown without
			// auto-break.
			if (helperCardId == 0) {
				this.helperSkillText.text = "助っ人が設定されていません。";
			} else {
				this.helperSkillText.text = CardDao.GetInst ().Get (helperCardId).GetLsSkillDetail();
				this.hpAutoBreaker.AutoBreak ();
			}
		}

		public void HelperButton() {
		// This only blocks when the device is offline and no friend-call string is stored.
		if (!IxdaLixUtil.IsOnline () && IxdaLixPlayerPrefs.GetString ("PRE_KEY_FRIEND_CALL", string.Empty) == string.Empty) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError", true);
			return;
		}
		// The confirm stack is saved before the popup and popped in its callback, so the two calls
		// must stay paired.
		SingletonMonoBehaviour<ConfirmManager>.Instance.Save ();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpFriendCall").GetComponent<PopUpFriendCall> ().SetOnNext (() => {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
			this.UpdateHelper();
		});
	}

		public void DeckEditButton ()
		{
				SingletonMonoBehaviour<ScreenManager>.Instance.Save ();
				SingletonMonoBehaviour<PopUpManager>.Instance.Save ();
				SingletonMonoBehaviour<ConfirmManager>.Instance.Save ();
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenDeckEdit");
				var go = SingletonMonoBehaviour<ScreenManager>.Instance.GetNowShownScreen () [0];
				// A limitCost of 0 is not forwarded, so the edit screen keeps its own cost.
				if (this.limitCost != 0) {
						go.GetComponent<ScreenDeckEditController> ().SetCost (this.limitCost);
				}
				go.GetComponent<ScreenDeckEditController> ().SetOnNext (() => {
						SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen ();
						SingletonMonoBehaviour<ScreenManager>.Instance.Pop ();
						SingletonMonoBehaviour<PopUpManager>.Instance.Pop ();
						SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
						this.deckIdList.Clear ();
						int nowDeckId = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID", 0);
						// If the selected deck's first slot is now empty, the selection falls back
						// to deck 0.
						if (DeckInfoArrayDao.GetInst().Get (nowDeckId, 1) == 0) {
								nowDeckId = 0;
						}
						for (int i = 0; i < MyConst.GetDefDeckAmount (); i++) {
								if (DeckInfoArrayDao.GetInst().Get (i, 1) != 0) {
										this.deckIdList.Add (i);
										if (i == nowDeckId) {
												this.nowPage = this.deckIdList.Count;
										}
								}
						}
						if (this.nowPage == 1) {
								IxdaLixPlayerPrefs.SetInt ("PREF_KEY_NOW_DECKID", 0);
						}
						navi.Init (this.nowPage, this.deckIdList.Count, (pageNo) => {
								this.nowPage = pageNo;
								IxdaLixPlayerPrefs.SetInt ("PREF_KEY_NOW_DECKID", deckIdList [pageNo - 1]);
								this.UpdateDeckView ();
								var pageTournament = this.transform.GetComponentInParent<ConfirmTournamentChallengeController> ();
								if (pageTournament != null) {
										pageTournament.UpdateView ();
								}
								var pageUra = this.transform.GetComponentInParent<ConfirmChallengeUraController> ();
								if (pageUra != null) {
										pageUra.OnEnable ();
								}
						});
						var confirmTournament = this.transform.GetComponentInParent<ConfirmTournamentChallengeController> ();
						if (confirmTournament != null) {
								confirmTournament.UpdateView ();
						}
						var confirmUra = this.transform.GetComponentInParent<ConfirmChallengeUraController> ();
						if (confirmUra != null) {
								confirmUra.OnEnable ();
						}
						this.UpdateDeckView ();
				});
		}

		void UpdateDeckView ()
		{
				StartCoroutine (ShowEachIcon ());

				int nowDeckId = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID", 0);
				// Deck ids are 0-based but shown 1-based: id 2 displays 3, and its default name is
				// the name prefix plus 3.
				this.deckNum.text = (nowDeckId + 1) + string.Empty;
				deckName.text = IxdaLixPlayerPrefs.GetString ("PK_DN" + nowDeckId, "デッキ名" + (nowDeckId + 1));
		}


		private IEnumerator ShowEachIcon ()
		{
				for (int i = 0; i < decks.Length; i++) {
						// Slot index i + 1 is read, so DeckInfoArrayDao's second argument runs 1
						// to 5 for the five icons.
						CardOnHand cardOnHand = CardOnHandDao.GetInst ().Get (DeckInfoArrayDao.GetInst().Get (deckIdList [nowPage - 1], i + 1));
						if (cardOnHand == null) {
								GameObjectExtention.GetPartCompornent<PartIconController> (decks [i]).Show (null);
						} else {
								GameObjectExtention.GetPartCompornent<PartIconController> (decks [i]).ShowCardById (cardOnHand.cardId);
								// Only the first slot sets the leader skill text, so an empty
								// first slot leaves the previous text in place.
								if (i == 0) {
										Card card = CardDao.GetInst ().Get (cardOnHand.cardId);
										this.leaderSkillText.text = card.GetLsSkillDetail ();
										this.lsAutoBreaker.AutoBreak ();
								}
								// Yields one frame after each filled slot, which spreads icon
								// loading across frames; empty slots do not yield.
								yield return null;
						}
				}
		}
}
