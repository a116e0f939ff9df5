/*
 * Builds the reward dialog for a first stage clear or for conquering a province or area. Each Set
 * method stores the callback, fills the title, marks the target cleared in its DAO, and then hands
 * the reward type and amount to SetPresent. SetPresent grants the reward, logs it and writes the
 * reward text. ButtonOk closes the dialog and then runs the stored callback.
 */
using UnityEngine;

public class ConfirmClearReward: MonoBehaviour{
	public TextMesh presentText;
	public TextMesh titleText;
	public DelegateList.OnFinish onFinish;

	EnumPresentType type;
	int amount;
	bool buttonFlag;
	
	public void SetStage(Stage stage, DelegateList.OnFinish onFinish) {
		this.onFinish = onFinish;
		titleText.text = stage.nameJp + "初クリア報酬！";
		type = (EnumPresentType)stage.presentType;
		amount = stage.presentAmount;
		StageStateDao.GetInst().ClearStage(stage);
		SetPresent(type, amount);
	}

	public void SetProvince(Province province, DelegateList.OnFinish onFinish) {
		this.onFinish = onFinish;
		titleText.text = province.nameJp + "制覇報酬！";
		type = (EnumPresentType)province.presentType;
		amount = province.presentAmount;
		ProvinceStateDao.GetInst().ClearProvince(province);
		SetPresent(type, amount);
	}

	public void SetArea(Area area, DelegateList.OnFinish onFinish) {
		this.onFinish = onFinish;
		titleText.text = area.nameJp + "制覇報酬！";
		type = (EnumPresentType)area.presentType;
		amount = area.presentAmount;
		AreaStateDao.GetInst().ClearArea(area);
		SetPresent(type, amount);
	}
	
	void SetPresent(EnumPresentType type, int amount) {
		string str = string.Empty;
		switch (type) {
		// The Dami type grants nothing: the dialog closes itself at once and onFinish runs here,
		// so presentText is left empty.
		case EnumPresentType.Dami:
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			onFinish();
			break;
		case EnumPresentType.Card:
			// For card rewards the amount field is used as the card id, both to grant the card and
			// to look up its name.
			CardOnHandDao.GetInst().GetNewCard(amount, 1, 0);
			str = CardDao.GetInst().Get(amount).name + "をゲット！";
			break;
		case EnumPresentType.Chocolate:
			UserInfoDao.GetInst().ObtainChocolate(amount);
			str = "チョコレートを" + amount + "こゲット！";
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ClearReward", titleText.text, amount);
			break;
		case EnumPresentType.Cookie:
			UserInfoDao.GetInst().ObtainCookie(amount);
			str = "クッキーを" + amount + "こゲット！";
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("ClearReward", titleText.text, amount);
			break;
		case EnumPresentType.Gold:
			// When the shrine gold bonus has been bought, gold is multiplied by 1.5 and truncated,
			// e.g. 100 becomes 150 and 33 becomes 49. The boosted amount is what is granted, shown
			// and logged.
			if(GameFlagDao.GetInst().boughtShrineMoreGold50) {
				amount = (int)(amount*1.5);
			}
			UserInfoDao.GetInst().ObtainGold(amount);
			str = "ゴールドを" + amount + "Gゲット！";
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("ClearReward", titleText.text, amount);
			break;
		}
		presentText.text = str;
	}
	
	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		
		if (onFinish != null) {
			onFinish();
		}
	}
	
}
