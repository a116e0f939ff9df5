/*
 * Shows one card as an icon made of four child sprites, and opens a character detail popup on
 * click. Show takes the card at its index from the shared lists and passes its id, attribute,
 * rarity, form and new flag to ShowCard; a null card clears the icon. The character sprite loads
 * asynchronously. The stored index and id list are what OnClick gives to the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartIconGacha : IxdaLixPartableBehaviour<MonoBehaviour>
{
	SpriteRenderer back;
	SpriteRenderer charactor;
	SpriteRenderer frame;
	SpriteRenderer rank;
	
	Card card;
	
	public GameObject newLabel;
	int nowIndex;
	
	List<int> cardOnHandIdList;

	void Awake()
	{
		// Child renderers are looked up by name once, so Show must run after Awake.
		back = transform.FindChild("PartIconBack").gameObject.GetComponent<SpriteRenderer>();
		charactor = transform.FindChild("PartIconCharactor").GetComponent<SpriteRenderer>();
		frame = transform.FindChild("PartIconFrame").GetComponent<SpriteRenderer>();
		rank = transform.FindChild("PartIconRank").GetComponent<SpriteRenderer>();
	}
	
	public void Show(int nowIndex, List<int> cardOnHandIdList, List<Card> cardList, List<bool> newList)
	{
		this.nowIndex = nowIndex;
		this.card = cardList[nowIndex];
		this.cardOnHandIdList = cardOnHandIdList;
		
		// A null entry is shown as an empty icon with the new label hidden.
		if (card == null) {
			ShowCard(0, 0, 0, 0, false);
		} else {
			ShowCard(card.id, card.attribute, card.rare, card.nowForm, newList[nowIndex]);	
		}
	}
	
	public void ShowCard(int cardId, int attribute, int rare, int nowForm, bool isNew)
	{
		newLabel.SetActive(isNew);

		// Card id 0 clears the back, frame and character sprites and returns, while the rank
		// sprite keeps its old value.
		if(cardId == 0) {
			charactor.sprite = null;
			back.sprite = null;
			frame.sprite = null;
			return;
		}
		
		back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconBack, attribute.ToString());
		frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconFrame, attribute.ToString());
		rank.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconRare, rare.ToString());

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Icon, "Icon" + cardId.ToString(), delegate(Sprite sprite)
        {
            // The loaded sprite is applied only when it is non-null and named for the requested
            // id, for example "Icon12" for card id 12.
            if (sprite != null && cardId != 0 && sprite.name == "Icon" + cardId.ToString())
            {
                charactor.sprite = sprite;
            }
        });
	}
	
	void OnClick()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
		
		var popup = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true);
		// The popup receives this icon's index and the full id list.
		popup.GetComponent<PopUpCharactorDetailController>().SetCardOnHandIdList(nowIndex, cardOnHandIdList);
	}
}
