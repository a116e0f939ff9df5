/*
 * Pages through two or three sets of comment strings shown in record parts, and slides the panel
 * in and out vertically. Show and Hide share isMoving and isHide: each returns early while a tween
 * runs or when the panel is already in the target state, and MoveFinish clears isMoving when the
 * tween calls back. SendText forwards a message, hides the panel and also passes the message to
 * the current screen.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class PopupTagCommentController : MonoBehaviour, ISendText {

	public bool isMoving;

	public bool isHide = true;

	public IxdaLixPart[] comentRecordArray;

	List<string[]> commentList;

	int nowIndex = 0;

	/// <summary>
	/// SetComment
	/// </summary>
	public void SetComment(string[] before, string[] center, string[] after){
		nowIndex = 0;
		commentList = new List<string[]>();
		commentList.Add(before);
		commentList.Add(center);
		if (after != null) {
			commentList.Add(after);
		}
		UpdateView ();
	}

	static Action<bool> bfq;

	public void ButtonNext(){
		if (commentList == null) {
			return;
			
		}
		nowIndex += 1;
		// Wraps past the last page back to the first; with three pages, index 2 plus one becomes
		// 0.
		if (nowIndex >= commentList.Count) {
			nowIndex = 0;
			
		}

		UpdateView ();

	}

	public void ButtonBack(){

		if (commentList == null) {
			return;
			
		}

		nowIndex -= 1;
		if (nowIndex < 0) {
			nowIndex = commentList.Count-1;
			
		}
		
		UpdateView ();

	}
	void UpdateView(){

		int serihuIndex = 0;
		foreach (IxdaLixPart serihuTextPart in comentRecordArray) {

			// Part i shows element i of the current page, so every page array needs at least as
			// many entries as comentRecordArray has parts.
			serihuTextPart.part.GetComponent<PartTagCommentRecord>().ShowComment(commentList[nowIndex][serihuIndex]);


			serihuIndex += 1;
		}

	}

	public void Show(float spped = 0.1f){
		
		if (isMoving) {
			return;
		}
		if (!isHide) {
			return;
		}
		isMoving = true;
		iTween.Stop(this.gameObject);

		
		// Starts 539 units below and tweens up by 539 to rest at local Y 0, the position Hide
		// starts from.
		this.transform.SetLocalPositionY (-539.0f);
		
		TweenFacade.MoveXYBy (this.gameObject, spped, 0f, 539f,  this.gameObject, "MoveFinish");
		
		isHide = false;
	}
	
	public void Hide(float spped = 0.1f){
		
		if (isMoving) {
			return;
		}
		if (isHide) {
			return;
		}
		isMoving = true;
		iTween.Stop(this.gameObject);

		this.transform.SetLocalPositionY (0f);
		
		TweenFacade.MoveXYBy (this.gameObject, spped, 0f, -539f,  this.gameObject, "MoveFinish");
		
		isHide = true;
	}	
	
	void MoveFinish(){
		isMoving = false;
	}
	
	
	#region ISendText implementation

	public void SendText (string message)
	{

		SingletonMonoBehaviour<MoTagClientController>.Instance.SendMessageToS(message,(result) =>{
			if(result == false){
				return;
			}

			
			} );
		//自分宛てに
		Hide(0.1f);
		ITagMessageRecievable screen = (ITagMessageRecievable)SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren(typeof(ITagMessageRecievable));
		// Hands the message to the screen under this player's ID.
		screen.RecieveMessage(message, PhotonNetwork.player.ID.ToString());
	}

	#endregion

	public void CloseButton(){
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect (Param.EffectSfx.SfxOkomove.ToString ());
		
		if(isHide){
			Show();
		}else{
			Hide();
		}
		
	}

}
