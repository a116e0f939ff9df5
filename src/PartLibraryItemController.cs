/*
 * Shows one card slot in the library grid. DisplayCard is called by the library screen for each
 * visible slot and fills the icon, the possession flag and the New mark from the card records.
 * NotGetIconSprite handles a tap and opens the owner's detail view only for cards that have a
 * record.
 */
using UnityEngine;

// カード図鑑アイテム
public class PartLibraryItemController : IxdaLixPartableBehaviour<ScreenLibraryController>
{
	public IxdaLixPart partIcon;
	private Card card;

	// New！！マーク
	public GameObject newCard;

	private PartIconController partIconController;
	GetCardRecord itemFound;
	bool hasCard;
	bool isKnownCard;
	public GameObject haveFlag;
	int index;
	// カードを表示し、獲得済みかどうかを返す
	// index : 表示順
	// Card card : カード
	public bool DisplayCard(int index, Card card)
	{
		this.index = index;
		if (partIconController == null) {
			partIconController = partIcon.part.GetSafeComponent<PartIconController>();
		}

		if (CardOnHandDao.GetInst().HasCard(card)) {
			haveFlag.SetActive(true);
		} else {
			haveFlag.SetActive(false);
		}

		this.card = card;
		itemFound = GetCardRecordDao.GetInst().Get(card.id);
		if (itemFound == null) {
			partIconController.Show(null);
			newCard.SetActive(false);
			hasCard = false;
			return false;
		} else {
			partIconController.Show(card);
			hasCard = true;
			// isKnownCard keeps the flag from before it is set true below, so a card seen for the
			// first time shows the New mark until it is tapped or displayed again.
			isKnownCard = itemFound.shownNew;
			if (!itemFound.shownNew) {
				newCard.SetActive(true);
			} else {
				newCard.SetActive(false);
				return true;
			}

			itemFound.shownNew = true;
			GetCardRecordDao.GetInst().Update(itemFound);
			return true;
		}
	}

	// 獲得していないアイコンをタップしても処理しないようにする
	public void NotGetIconSprite()
	{
		if (!hasCard) {
			return;
		}

		owner.ShowDetail(index);
		if (!isKnownCard) {
			itemFound.shownNew = true;
			GetCardRecordDao.GetInst().Update(itemFound);
			newCard.SetActive(false);
		}		
	}
}
