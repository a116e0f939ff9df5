/*
 * Shows a row of up to seven obtained cards. ShowGetCard fills the slots with hidden icons and
 * stores the card list. The ShowStart coroutine then reveals the slots one by one, half a second
 * apart, with a particle, a sound, and a "LabelNew" tag for cards that have no entry in
 * GetCardRecordDao. The PartIconAnchor handlers open a detail popup for the tapped slot using the
 * same stored list. ShowGetCard must run before ShowStart, because ShowStart reads getCardList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CardGroupController : MonoBehaviour
{
    /// <summary>
    /// Slot objects, taken from the first seven children in Awake; slot i shows getCardList[i].
    /// </summary>
    private GameObject[] cardIonsArray;
    private List<CardOnHand> getCardList;

    void Awake()
    {
        // This transform needs at least seven children, or GetChild fails.
        cardIonsArray = new GameObject[7];
        for (int i = 0; i < cardIonsArray.Length; i++)
        {
            cardIonsArray[i] = transform.GetChild(i).gameObject;
        }
    }
    
    public IEnumerator ShowStart()
    {
        for(int i =0;i < cardIonsArray.Length;i++)
        {
            // The wait comes before each slot, empty ones included, so the loop always lasts about
            // 3.5 seconds. With three cards, the last one appears at 1.5 seconds and the loop
            // keeps waiting 2 more seconds.
            yield return new WaitForSeconds(0.5f);
            // Slots past the end of the list, or holding null, stay hidden. The icon id is set
            // again here before its renderers are switched on.
            if (i < getCardList.Count && getCardList[i] != null)
            {
                cardIonsArray[i].GetPartCompornent<PartIconController>().ShowCardById(getCardList[i].cardId);
                cardIonsArray[i].SetAllChildRendererEnable(true);
                // No record for this card id marks a first acquisition, so a "LabelNew" tag is
                // placed at a fixed offset on the slot and faded by TweenFacade.
                if (GetCardRecordDao.GetInst().Get(getCardList[i].cardId) == null)
                {
                    var eff_new = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew",cardIonsArray[i]);
                    eff_new.transform.SetLocalPositionX(-30);
                    eff_new.transform.SetLocalPositionY(70);
                    eff_new.transform.SetLocalPositionZ(-21);
                    TweenFacade.FadeTo(eff_new, 1, 1);
                }
                var showEff = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("Effect/GetCardParticle", cardIonsArray[i]);
                showEff.transform.localPosition = new Vector3(60, 60, -50);
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSell");
            }
        }
    }

    public void ShowGetCard(List<CardOnHand> getCardList)
    {
        if (getCardList == null)
        {
            Debug.Log("getCardList is null. should list[0]");
            return;
        }

        //いったんすべて黒い四角に
        for (int i = 0; i < cardIonsArray.Length; i++)
        {
            // Renderers are turned off for every slot, so cards stay unseen until ShowStart
            // enables them one at a time.
            cardIonsArray[i].SetAllChildRendererEnable(false);
            if (i < getCardList.Count)
            {
                // Slots within the list count get a PartIconCard prefab at local z 1 and double
                // scale. Slots beyond the count are deactivated entirely.
                GameObject partIconCard = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PartIconCard", cardIonsArray[i]);
                partIconCard.transform.localPosition = new Vector3(0, 0, 1);
                partIconCard.transform.localScale = new Vector3(2,2,1);
                cardIonsArray[i].SetActive(true);
            }
            else
            {
                cardIonsArray[i].SetActive(false);
            }
        }
        // Kept for ShowStart and for the detail popups opened by the anchor handlers.
        this.getCardList = getCardList;
        for (int i = 0; i < getCardList.Count; i++)
        {
            CardOnHand card = getCardList[i];
            if (card != null)
            {
                // Null entries are skipped and leave that slot's icon as it was.
                cardIonsArray[i].GetPartCompornent<PartIconController>().ShowCardById(card.cardId);
            }
        }
    }
    


    /// <summary>
    /// Each PartIconAnchorN opens the character detail popup without animation and passes the whole
    /// stored list with slot index N-1.
    /// </summary>
    public void PartIconAnchor1()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(0, getCardList);
    }

    public void PartIconAnchor2()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(1, getCardList);
    }

    public void PartIconAnchor3()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(2, getCardList);
    }

    public void PartIconAnchor4()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(3, getCardList);
    }

    public void PartIconAnchor5()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(4, getCardList);
    }

    public void PartIconAnchor6()
    {
        GameObject popUpCharactorDetail = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail");
        popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().SetCardOnHandList(5, getCardList);
    }

}
