/*
 * Asks before playing a reward video, with a checkbox to skip the question next time for a given
 * id. SetTitle stores the id and yes action, and when a skip preference for that id is already set
 * it presses OK at once, dismissing the popup and running the action.
 */
using UnityEngine;
using System;

public class ConfirmVideoRewardController : MonoBehaviour {
	//delegates
	public TextMesh titleText;
	public TextMesh noteText;
    public Action onNo;
	public SpriteRenderer checkbox;
	public Sprite onSprite;
	public Sprite offSprite;
	private bool needSkip;
	private string id;
	private bool needDismiss = true;
	private Action onYes;

	public void DontDismiss() {
		needDismiss = false;
	}

	public void SetTitle(string title, string id, Action onYes)
	{
		titleText.text = title;

		this.id = id;
		this.needSkip = false;
		this.onYes = onYes;

		// SetTitle clears needSkip first, so the checkbox state from an earlier call does not
		// carry over.
		bool videoSkip = IxdaLixUtil.GetBool ("PRE_KEY_VIDEOSKIP_" + this.id, false);
		if (videoSkip) {
			ButtonOk ();
		}
	}

	public void SetNote(string note)
	{
		noteText.text = note;
		var breaker = noteText.GetComponent<EasyTextMeshAutoBreaker>();
		if (breaker != null) 
		{
			breaker.AutoBreak ();
		}
	}

	public void ButtonOk ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onYes != null) {
			onYes();
		}

		// The skip preference is written only when OK is pressed while the box is checked, under
		// the fixed prefix plus the id.
		if (this.needSkip) {
			IxdaLixUtil.SetBool ("PRE_KEY_VIDEOSKIP_" + this.id, true);
		}
	}

	public void ButtonNo ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onNo != null) {
			onNo();
		}
	}
	
	/// <summary>
	/// Each press flips needSkip and swaps the checkbox sprite to match.
	/// </summary>
	public void ButtonCheck() {
		if (this.needSkip) {
			this.needSkip = false;
			checkbox.sprite = offSprite;
		} else {
			checkbox.sprite = onSprite;
			this.needSkip = true;
		}
	}
}
