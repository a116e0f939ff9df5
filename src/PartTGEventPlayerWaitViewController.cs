/*
 * Drives one player slot on a waiting screen that toggles between a filled card (showGroup) and a
 * placeholder (hideGroup) with animated waiting text. Show and Hide slide the card horizontally,
 * and SetNo picks the side: even numbers use -720 and odd numbers 720, so SetNo should be called
 * first. UpdateView fills name, rank and leader icon from the current TagPlayerModel. ShowMessage
 * and ShowReaderMark add short animations on top.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PartTGEventPlayerWaitViewController : UnityEngine.MonoBehaviour
{
	public UnityEngine.TextMesh playerNameText;
	public IxdaLixPart iconLeader;
	public UnityEngine.TextMesh messageText;
	
	private TagPlayerModel model;
	public UnityEngine.GameObject readerMark;
	public UnityEngine.GameObject showGroup;
	public UnityEngine.GameObject hideGroup;
	public UnityEngine.TextMesh waitingText;
	public UnityEngine.TextMesh costText;
	public bool hasPlayer = false;
	private int no;
	
	/// <summary>
	/// Every slot starts in the placeholder state.
	/// </summary>
	private void Awake()
	{
		if(hideGroup != null) hideGroup.SetActive(true);
		showGroup.SetActive(false);
	}
	
	/// <summary>
	/// A visible card slides off over 0.5 s, and after one second the groups swap and the waiting
	/// text starts. Otherwise only the placeholder is switched on.
	/// </summary>
	public void Hide()
	{
		if(showGroup.activeSelf)
		{
			if(no%2==0)showGroup.transform.DOLocalMoveX(-720, 0.5f);
			else showGroup.transform.DOLocalMoveX(720, 0.5f);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
			CoroutineCommon.CallWaitForSeconds(1,
				()=>{
					hideGroup.SetActive(true);
					showGroup.SetActive(false);
					StartCoroutine(WaitingTextCoroutine());
				}
			);
		}
		else
		{
			hideGroup.SetActive(true);
			StartCoroutine(WaitingTextCoroutine());
		}
	}
	
	private void OnDestroy()
	{
		// Stops CoroutineCommon's coroutines, the helper that schedules this view's delayed
		// callbacks.
		CoroutineCommon.StopAllCoroutine();
	}
	
	IEnumerator WaitingTextCoroutine()
	{
		int index = 0;
		// The loop ends once Show deactivates hideGroup. The text cycles through four frames, one
		// every half second, with index 3 wrapping back to 0.
		while(hideGroup.activeSelf)
		{
			switch(index)
			{
				case 0:
					waitingText.text = "受付中";
					break;
				case 1:
					waitingText.text = "受付中.";
					break;
				case 2:
					waitingText.text = "受付中..";
					break;
				case 3:
					waitingText.text = "受付中...";
					break;
			}
			index++;
			if(index > 3)index = 0;
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void SetNo(int no)
	{
		this.no = no;
	}
	
	public void Show(TagPlayerModel model, int costLimit = 0, bool isReady = false)
	{
		// Slides in only when coming from the placeholder. The card is first placed off-screen,
		// and the tween to 0 starts one frame after activation.
		if(hideGroup.activeSelf)
		{
			showGroup.SetActive(true);
			if (no % 2 == 0) showGroup.transform.SetLocalPositionX(-720);
			else showGroup.transform.SetLocalPositionX(720);
			CoroutineCommon.CallWaitForOneFrame(
				()=>{
					showGroup.transform.DOLocalMoveX(0, 0.5f);
				}
			);
			CoroutineCommon.CallWaitForSeconds(0.5f,
				()=>{
					SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
				}
			);
		}
		
		// Deactivating hideGroup also ends WaitingTextCoroutine at its next check.
		hideGroup.SetActive(false);
		this.model = model;
		
		UpdateView();
	}

	public void ShowTGAllocation(TagPlayerModel model, int costLimit = 0, bool isReady = false)
	{
		this.model = model;
		showGroup.SetActive(true);
		
		
		UpdateView();
	}
	
	void UpdateView()
	{
		// A name over six characters is cut to five plus an ellipsis; for example, a
		// seven-character name shows its first five.
		if(model.playerName.Length > 6)playerNameText.text = model.playerName.Substring(0, 5) + "...";	
		else playerNameText.text = model.playerName;
		// Integer division: playerLevel 2500 passes 2.
		costText.text = "Rank " + TGEventUtil.GetRankText(model.playerLevel/1000);
		iconLeader.part.GetComponent<PartIconController>().Show(CardDao.GetInst().Get(model.leaderIcon));
		
	}	
	
	public void ShowMessage(string message)
	{
		
		var anim = messageText.transform.parent.gameObject.GetComponent<UnityEngine.Animator>();
		
			// Outside the Waiting state a message is still playing, so the animator is rebound and
			// the message restarted. Otherwise the trigger starts it normally.
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("Waiting") == false)
			{
				// inanimだったらアニメーションはリセットしておく
				messageText.text = message;
				anim.Rebind();
				anim.Play("AnimationMessage");
			}
			else
			{
				messageText.text = message;
				anim.SetTrigger("Anim");
			}

		CoroutineCommon.CallWaitForSeconds(0.5f, () => {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
		});
	}
	
	public void ShowReaderMark()
	{
		readerMark.SetActive(true);
		// Y scale starts at zero so the mark grows vertically when scaled back up.
		readerMark.transform.SetLocalScaleY(0);
		TweenFacade.ScaleXYTo(readerMark, 1, 1, 1);
	}
	
	public bool IsSameID(string id)
	{
		// Returns false when no model has been assigned yet.
		if(model == null)return false;
		if(id == model.playerId)return true;
		return false;
	}
}
