/*
 * Handles the explore screen's navigation buttons: a settings menu that pauses time while
 * exploring, retire, a review-list screen that returns to the game and restarts it, a counter of
 * cards received, and the player-skill and record buttons. useSkill remembers that the skill was
 * spent, so EnablePlayerSkill will not show its button again until RefreshPlayerSkill clears the
 * flag.
 */
using UnityEngine;
using System;

public class PartExploreNavi : IxdaLixPartableBehaviour<INaviButton> {
	public int getCardNo = 0;
	private bool useSkill = false;
	public GameObject playerSkillButton;
	public GameObject recordButton;
	public GameObject getCardObj;

	private static Action ali;


	/// <summary>
	/// A timeScale of 0 freezes a running exploration. The menu's onClose sets it back to 1 and
	/// restores high performance, whether or not time was paused.
	/// </summary>
	public void PartExploreNaviSetting() {
		if(SingletonMonoBehaviour<ScreenManager>.Instance.screen.
				 GetComponentInChildren<ScreenExploreController>().isExplore) {
			Time.timeScale = 0;
		}

		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuSound");
		var menu = popUp.GetComponent<PopUpMenuSoundController>();
		menu.ShowSwitch();
		menu.onClose = ()=> {
			Time.timeScale = 1;
			PerformanceManager.ChangeHighPerformance();
		};
	}

	public void PartExploreNaviRetire() {
		owner.Retire();
	}

	/// <summary>
	/// Saves through the screen manager and opens the review list on top. oneTime marks a single
	/// return: the finish callback clears it, pops back to the explore screen, and restarts the
	/// game if exploring.
	/// </summary>
	public void PartExploreNaviRecord(){
		SingletonMonoBehaviour<ScreenManager>.Instance.Save ();
		GameObject screen = SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithoutLoad ("ScreenReviewList");
		var reviewList = screen.GetComponent<ScreenReviewListController> ();
		reviewList.onBattle = true;

		DelegateList.OnFinish recordFinish = 
			()=>{
				
				reviewList.oneTime = false;
				GameObject screenBack = SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
				var explore = screenBack.GetComponent<ScreenExploreController>();
				if(explore.isExplore) {
					StartCoroutine(explore.StartGame());
				}
		};

		reviewList.onFinish = recordFinish;
		reviewList.oneTime = true;
	}

	public void GetNewCard() {
		getCardNo ++;
		ShowGetCard(getCardNo);
	}

	void ShowGetCard(int no) {
		var textMesh = getCardObj.GetComponentInChildren<TextMesh>();
		// Shows the running total rather than the no argument; both are equal when called from
		// GetNewCard.
		textMesh.text = "×"+getCardNo;
	}

	public void PartExploreNaviPlayerSkill() {
		var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmPlayerSkill", true);
		var script = confirm.GetComponent<ConfirmPlayerSkillController>();
		script.onYes = ()=>{
			owner.PlayerSkill();
			useSkill = true;
			playerSkillButton.SetActive(false);
		};
	}

	public void RefreshPlayerSkill() {
		useSkill = false;
		EnablePlayerSkill();
	}

	public void DisableSkill() {
		useSkill = true;
	}

	public void EnablePlayerSkill() {
		if (! useSkill) playerSkillButton.SetActive(true);
		// The record button appears only when TestStateHolder holds at least one question state.
		if (0 != TestStateHolder.GetQuestionStateList().Count) {
			recordButton.SetActive(true);
		}
	}

	public void EnableRecord() {
		if (0 != TestStateHolder.GetQuestionStateList().Count) {
			recordButton.SetActive(true);
		}
	}

	public void DisablePlayerSkill() {
		playerSkillButton.SetActive(false);
	}

	public void DisableRecordButton() {
		recordButton.SetActive(false);
	}
}
