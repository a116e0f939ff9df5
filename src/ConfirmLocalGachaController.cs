/*
 * Confirms a local gacha for the province set through SetProvine, which must be called first. Yes
 * hands the province and close to GachaProsess.LocalGacha.
 */
using UnityEngine;

public class ConfirmLocalGachaController : MonoBehaviour {
	public DelegateList.OnClose close;
	EnumProvince province;
	
	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		close();
	}

	public void PopUpCommonYesOff() {
		GachaProsess.LocalGacha(province, close);
	}

	public void SetProvine(EnumProvince province) {
		this.province = province;
	}
}
