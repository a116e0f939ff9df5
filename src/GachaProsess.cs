/*
 * Runs the game's gacha and lottery draws as static entry points. Most of them first check the
 * chocolate, cookie or ticket balance, then pick cards through GachaLogic or CardDao and pass them
 * to DownLoadCard with a closure that does the rest. That closure checks whether each card is new,
 * adds it to the hand through CardOnHandDao, saves ScreenManager (and often PopUpManager) state,
 * opens the result screen, and then charges the price and logs analytics and achievements.
 * DownLoadCard calls the closure right after it starts any missing sprite downloads. The
 * money-paid clear-special draw is split over two calls that share the static specialCard and
 * specialClose.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GachaProsess {

	public static int chocogachaCardId = 1;
    public static int[] chocogacha10CardIds = new int[10];
    public static int cookieId = 1;
    /// <summary>
    /// Card ids for the top tier of DrawLottery. One id is picked by a uniform index, and only this
    /// tier keeps track of newness for a follow-up story.
    /// </summary>
    public static int[] lotteryPicUpCardList = new int[] {696, 743, 744, 745, 1203, 1204, 1205, 1206, 1207};


    /// <summary>
    /// ClearSpecialGachaByMoney sets this field and PurchaseClearSpecial reads it. Calling
    /// PurchaseClearSpecial before any money draw throws a NullReferenceException at
    /// specialCard.id.
    /// </summary>
    private static Card specialCard;
	private static DelegateList.OnClose specialClose;

    /// <summary>
    /// Draws one card for the province at 5 chocolate. If the balance is short, it shows the
    /// lack-of-chocolate confirm, passes it close and the source tag, and draws nothing.
    /// </summary>
    public static void LocalGacha(EnumProvince province, DelegateList.OnClose close){
		int price = 5;
		if(!UserInfoDao.GetInst().HasEnoughChocolate(price)){
			GameObject confirmLackOfChocolate = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().close = close;
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("LocalGacha");
			return;
		}
		
		Card card = GachaLogic.GetLocalGacha(province);
		// Runs from inside DownLoadCard. The chocolate is charged only here, after the card has
		// been granted and the result screen requested.
		DelegateList.OnFinish gachaAfterDownload = ()=>{
			bool isNew = false;
			// The record lookup runs before GetNewCard, so the flag reflects the collection as it
			// stood before this draw.
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaOther>().ShowGachaOther(card, cardOnHandId, isNew);
				screen.GetComponent<GachaOther>().close = close;
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaLocal", onShowFinish);
			AchievementStateDao.GetInst().CountUp(9, 1);
			UserInfoDao.GetInst().ConsumeChocolate(price, "GachaLocal");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ChocolateGacha", province.ToString(), -price);
		};
		DownLoadCard(new List<Card>{card}, gachaAfterDownload);
	}

	/// <summary>
	/// Pick-up draw for 5 chocolate through GetChocolateGacha(picUpCard). Unlike LocalGacha, the
	/// lack-of-chocolate confirm gets no close callback.
	/// </summary>
	public static void ChocolateGacha(Card picUpCard){
		int price = 5;
		if(!UserInfoDao.GetInst().HasEnoughChocolate(price)){
			GameObject confirmLackOfChocolate = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("ChocolateGacha");
			return;
		}

		Card card = GachaLogic.GetChocolateGacha(picUpCard);
		DelegateList.OnFinish gachaAfterDownload = ()=>{
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco05>().ShowChoco05Anim(card, cardOnHandId, isNew);
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco5", onShowFinish);
			AchievementStateDao.GetInst().CountUp(9, 1);
			UserInfoDao.GetInst().ConsumeChocolate(price, "GachaChoco");
			// This reads picUpCard.id, so a null picUpCard throws here.
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ChocolateGacha", "PicUpCard_"+picUpCard.id, -price );
		};
		DownLoadCard(new List<Card>{card}, gachaAfterDownload);
		// These analytics calls sit outside the closure and run after DownLoadCard returns.
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Gacha(5, "choco1");
		FirebaseAnalyticsWrapper101.EventCustom ("EventGachaChoco");
	}
	
	/// <summary>
	/// Second half of the money flow. It grants specialCard and hands specialClose to the result
	/// screen. It charges nothing itself, because the purchase popup opened by
	/// ClearSpecialGachaByMoney stands in for the price.
	/// </summary>
	public static void PurchaseClearSpecial(){
		bool isNew = false;
		if(GetCardRecordDao.GetInst().Get(specialCard.id)==null){
			isNew = true;
		}
		int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(specialCard.id, 1, 0);
		ScreenManager.OnShowFinish onShowFinish = (screen)=>{
			PerformanceManager.ChangeHighPerformance();
			screen.GetComponent<GachaOther>().ShowGachaOther(specialCard, cardOnHandId, isNew);
			screen.GetComponent<GachaOther>().close = specialClose;
		};
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaClearSpecial", onShowFinish);
		AchievementStateDao.GetInst().CountUp(9, 1);
	}

	/// <summary>
	/// Stores close and a newly drawn special card in the static fields, then opens the gacha_clear
	/// purchase popup, tagged with fromInfo, from the download callback. A second call before the
	/// purchase completes overwrites both fields.
	/// </summary>
	public static void ClearSpecialGachaByMoney(DelegateList.OnClose close, string fromInfo){
		specialClose = close;
		specialCard = GachaLogic.GetClearSpecialGacha();

		DelegateList.OnFinish gachaAfterDownload = ()=>{
			PurchaseManager.GetInst().OpenPurchasePopUp("gacha_clear", fromInfo);

		};
		DownLoadCard(new List<Card>{specialCard}, gachaAfterDownload);

		// Any exception from the two analytics calls is caught and dropped. By this point the
		// popup has already been opened by the synchronous callback.
		try{
			SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Gacha(5, "specialM");  
			FirebaseAnalyticsWrapper101.EventCustom("EventGachaClearSpecialMoney");
		}catch(Exception){

		}
	}

	/// <summary>
	/// Special draw paid with 5 chocolate. It grants and shows the card the same way as
	/// PurchaseClearSpecial but passes its own close.
	/// </summary>
	public static void ClearSpecialGachaByChoco(DelegateList.OnClose close){
		int price = 5;
		if(!UserInfoDao.GetInst().HasEnoughChocolate(price)){
			// PopUpManager state is saved before the confirm appears, so that the confirm's close
			// handler can dismiss every popup and Pop back to this saved state.
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			GameObject confirmLackOfChocolate = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("ClearSpecialGachaByChoco");
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().close = ()=>{
				SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
				SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			};
			return;
		}

		Card card = GachaLogic.GetClearSpecialGacha();
		DelegateList.OnFinish gachaAfterDownload = ()=>{
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaOther>().ShowGachaOther(card, cardOnHandId, isNew);
				screen.GetComponent<GachaOther>().close = close;
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaClearSpecial", onShowFinish);
			AchievementStateDao.GetInst().CountUp(9, 1);
			UserInfoDao.GetInst().ConsumeChocolate(price, "GachaSpecial");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ClearSpecialGacha", ProvinceDao.GetInst().GetReachedStage().ToString(), -price );
			FirebaseAnalyticsWrapper101.EventCustom("EventGachaClearSpecial");
		};
		DownLoadCard(new List<Card>{card}, gachaAfterDownload);

		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Gacha(5, "specialC");

	}
	
	/// <summary>
	/// Draws one card for 5 chocolate, aiming at tagCardId. It counts each paid attempt under
	/// T_GACHACOUNT. If the tag card comes out and its story is not done, the story runs after the
	/// result screen closes. The after callback runs one frame after that close.
	/// </summary>
	public static void TagGacha(int tagCardId, bool isSure, System.Action after, int defRate){
		int price = 5;
		if(!UserInfoDao.GetInst().HasEnoughChocolate(price)){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			return;
		}
		IxdaLixUtil.CountUpPref("T_GACHACOUNT");

		// Sets the rate: 100 when isSure, double defRate when the lucky shrine flag is bought, and
		// defRate otherwise. For example, defRate 15 with the flag gives 30.
		int rate = 0;
		if(isSure){
			rate = 100;
		}else if(GameFlagDao.GetInst().boughtShrineLetteryLucky){
			rate = defRate * 2;
		}else{
			rate = defRate;
		}

		Card card = null;
		// Tried in order: first the tag card at rate, then a stage -8 card through Encount(5f),
		// and otherwise a rank-based pick.
		if(IxdaLixUtil.Encount(rate)){
			card = CardDao.GetInst().Get(tagCardId);
		}else if(IxdaLixUtil.Encount(5f)){
			card = CardDao.GetInst().GetByStageIdByRandom(-8);
		}else{
			// The weights 3, 15, 30 and 52 sum to 100. The returned index plus one picks a case: 1
			// and 2 are rank 7 at rare 5 or 4, while 3 and 4 are rank 6 or rank 5.
			int val = IxdaLixUtil.EncountArray(new float[]{3f, 15f, 30f, 52f})+1;
            switch (val)
            {
                case 1:
                    card = CardDao.GetInst().GetCardByRankRareForGachaFix(7, 5);
                    break;
                case 2:
                    card = CardDao.GetInst().GetCardByRankRareForGachaFix(7, 4);
                    break;
                case 3:
                    card = CardDao.GetInst().GetCardByRankForGacha(6);
                    break;
                case 4:
                    card = CardDao.GetInst().GetCardByRankForGacha(5);
                    break;
            }
		}


		DelegateList.OnFinish gachaAfterDownload = ()=>{
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco05>().ShowChoco05Anim(card, cardOnHandId, isNew);
				// On close, the story starts only for the tag card itself. The screen state is
				// then saved and after is queued whether or not a story started.
				screen.GetComponent<GachaChoco05>().close = ()=>{
					if(card.id == tagCardId && !StoryFlagDao.GetInst().isDone(card.storyId)){
						SingletonMonoBehaviour<PopUpManager>.Instance.Save();
						StoryProsess.StartStory(card.storyId, ()=>{
							SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
                        });
					}
					
					SingletonMonoBehaviour<ScreenManager>.Instance.Save();
					
					// after is deferred by one frame through CoroutineCommon instead of being
					// called inline from the close handler.
					CoroutineCommon.CallWaitForOneFrame(()=>{
						after.Invoke();
					});
				};
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();

			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco5", onShowFinish);

			// The charge happens after the screen is requested. Unlike the other chocolate draws,
			// nothing here is sent to AnalyticsFacade.
			UserInfoDao.GetInst().ConsumeChocolate(price, "TagGacha");
			AchievementStateDao.GetInst().CountUp(9, 1);
			FirebaseAnalyticsWrapper101.EventCustom("TagGachaEvent");
		};
		DownLoadCard(new List<Card>{card}, gachaAfterDownload);
	}
	
	/// <summary>
	/// Event draw paid with tickets held in the PK_TGE_NOWTICKET pref, which must be at least 5.
	/// ChooseCard advances the stored try counter before any ticket is consumed.
	/// </summary>
	public static void TicketGacha1(int eventId, int gachaFixed, System.Action  after){
		int price = 5;
		if(IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0) < price){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfTicket", true);
			return;
		}
		Card card = ChooseCard(eventId, gachaFixed);

		DelegateList.OnFinish gachaAfterDownload = ()=>{
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco05>().ShowChoco05Anim(card, cardOnHandId, isNew);
				screen.GetComponent<GachaChoco05>().close = ()=>{
					// A story starts only when the card has one and its stageId equals the event
					// id. TicketGacha10 checks the same.
					if(card.storyId != 0 && card.stageId == eventId && !StoryFlagDao.GetInst().isDone(card.storyId)){
						SingletonMonoBehaviour<PopUpManager>.Instance.Save();
						StoryProsess.StartStory(card.storyId, ()=>{
							SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
                        });
					}
					
				};
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco5", onShowFinish);

			PopUpTicketShopController.ConsumeTicket(price);
			// after runs straight after ShowScreen. In TagGacha it runs only when the result
			// screen closes.
			after.Invoke();
			FirebaseAnalyticsWrapper101.EventCustom("EventGachaEvent");
		};
		DownLoadCard(new List<Card>{card}, gachaAfterDownload);

	}

	/// <summary>
	/// Picks one event card and updates three prefs: the try counter and the rare-5 counter that it
	/// reads and writes, and the total draw counter.
	/// </summary>
	static Card ChooseCard(int eventId, int gachaFixed){
		int gachaCount = IxdaLixPlayerPrefs.GetInt("PK_TGE_GACHATRY", 0);
		Card card = null;
		// Since % binds tighter than -, this means gachaCount % gachaFixed == gachaFixed - 1. With
		// gachaFixed 10, the counts 9, 19, 29 and so on hit the fixed card, so every tenth draw
		// does. With gachaFixed 1, every draw does. A gachaFixed of 0 throws
		// DivideByZeroException.
		if(gachaFixed-gachaCount % gachaFixed == 1){
			card = GachaLogic.GetTGEventFix(eventId);
		}else if(UnityEngine.Random.Range(0, 2) == 0){
			card = GachaLogic.GetTGEventLimitCard(eventId);
		}else{
			card = GachaLogic.GetTGEventCommonCard(eventId);
		}
		
		// The counter grows after the choice, so the first draw ever sees a count of 0.
		gachaCount ++;
		IxdaLixPlayerPrefs.SetInt("PK_TGE_GACHATRY", gachaCount);

		if(card.rare == 5){
			IxdaLixUtil.CountUpPref("PK_TGE_MONZETSU");
		}
		IxdaLixUtil.CountUpPref("PK_TGE_GACHA");
		return card;
	}


	/// <summary>
	/// Ten event draws for 40 tickets. It needs a balance of at least 40 and shows all ten cards on
	/// one screen. On close it starts at most one unfinished story.
	/// </summary>
	public static void TicketGacha10(int eventId, int gachaFixed, System.Action  after){
		int price = 40;
		if(IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0) < price){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfTicket", true);
			return;
		}

		List<Card> cardList = new List<Card>();
		// Each ChooseCard call advances the try counter, so ten calls move it by 10. With
		// gachaFixed 10, exactly one of the ten lands on the fixed card.
		for(int i=0;i<10;i++){
			Card card = ChooseCard(eventId, gachaFixed);
			cardList.Add(card);
		}

		DelegateList.OnFinish gachaAfterDownload = ()=>{
			List<int> cardOnHandIdList = new List<int>();
			List<bool> newList = new List<bool>();
			for(int i=0;i<cardList.Count;i++){
				// Newness is looked up card by card, just before that card is added to the hand.
				bool isNew = (GetCardRecordDao.GetInst().Get(cardList[i].id)==null);
				newList.Add(isNew);
				int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(cardList[i].id, 1, 0);
				cardOnHandIdList.Add(cardOnHandId);
			}
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco10>().ShowChoco10Anim(cardOnHandIdList, cardList, newList);
				screen.GetComponent<GachaChoco10>().close = ()=>{
					// Cards are checked in draw order, and the break stops after the first card
					// whose story is started.
					foreach(Card card in cardList){
						if(card.storyId != 0 && card.stageId == eventId && !StoryFlagDao.GetInst().isDone(card.storyId)){
							SingletonMonoBehaviour<PopUpManager>.Instance.Save();
							StoryProsess.StartStory(card.storyId, ()=>{
								SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		                        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
		                    });
							break;
						}
					}
				};
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco10", onShowFinish);

			PopUpTicketShopController.ConsumeTicket(price);
			after.Invoke();
			FirebaseAnalyticsWrapper101.EventCustom("EventGachaEvent10");
		};
		DownLoadCard(cardList, gachaAfterDownload);

	}

	/// <summary>
	/// Ten-card draw for 50 chocolate. It also reads picUpCard.id for analytics, so picUpCard must
	/// not be null.
	/// </summary>
	public static void ChocolateGacha10(Card picUpCard){

		int price = 50;
		if(!UserInfoDao.GetInst().HasEnoughChocolate(price)){
			GameObject confirmLackOfChocolate = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			confirmLackOfChocolate.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("ChocolateGacha10");
			return;
		}

		List<Card> cardList = new List<Card>();
		// Only the first slot uses the pick-up logic. The other nine are regular draws with a null
		// pick-up.
		Card card = GachaLogic.GetChocolate10Gacha(picUpCard);
		cardList.Add(card);
        for (int i = 0; i < 9; i++){
            Card card2 = GachaLogic.GetChocolateGacha(null);
            cardList.Add(card2);
        }
        DelegateList.OnFinish gachaAfterDownload = ()=>{
			List<int> cardOnHandIdList = new List<int>();
			List<bool> newList = new List<bool>();
            for (int i = 0; i < cardList.Count; i++)
            {
                bool isNew = (GetCardRecordDao.GetInst().Get(cardList[i].id) ==  null);
                newList.Add(isNew);
                int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(cardList[i].id, 1, 0);
                cardOnHandIdList.Add(cardOnHandId);
            }

            // This bumps achievement counter 18, not counter 9, which the single chocolate draws
            // use.
            AchievementStateDao.GetInst().CountUp(18, 1);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco10>().ShowChoco10Anim(cardOnHandIdList, cardList, newList);
				screen.GetComponent<GachaChoco10>().close = ()=>{
				};
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco10", onShowFinish);

            UserInfoDao.GetInst().ConsumeChocolate(price, "Gacha10");
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ChocolateGacha10", "PicUpCard_"+picUpCard.id, -price );
		};
		DownLoadCard(cardList, gachaAfterDownload);
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Gacha(50, "choco10");
		FirebaseAnalyticsWrapper101.EventCustom ("EventGachaChoco10");

	}
	
	/// <summary>
	/// Same draw and display as ChocolateGacha10, but this method does no balance check and makes
	/// no charge. It also sets no close handler on the result screen.
	/// </summary>
	public static void ChocolateGacha10Once(Card picUpCard){
		
        List<Card> cardList = new List<Card>();
		Card card = GachaLogic.GetChocolate10Gacha(picUpCard);
		cardList.Add(card);
		for (int i = 0; i < 9; i++){
            Card card2 = GachaLogic.GetChocolateGacha(null);
            cardList.Add(card2);
        }
        DelegateList.OnFinish gachaAfterDownload = ()=>{
			List<int> cardOnHandIdList = new List<int>();
			List<bool> newList = new List<bool>();
            for (int i = 0; i < cardList.Count; i++)
            {
                bool isNew = (GetCardRecordDao.GetInst().Get(cardList[i].id) ==  null);
                newList.Add(isNew);
                int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(cardList[i].id, 1, 0);
                cardOnHandIdList.Add(cardOnHandId);
            }
			AchievementStateDao.GetInst().CountUp(18, 1);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaChoco10>().ShowChoco10Anim(cardOnHandIdList, cardList, newList);
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaChoco10", onShowFinish);

        };
		DownLoadCard(cardList, gachaAfterDownload);
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Gacha(50, "choco10Once");
		FirebaseAnalyticsWrapper101.EventCustom ("EventGachaChoco10Once");
	}
	
	/// <summary>
    /// Cookieスーパーガチャ
    /// </summary>
	public static void CookieGachaSuper(DelegateList.OnClose close){
		// Super draw for 30 cookies. If the balance is short, it shows the lack-of-cookie confirm,
		// passes it close, and draws nothing.
		int price = 30;
		if(!UserInfoDao.GetInst().HasEnoughCookie(price)){
			GameObject confirmLackOfCookie = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfCookie", true);
			confirmLackOfCookie.GetComponent<ConfirmLackOfCookieController>().close = close;
			return;
		}
		
		List<Card> cardList = new List<Card>();
		Card card = GachaLogic.GetCookieSuperGacha();
		cardList.Add(card);
		DelegateList.OnFinish gachaAfterDownload = ()=>{
			// The cookies are charged first in the closure, before the card is granted. The
			// chocolate draws charge last.
			UserInfoDao.GetInst().ConsumeCookie(price, "GachaSuper");
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<GachaOther>().ShowGachaOther(card, cardOnHandId, isNew);
				screen.GetComponent<GachaOther>().close = close;
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaCookieSuper", onShowFinish);
			AchievementStateDao.GetInst().CountUp(10, 1);
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("CookieSuperGacha", ProvinceDao.GetInst().GetReachedStage().ToString(), -price );
			FirebaseAnalyticsWrapper101.EventCustom("EventGachaCoockieSuper");

		};
		DownLoadCard(cardList, gachaAfterDownload);
	}
	/// <summary>
	/// Cookieガチャ
	/// </summary>
	public static void CookieGacha(DelegateList.OnClose close){
		// Normal draw for 5 cookies. It shows the result on the ScreenGachaAnim screen through
		// CardGachaController and bumps achievement counter 8.
		int price = 5;
		if(!UserInfoDao.GetInst().HasEnoughCookie(price)){
			GameObject confirmLackOfCookie = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfCookie", true);
			confirmLackOfCookie.GetComponent<ConfirmLackOfCookieController>().close = close;
			return;
		}
		
		List<Card> cardList = new List<Card>();
        Card card = GachaLogic.GetCookieGacha();
		cardList.Add(card);
		DelegateList.OnFinish gachaAfterDownload = ()=>{
			UserInfoDao.GetInst().ConsumeCookie(price, "GachaNormal");
			bool isNew = false;
			if(GetCardRecordDao.GetInst().Get(card.id)==null){
				isNew = true;
			}
			int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
			ScreenManager.OnShowFinish onShowFinish = (screen)=>{
				PerformanceManager.ChangeHighPerformance();
				screen.GetComponent<CardGachaController>().GachaCookieAnim(card, cardOnHandId, isNew);
				screen.GetComponent<CardGachaController>().close = close;
			};
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaAnim", onShowFinish);

			AchievementStateDao.GetInst().CountUp(8, 1);

			FirebaseAnalyticsWrapper101.EventCustom ("EventGachaCoockie");

			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("CookieGacha", ProvinceDao.GetInst().GetReachedStage().ToString(), -price );

		};
		DownLoadCard(cardList, gachaAfterDownload);
	}

	/// <summary>
	/// Builds a card sprite path and an icon sprite path for each card under the storage base path.
	/// It starts a download for each path with no local file, then calls onFinish.
	/// </summary>
	static void DownLoadCard(List<Card> cardList, DelegateList.OnFinish onFinish){
		string dataPath = IxdaLixUtil.GetStorageBasePath();
		// The set removes repeated paths. If a ten-card list draws id 12 twice, at most two paths
		// are queued for it, not four.
		HashSet<string> pathSet = new HashSet<string>();
		for(int i=0;i<cardList.Count;i++){
			string cardPath = dataPath + "/sprite/card/card" + cardList[i].id;
			string iconPath = dataPath + "/sprite/icon/icon" + cardList[i].id;
			if(!IxdaLixUtil.HasFile(cardPath)){
				pathSet.Add(cardPath);
			}
			if(!IxdaLixUtil.HasFile(iconPath)){
				pathSet.Add(iconPath);
			}
		}
		foreach(string path in pathSet){
			// The download callback is empty, so the download result is not passed on from here.
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.DownLoadSpriteCoroutine(path, (arg1, arg2)=>{
				
			});
		}
		// onFinish is called as soon as every download has been started. It does not wait for the
		// downloads to complete.
		onFinish();
	}

    /// <summary>
    /// 御神籤
    /// </summary>
    public static void DrawLottery(){
        // Lottery draw: it picks a tier from 1 to 4 and then a card within that tier. The lucky
        // shrine flag moves one weight point from tier 4 to tier 1.
        int rare = 0;
        if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
        {
            // Lucky weights are 2, 10, 20 and 68, against 1, 10, 20 and 69 otherwise. Both sets
            // sum to 100.
            rare = IxdaLixUtil.EncountArray(new float[] { 2f, 10f, 20f, 68f }) + 1;
        }
        else
        {
            rare = IxdaLixUtil.EncountArray(new float[] { 1f, 10f, 20f, 69f }) + 1;
        }

        int cardId = 0;
		List<int> newCardList = new List<int>();
        switch (rare)
        {
            case 1:
                // Only tier 1 records whether the card is new. Its close handler later uses that
                // record to start the card's story.
                cardId = lotteryPicUpCardList[UnityEngine.Random.Range(0, lotteryPicUpCardList.Length)];
                bool isNew = (GetCardRecordDao.GetInst().Get(cardId) == null);
                if(isNew){
                	newCardList.Add(cardId);
                }
                break;
            case 2:
                int[] cIds = new int[] { 794, 795, 796, 877, 878, 879, 1220, 1221, 1222, 1223, 1224, 1225 };
                cardId = cIds[UnityEngine.Random.Range(0, cIds.Length)];
                break;
            case 3:
                int[] bIds = new int[] { 344, 345, 346, 347, 134 };
                cardId = bIds[UnityEngine.Random.Range(0, bIds.Length)];
                break;
            case 4:
                int[] dIds = new int[] { 133, 152, 153, 154, 155 };
                cardId = dIds[UnityEngine.Random.Range(0, dIds.Length)];
                break;
            // If no tier case matches, cardId stays 0 and that id is passed to CardDao.
            default:
                break;
        }
        Card card = CardDao.GetInst().Get(cardId);
        DelegateList.OnFinish gachaAfterDownload = () =>
        {
            // 5 lottery tickets are consumed here, and no balance check appears in this method.
            UserInfoDao.GetInst().ConsumeLotteryTicket(5, "Gacha");
            int cardOnHandId = CardOnHandDao.GetInst().GetNewCard(card.id, 1, 0);
            ScreenManager.OnShowFinish onShowFinish = (screen) =>
            {
                PerformanceManager.ChangeHighPerformance();
                screen.GetComponent<GachaLottery>().ShowGachaOther(card, rare, cardOnHandId);
                screen.GetComponent<GachaLottery>().close = ()=>{
                	// The story starts only for a new tier-1 card with a non-zero storyId. Unlike
                	// the other flows, no PopUpManager Save or Pop wraps it.
                	if(newCardList.Count != 0){
                		Card newCard = CardDao.GetInst().Get(newCardList[0]);
                		if(newCard.storyId != 0){
							StoryProsess.StartStory(newCard.storyId, ()=>{
								SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
							});
                		}
                	}
                };
            };
            SingletonMonoBehaviour<ScreenManager>.Instance.Save();
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGachaLottery", onShowFinish);
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Lottery", "bra", 5);

			FirebaseAnalyticsWrapper101.EventCustom("EventGachaLottery");
        };
        DownLoadCard(new List<Card>{card}, gachaAfterDownload);
        SingletonMonoBehaviour<MyAnalyticsManager>.Instance.Lottery(5, "lottery");
    }

    

}
