/*
 * Shows one tip as an animated panel and records it in storage as soon as it opens. Show clears
 * the texts, hides the stamp and OK button, blocks clicks, then starts StartAnim, which reveals
 * the stamp, title and detail over about 2.3 seconds (0.5 + 0.5 + 1.3). OkButton runs the stored
 * callback and fades the overlay in over 0.3 seconds. FinishTips then destroys the panel, frees
 * unused assets and re-enables clicks, so clicks stay blocked from Show until then.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsController : MonoBehaviour {
	public GameObject force;
	public GameObject okButton;
	public Text titleText;
	public Text detailText;
	public Image piyokoStamp;
	private Action onOk;

	public Image fade;

	public void Show(Tips tips, Action onOk) {
		this.onOk = onOk;
		EffectManager.Instance.DisableClick();
		titleText.text = string.Empty;
		detailText.text = string.Empty;
		piyokoStamp.gameObject.SetActive (false);
		okButton.SetActive(false);
		StartCoroutine(StartAnim(tips));
		TipsState tipsState = new TipsState ();
		tipsState.id = tips.id;
		StorageManagerFacade.Instance.Put (tipsState);
	}

	public void OkButton() {
		if(onOk != null) {
			onOk();
		}
		fade.DOFade (1f, .3f);
		// The delay equals the fade length, so the panel is destroyed only once the fade has
		// finished.
		Invoke("FinishTips", .3f);
	}

	private void FinishTips() {
		Destroy (this.gameObject);
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
		EffectManager.Instance.EnableClick();
	}

	IEnumerator StartAnim(Tips tips) {
		force.transform.SetLocalPositionY(1500f);
		force.transform.DOLocalMoveY(4000f, 2f).SetEase(Ease.OutQuart);
		okButton.transform.SetLocalScaleY(0f);
		GetComponentInChildren<Fugaku.Deformer> ().enabled = true;
		GetComponentInChildren<Fugaku.Subdivide> ().enabled = true;

		piyokoStamp.sprite = Resources.Load<Sprite>("Sprite/Stamp/Stamp" + tips.id);
		// A zero-length fade makes the stamp transparent at once, so it can fade in from nothing
		// later.
		piyokoStamp.DOFade (0f, 0f);
		yield return new WaitForSeconds (0.5f);
		SoundManagerFacede.Instance.PlayEffect ("SfxPlace");
		yield return new WaitForSeconds (0.5f);
		piyokoStamp.gameObject.SetActive (true);
		piyokoStamp.DOFade (1f, 0.5f);
		titleText.text = tips.title;
		titleText.GetComponent<TypefaceAnimator> ().Play ();
		yield return new WaitForSeconds (1.3f);
		okButton.SetActive(true);
		okButton.transform.DOScaleY (1f, 0.5f);
		GetComponentInChildren<Fugaku.Deformer> ().enabled = false;
		GetComponentInChildren<Fugaku.Subdivide> ().enabled = false;
		Destroy (force);
		detailText.text = tips.detail;
		detailText.GetComponent<TypefaceAnimator> ().Play ();
		okButton.SetActive(true);
	}
}
