/*
 * Shows a card on four sprite layers and opens a detail popup when clicked. Show swaps the card in
 * a fixed order: it releases the old card's "Card"+id handle, sets the attribute, back and frame
 * sprites at once from the sprite facade, then marks the new card in use and loads its character
 * art asynchronously. Each UseCard made by Show is matched by an UnUseCard, either on the next
 * Show or in OnDestroy.
 */
using System;
using UnityEngine;

public class PartCardController : IxdaLixPartableBehaviour<MonoBehaviour>
{
		public SpriteRenderer back;
		public SpriteRenderer charactor;
		public SpriteRenderer frame;
		public SpriteRenderer attribute;
		/// <summary>
		/// Card currently shown. It is also the key released on the next Show or on destroy, and
		/// the value the load callback compares against.
		/// </summary>
		Card card;
		/// <summary>
		/// Optional owned-card record. When set, OnClick hands it to the popup instead of the bare
		/// card.
		/// </summary>
		CardOnHand cardOnHand;

		public void Show (Card card, CardOnHand cardOnHand = null)
		{
				this.cardOnHand = cardOnHand;
				// The release must happen before this.card is overwritten, because the old id is
				// needed to build the key.
				if (this.card != null) {
						SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnUseCard ("Card" + this.card.id);
				}
				this.card = card;
				// A null card clears every layer and returns before UseCard, so nothing is left
				// marked in use.
				if (card == null) {
						charactor.sprite = null;
						back.sprite = null;
						frame.sprite = null;
						attribute.sprite = null;
						return;
				}

				attribute.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.Attribute, string.Empty + card.attribute);
				// A rarity above 3 uses the fixed key "5" for the back; otherwise the key is
				// nowForm. Attributes outside 1 to 7 match no case and leave back.sprite as it
				// was.
				if (card.rare > 3) {
						switch (card.attribute) {
								case 1:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack1, "5");
										break;
								case 2:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack2, "5");
										break;
								case 3:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack3, "5");
										break;
								case 4:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack4, "5");
										break;
								case 5:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack5, "5");
										break;
								case 6:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack6, "5");
										break;
								case 7:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack7, "5");
										break;
						}
				} else {
						switch (card.attribute) {
								case 1:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack1, string.Empty + card.nowForm);
										break;
								case 2:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack2, string.Empty + card.nowForm);
										break;
								case 3:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack3, string.Empty + card.nowForm);
										break;
								case 4:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack4, string.Empty + card.nowForm);
										break;
								case 5:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack5, string.Empty + card.nowForm);
										break;
								case 6:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack6, string.Empty + card.nowForm);
										break;
								case 7:
										back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardBack7, string.Empty + card.nowForm);
										break;
						}
				}

				// Rarities 1 to 3 pick the frame by nowForm, and 4 and 5 always use key "1". Any
				// other rarity leaves the frame unchanged.
				switch (card.rare) {
						case 1:
								frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardFrame1, string.Empty + (card.nowForm));
								break;
						case 2:
								frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardFrame2, string.Empty + (card.nowForm));
								break;
						case 3:
								frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardFrame3, string.Empty + (card.nowForm));
								break;
						case 4:
								frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardFrame4, string.Empty + (1));
								break;
						case 5:
								frame.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer (EnumSpriteType.CardFrame5, string.Empty + (1));
								break;
				}

				SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UseCard ("Card" + card.id);
				// The callback may run after Show was called again. The this.card == card check
				// drops art for a card no longer shown, and the charactor null check covers a
				// destroyed object.
				SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite (EnumSpriteType.Card, "Card" + card.id, (sprite) => {
						if (sprite != null && charactor != null && this.card == card) {
								charactor.sprite = sprite;
						}
				});
		}

		void OnClick ()
		{
				SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick ();
				var go = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpCharactorDetail");
				if (cardOnHand != null) {
						go.GetComponent<PopUpCharactorDetailController> ().SetCardOnHand (cardOnHand);
				} else {
						go.GetComponent<PopUpCharactorDetailController> ().ShowCard (card);
				}
		}

		void OnDestroy ()
		{
				// Nulling charactor makes any pending load callback skip its assignment.
				charactor = null;
				// HasInstance covers teardown, when the facade may already be gone.
				if (card != null && SingletonMonoBehaviour<SpriteFactoryFacade>.HasInstance ()) {
						SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnUseCard ("Card" + card.id);
				}
		}
}
