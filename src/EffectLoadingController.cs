/*
 * Drives a full-screen loading overlay with a black backdrop, an animation, a looping Japanese and
 * English word pair, an optional page counter and a force-quit button. A Start method sets
 * showing, starts ShowWord and runs the caller's work. DismissLoading only clears showing;
 * ShowWord then finishes its current word and fades everything out, and Finish deactivates the
 * object unless a new loading has begun.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class EffectLoadingController : MonoBehaviour {
	/// <summary>
	/// Number of words ShowWord fetches per batch.
	/// </summary>
	const int ROADING_WORD_AMOUNT = 5;
	public TextMesh maxPageTextView;
	public TextMesh nowPageTextView;
	public GameObject slashWhiteLabelView;
	/// <summary>
	/// Zero means no page counter; only a non-zero SetMax changes it, and while it is zero the
	/// force-quit button can appear.
	/// </summary>
	int maxNo = 0;
	public TextMesh jpText;
	public TextMesh enText;
	public GameObject jpBack;
	public GameObject enBack;
	public GameObject loadAnim;
	public float intervalSeconds;
	public GameObject buttonForceQuit;
	int wordIndex = 0;
	public bool showing = false;
	public GameObject black;
	public EasyTextMeshAutoBreaker breakerForJp;
	public GameObject closeButton;
	public TextMesh loadingText;

	public void ShowCloseButton() {
		closeButton.SetActive(true);
	}

	public void Close() {
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
	}

	public void SetLog(string log) {
	}

	public void StartLoadingWithAnim(System.Action callBack) {
		// A word loop still running from a dismissed loading ends here; a new one starts below.
		StopAllCoroutines();
		buttonForceQuit.SetActive(false);
		jpBack.SetActive(true);
		enBack.SetActive(true);
		// This overrides the line above, so enBack ends active only when loadAnim is assigned.
		enBack.SetActive(loadAnim != null);
		IxdaLixUtil.FadeZelo(jpBack);
		IxdaLixUtil.FadeZelo(enBack);
		IxdaLixUtil.FadeZelo(loadAnim);
		gameObject.SetActive(true);
		showing = true;
		// The word loop and the callback start only after the black backdrop has finished fading
		// in.
		ScreenFadeManager.FadeIn(black, 0.3f, () => {
			ScreenFadeManager.FadeIn(loadAnim, 0.3f);
			StartCoroutine(ShowWord());
			try {
				callBack.Invoke();
			} catch(Exception e) {
				Debug.Log("e:" + e.ToString());
				SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog(
					SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.text + "\n" + e.ToString());
				SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.characterSize = 9;
				SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
			}
		});
	}

	/// <summary>
	/// Same as StartLoadingWithAnim but without fades: backdrop and animation appear at once and
	/// the callback runs before this method returns.
	/// </summary>
	public void StartLoadingWithoutAnim(System.Action callBack) {
		StopAllCoroutines();
		buttonForceQuit.SetActive(false);
		jpBack.SetActive(true);
		enBack.SetActive(true);
		enBack.SetActive(loadAnim != null);
		IxdaLixUtil.FadeZelo(jpBack);
		IxdaLixUtil.FadeZelo(enBack);
		IxdaLixUtil.FadeZelo(loadAnim);
		gameObject.SetActive(true);
		showing = true;
		IxdaLixUtil.FadeOne(black);
		IxdaLixUtil.FadeOne(loadAnim);
		StartCoroutine(ShowWord());
		try {
			callBack.Invoke();
		} catch(Exception e) {
			Debug.Log("e:" + e.ToString());
			SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog(
				SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.text + "\n" + e.ToString());
			SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.characterSize = 9;
			SingletonMonoBehaviour<EffectManager>.Instance.loadingController.loadingText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		}
	}

	/// <summary>
	/// Sets no showing flag and starts no word loop, so DismissLoading alone does not hide this
	/// overlay.
	/// </summary>
	public void StartLoadingWithoutWord() {
		buttonForceQuit.SetActive(false);
		jpBack.SetActive(false);
		enBack.SetActive(false);
		gameObject.SetActive(true);
	}

	public void StartWard() {
		jpBack.SetActive(true);
		enBack.SetActive(true);
		int level = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
		var word = WordTestDao.GetInst().GetRandomly(level, 1);
		jpText.text = word[0].answerJp;
		enText.text = word[0].answer;
		if(breakerForJp != null) {
			breakerForJp.AutoBreak();
		}

	}

	/// <summary>
	/// Each pass fades the previous pair out (0.3 s, skipped on the first pass), shows the next
	/// pair, fades it in and waits 1.6 s. The index wraps by modulo, and a new batch is fetched
	/// whenever the incremented index lands on the batch's last slot: with 5 words that is after
	/// the fourth word, with 1 word after every word.
	/// </summary>
	IEnumerator ShowWord() {
		wordIndex = 0;
		int level = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
		var word = WordTestDao.GetInst().GeSimpletRandomly(level, ROADING_WORD_AMOUNT);
		bool isFirst = true;
		
		do {
			if(!isFirst) {
				ScreenFadeManager.FadeOut(enBack, 0.2f);
				yield return new WaitForSeconds(0.1f);
				ScreenFadeManager.FadeOut(jpBack, 0.2f);
				yield return new WaitForSeconds(0.2f);
			}
			isFirst = false;
			jpText.text = word[wordIndex % word.Count].answerJp;
			enText.text = word[wordIndex % word.Count].answer;
			if(breakerForJp != null) {
				breakerForJp.AutoBreak();
			}
			wordIndex++;
			if (wordIndex % word.Count == word.Count - 1) {
				word = WordTestDao.GetInst().GeSimpletRandomly(level, ROADING_WORD_AMOUNT);
			}
			
			ScreenFadeManager.FadeIn(enBack, 0.2f);
			yield return new WaitForSeconds(0.1f);
			ScreenFadeManager.FadeIn(jpBack, 0.2f);
			yield return new WaitForSeconds(1.5f);
			// With no page counter the button appears once 51 words have been shown, roughly 97
			// seconds in.
			if (maxNo == 0 && wordIndex > 50) {
				buttonForceQuit.SetActive(true);
			}
		} while(showing);
		FinishAnim();
	}

	public void FinishAnim() {
		ScreenFadeManager.FadeOut(enBack, 0.1f);
		ScreenFadeManager.FadeOut(jpBack, 0.1f);
		ScreenFadeManager.FadeOut(loadAnim, 0.3f);
		ScreenFadeManager.FadeOut(black, 0.3f, Finish);
	}

	public void Finish() {
		// A loading shown again while this one was closing stays.
		if (!showing) {
			gameObject.SetActive(false);
		}
	}

	public void DismissLoading() {
		showing = false;
	}

	public void ButtonForceQuit() {
		GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFinish", true);
		confirm.transform.SetLocalPositionZ(-300);		
	}

	/// <summary>
	/// Zero hides the counter but keeps any earlier maxNo.
	/// </summary>
	public void SetMax(int maxNo) {
		if (maxNo == 0) {
			maxPageTextView.gameObject.SetActive(false);
			nowPageTextView.gameObject.SetActive(false);
			slashWhiteLabelView.SetActive(false);
		} else {
			this.maxNo = maxNo;
			maxPageTextView.gameObject.SetActive(true);
			nowPageTextView.gameObject.SetActive(true);
			slashWhiteLabelView.SetActive(true);
			nowPageTextView.text = 0 + string.Empty;
			maxPageTextView.text = maxNo + string.Empty;
		}
	} 

	public void SetLeftNow(int leftNo) {
		// Turns pages left into pages done: maxNo 10 and leftNo 3 show 7.
		nowPageTextView.text = (maxNo - leftNo) + string.Empty;
	}

	public void SetNow(int nowNo) {
		nowPageTextView.text = nowNo + string.Empty;
	}

	/// <summary>
	/// The counter is hidden whenever the overlay is disabled, so each new loading needs SetMax
	/// again to show it.
	/// </summary>
	void OnDisable() {
		maxPageTextView.gameObject.SetActive(false);
		nowPageTextView.gameObject.SetActive(false);
		slashWhiteLabelView.SetActive(false);
	}
}
