/*
 * Shows the end-of-session results of a tag play. SetStage stores the stage, the cards gained and
 * the defeat counts, and shows the stage name. OnRecieveResult either leaves straight for the
 * trophy screen when results failed, or fills one result view per slot, stamps the fastest players
 * and picks the win or lose sprite and music. ButtonOk later hands the same stored data, plus the
 * fastest flag, to the trophy screen. RecieveMessage and OnPhotonPlayerDisconnected route chat
 * messages and room departures to the slot whose player matches. SetStage must run before the
 * result or button handlers, since they all read the stored fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenTagPlayResultController : MonoBehaviour, ITagMessageRecievable {

	public IxdaLixPart[] recordArray;
	private Stage stage;
	private List<CardOnHand> getCardList;
	private int defeatEnemy;
	private int enemyAmount;
	public TextMesh defeatAmountText;
	public TextMesh stageNameText;
	private bool fastest;
	public SpriteRenderer winOrLose;
	public Sprite win;
	public Sprite lose;
	public TextMesh enemyAmountText;

	/// <summary>
	/// The three phrase sets are handed as-is to the comment popup, which offers them to the player
	/// as choices.
	/// </summary>
	string[] before = new string[] { "GJ!", "Bye♪", "See you", "Again?", "Yeah!", "Wow!", "Nice!", "Great!", "Friend", "Please!", "Thanks", "Eiigo!"};
	string[] after = new string[] { "おつかれ", "おつ!", "もう1回?", "またね~!", "また明日~", "おやす~", "おめでと!", "ありがと!", "頑張った!", "★", "♥", "ﾄｩｯﾄｩﾙ〜" };
	string[] center = new string[] { "(^o^)ﾉｼ", "ﾉｼ", "♪(´▽｀)", "(∩'ω'∩)", "(*´ω`*)", "( ^ω^ )", "", "sorry!", "(>д<;)", "(´･ω･`)", "ｼｮﾎﾞﾝ", "(˘ω˘)ｽﾔｧ" };


	// Use this for initialization
	void Start () {
		// The popup is created as a child of this screen and pushed to a z of -250 so it sits in
		// front of the result views.
		GameObject obj = PrefabFactoryFacade.Instance.Show ("PartTagComment", this.gameObject);
		obj.GetComponent<PopupTagCommentController>().Show(0.1f);
		obj.transform.SetLocalPositionZ (-250f);
		obj.GetComponent<PopupTagCommentController>().SetComment (before, center, after);
	}


	public void SetStage(Stage stage, List<CardOnHand> getCardList, int defeatEnemy, int enemyAmount){
		this.stage = stage;
		this.getCardList = getCardList;
		this.defeatEnemy = defeatEnemy;
		this.enemyAmount = enemyAmount;

		stageNameText.text = stage.nameJp;
	}



	public void OnRecieveResult(bool isSuccess ,List<TagPlayerModel> result)
	{
		// When results could not be fetched, no per-player views are filled and the trophy screen
		// is opened with fastest passed as false.
		if(!isSuccess){
			TagPlayUtil.Disconnect ();
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();

			ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen){
				screen.GetComponent<ScreenTagTrophyController>().Show(stage,getCardList,defeatEnemy,enemyAmount, false);
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagTrophy", onShowFinish);
			return;
		}


		int i = 0;
		int maxScore = 0;

		// Slot i shows result[i]; slots past the end of the results are hidden. For example, 3
		// results and 5 slots show slots 0 to 2 and hide 3 and 4. A slot whose view throws is
		// hidden, and its score is not counted toward maxScore.
		foreach (IxdaLixPart part in recordArray) {
			if(i < result.Count ){
				try
				{
					part.part.GetComponent<TagPlayerResultViewController>().Show (result[i]);
					if(maxScore < result[i].fastest){
						maxScore = result[i].fastest;
					}
					part.part.SetActive(true);
				}
				catch (System.Exception) 
				{
					part.part.SetActive(false);
				}

			}else{
				part.part.SetActive(false);
			}

			i++;
		}


		// Every player tied at the top value is stamped. With fastest values 4, 7 and 7, maxScore
		// is 7, so players 1 and 2 get stamps. The index i2 is used for both result and
		// recordArray, so slots and results must line up.
		for(int i2 = 0; i2 < result.Count ; i2++ ){
			if(maxScore == result[i2].fastest ){
				if(result[i2].playerId == PhotonNetwork.player.ID.ToString()){
					// The local player's fastest flag is kept for ButtonOk to pass on to the
					// trophy screen.
					fastest = true;
				}
				recordArray[i2].part.GetComponent<TagPlayerResultViewController>().ShowStamp();
			}
		}

		defeatAmountText.text = defeatEnemy.ToString ();
		enemyAmountText.text = enemyAmount.ToString ();
		// It counts as a win only when every enemy was defeated. For example, 5 of 5 is a win and
		// 4 of 5 is a loss.
		if (defeatEnemy == enemyAmount) {
			winOrLose.sprite = win;
			winOrLose.GetComponent<WinShineEffect> ().DoFlashRepeat (0.7f);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("AfterBattle");
		} else {
			winOrLose.sprite = lose;
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Story");
		}
	}


	void ButtonShare()
	{
		// The victory or defeat wording of the shared text uses the same all-enemies-defeated test
		// as the result display.
		if(defeatEnemy == enemyAmount){
			EasyShare.Tweet (stage.nameJp + "で勝利！", true, "TagResult", string.Empty);
		}else{
			EasyShare.Tweet (stage.nameJp + "で敗北！", true, "TagResult", string.Empty);
		}
	}


	void ButtonOk()
	{
		TagPlayUtil.Disconnect ();

		ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen){
			screen.GetComponent<ScreenTagTrophyController>().Show(stage, getCardList, defeatEnemy, enemyAmount, fastest);
		};
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagTrophy", onShowFinish);
	}


	public void RecieveMessage(string message, string playerId)
	{
		for (int i = 0; i < recordArray.Length; i++)
		{
			TagPlayerResultViewController view = recordArray [i].part.GetComponent<TagPlayerResultViewController> ();
			if (view.IsSameID(playerId)) {
				view.ShowMessage (message);
			}
		}
	}

	/// <summary>
	/// Player ids are kept as strings in the models and are parsed back to ints to look them up in
	/// the room. Slots with no model are skipped.
	/// </summary>
	private void OnPhotonPlayerDisconnected()
	{
		foreach (IxdaLixPart cp in this.recordArray)
		{
			TagPlayerResultViewController component = cp.part.GetComponent<TagPlayerResultViewController>();
			if (!(component.model == null))
			{
				int id = int.Parse(component.model.playerId);
				if (PhotonPlayer.Find(id) == null)
				{
					component.PlayerLeftRoom();
				}
			}
		}
	}

}
