/*
 * Runs the event gacha popup. It shows tickets, pulls left until the fixed reward, a rate text,
 * and a rotating showcase of rare cards. Set supplies the theme and the gachaFixed period, then
 * sorts the showcase and starts AutoReflesh, which swaps the card every refreshTime seconds. The
 * pull buttons ask for confirmation and then pass UpdateView to GachaProsess as a callback, so the
 * counters refresh after a pull.
 */
using UnityEngine;
using System.Collections.Generic;
public class PopUpTGEventGachaController : UnityEngine.MonoBehaviour
{
	public UnityEngine.TextMesh monzetRatio;
	public UnityEngine.TextMesh untilFixedGachaText;
	public UnityEngine.TextMesh ticketText;
	public IxdaLixPart anchorCard;
	
	private int gachaFixed;
	
	public float refreshTime = 5.0f;
	
	public List<Card> rareCardList;
	int eventId;
	int index;
	
	
	void Start()
	{
		UpdateView();
	}
	
	void UpdateCard()
	{
		anchorCard.part.GetComponent<PartCardController>().Show(rareCardList[index]);
		// cacheのロード数を減らすため、ここの時点でアンロードしておく。
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadUnUseCard(10, 5);
	}
	
	/// <summary>
	/// Restarts itself after each step, so one call keeps the showcase rotating for the life of the
	/// object. index wraps to 0 after the last card.
	/// </summary>
	System.Collections.IEnumerator AutoReflesh()
	{
		yield return new WaitForSeconds(refreshTime);
		index +=1;
		if(rareCardList.Count <= index) index = 0;
		
		UpdateCard();
		
		StartCoroutine(AutoReflesh());
	}
	
	public void Set(int themeId, int gachaFixed)
	{
		this.gachaFixed = gachaFixed;
		eventId = themeId;
		
		rareCardList = CardDao.GetInst().GetCardForEventCommonOver(4);
		// Cards of the same stage sort by rarity, highest first. Otherwise the theme's stage comes
		// before other stages, and the remaining pairs sort by rarity. For example, a rare-4 theme
		// card precedes an unrelated rare-5 card.
		rareCardList.Sort((x, y) => {
				// theme belonging first
				if(x.stageId == y.stageId)return y.rare - x.rare;
				if(x.stageId == themeId) return -1;
				if(y.stageId == themeId) return 1;
				return y.rare - x.rare;
			}
		);
		
		UpdateCard();
		StartCoroutine(AutoReflesh());
	}
	
	public void ButtonShrine()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		if(GameFlagDao.GetInst().boughtShrineDeckAdd5)SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine").GetComponent<PopUpShrineController>().SetPage(3);
		else SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine").GetComponent<PopUpShrineController>().SetPage(2);
	}
	
	public void ButtonClose()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		// After the pop, refreshes the popup at index 0 of nowShownPopUp, which is read as the
		// event top screen.
		SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp[0].GetComponent<PopUpTGEventTopController>().UpdateGachaView();
	}
	
	public void UpdateView()
	{
		int gachaCount = IxdaLixPlayerPrefs.GetInt("PK_TGE_GACHATRY", 0);
		int ticket =	IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
		// Pulls left until the fixed reward, from 1 to gachaFixed. With gachaFixed 10, 23 tries
		// gives 10 - 3 = 7, and 20 tries gives 10.
		int untilCount = gachaFixed-(gachaCount%gachaFixed);
		
		untilFixedGachaText.text = untilCount+"\n回";
		ticketText.text = ticket.ToString();
		// The rate text is ten times higher on the last pull before the fixed reward, and the
		// lucky purchase flag doubles it.
		if(untilCount == 1)
		{
			if(GameFlagDao.GetInst().boughtShrineLetteryLucky)monzetRatio.text = "20\n%";
			else monzetRatio.text = "10\n%";
		}
		else
		{
			if(GameFlagDao.GetInst().boughtShrineLetteryLucky)monzetRatio.text = "2\n%";
			else monzetRatio.text = "1\n%";
		}
	}
	
	public void Button1()
	{
		var dialog = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTGEventGacha").GetComponent<ConfirmCommon>();
		// The current ticket count is shown as the dialog note.
		dialog.SetNote(ticketText.text);
		dialog.SetTitle("チケット５枚で\nイベントガチャを１回まわす？");
		dialog.onYes = ()=>
		{
			GachaProsess.TicketGacha1(eventId, gachaFixed, UpdateView);
		};
	}
	
	public void Button10()
	{
		var dialog = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTGEventGacha").GetComponent<ConfirmCommon>();
		dialog.SetNote(ticketText.text);
		dialog.SetTitle("チケット４０枚で\nイベントガチャを１０回まわす？");

		dialog.onYes = ()=>
		{
			GachaProsess.TicketGacha10(eventId, gachaFixed, UpdateView);
		};
	}
	
	public void ButtonTicket()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTicketShop");
	}
}
