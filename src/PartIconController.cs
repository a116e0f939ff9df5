/*
 * Shows a card as an icon built from four child sprite renderers that Awake finds by name. The
 * background and frame are chosen by attribute, the rank by rarity, and the character image is
 * loaded asynchronously. nowCardId tracks the card most recently requested, so late loads for an
 * earlier card are dropped. Card id 0 means an empty icon.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ユニット表示を制御するクラス
/// </summary>
public class PartIconController : IxdaLixPartableBehaviour<MonoBehaviour> {
	private SpriteRenderer back;
	private SpriteRenderer charactor;
	private SpriteRenderer frame;
	private SpriteRenderer rank;

	public GameObject character;

	private int nowCardId;

	/// <summary>
	/// スプライトリソース初期化.
	/// </summary>
	private void Awake() {
		back = transform.FindChild("PartIconBack").gameObject.GetComponent<SpriteRenderer>();
		charactor = transform.FindChild("PartIconCharactor").GetComponent<SpriteRenderer>();
		frame = transform.FindChild("PartIconFrame").GetComponent<SpriteRenderer>();
		rank = transform.FindChild("PartIconRank").GetComponent<SpriteRenderer>();

		charactor.sprite = null;
		back.sprite = null;
		frame.sprite = null;
		rank.sprite = null;
	}

	public void ShowCard(
		int cardId,
		int attribute,
		int rare,
		int nowForm,
		int maxForm) {

		nowCardId = cardId;

		if(cardId == 0) {
			charactor.sprite = null;
			back.sprite = null;
			frame.sprite = null;
			rank.sprite = null;
			return;
		} else {
			back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconBack, attribute + string.Empty);
			frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconFrame, attribute + string.Empty);
			rank.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.IconRare, rare + string.Empty);
			// Clears the old image first so the previous card is not shown while the new one
			// loads.
			charactor.sprite = null;
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(
				EnumSpriteType.Icon,
				"Icon" + cardId,
				(sprite)=> {
					// The callback may arrive after another ShowCard call, so it applies the
					// sprite only if the name matches and nowCardId still equals this call's id.
					// Example: ShowCard(12) followed by ShowCard(0) before the load ends leaves
					// nowCardId at 0, so Icon12 is discarded.
					if(sprite != null 
					   && cardId != 0
					   && sprite.name == ("Icon" + cardId)
					   && nowCardId == cardId) {
						charactor.sprite = sprite;
					}
			});
		}
	}

	public void Show(Card card) {
		if(card == null) {
			ShowCard(0, 0, 0, 0, 0);
		} else {
			ShowCard(card.id, card.attribute, card.rare, card.nowForm, card.maxForm);
		}
	}

	public void ShowCardById(int cardId) {
		Card card = CardDao.GetInst().GetAttributeAndRareAndForm(cardId);
		if(card == null) {
			// A card without a database row still shows its icon image, with the attribute 7 and
			// rarity 4 sprites as a fallback.
			ShowCard(cardId, 7, 4, 1, 1);
		} else {
			ShowCard(cardId, card.attribute, card.rare, card.nowForm, card.maxForm);
		}
	}

	/// <summary>
	/// Starts Flash by name, so the shine plays on character after a half-second wait; FlashSoon
	/// plays it immediately.
	/// </summary>
	public void ShaderShine() {
		StartCoroutine("Flash");
	}

	private IEnumerator Flash() {
		yield return new WaitForSeconds(0.5f);
		character.GetComponent<IconShine>().FlashSprite(true);
	}

	public void FlashSoon() {
		character.GetComponent<IconShine>().FlashSprite(true);
	}

	private void OnDestroy() {
		if(nowCardId != 0 && SingletonMonoBehaviour<SpriteFactoryFacade>.HasInstance()) {
			nowCardId = 0;
		}
	}
}
