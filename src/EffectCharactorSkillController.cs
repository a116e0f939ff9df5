/*
 * Fills a skill banner from a card with its name, detail text, a gradient picked by ally range and
 * a name colour picked by enemy range, then loads the card's portrait asynchronously.
 */
using UnityEngine;

public class EffectCharactorSkillController : MonoBehaviour {
	public SpriteRenderer charactor;
	public TextMesh skillName;
	public TextMesh skillDetail;
	public SpriteRenderer gradient;
	public Sprite[] color;
	public EasyTextMeshAutoBreaker breaker;

	public void Show (Card card, DelegateList.OnFinish onFinish) {
		skillName.text = card.nsName;
		skillDetail.text = card.GetNsSkillDetail();
		// nsAllyRange is used directly as an index, so it must fall within the color array.
		gradient.sprite = color[card.nsAllyRange];
		// Enemy ranges outside 0 to 4 leave the name without a colour tag.
		switch (card.nsEnemyRange) {
		case 1:
			skillName.text = string.Format("<color=#F4B4D0>{0}</color>", skillName.text);
			break;
		case 2:
			skillName.text = string.Format("<color=aqua>{0}</color>", skillName.text);
			break;
		case 3:
			skillName.text = string.Format("<color=lime>{0}</color>", skillName.text);
			break;
		case 0:
		case 4:
			skillName.text = string.Format("<color=white>{0}</color>", skillName.text);
			break;
		}
		if(breaker != null) {
			breaker.AutoBreak();
		}
		gameObject.GetComponent<EffectController>().SetOnFinish(onFinish);
		// The finish callback is handed over before the load starts, and a null sprite keeps the
		// portrait already shown.
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + card.id, ((sprite) => {
			if (sprite != null) {
				charactor.sprite = sprite;
			}
		}));
	}
}
