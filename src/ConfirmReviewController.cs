/*
 * Review request: Yes opens the store page from MyConst.GetMarket, closes the dialog and sets the
 * SatisfyState20 preference to 1. No just closes it.
 */
using UnityEngine;

public class ConfirmReviewController : MonoBehaviour {
	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void PopUpCommonYesOff() {
		Application.OpenURL(MyConst.GetMarket());
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		IxdaLixPlayerPrefs.SetInt("SatisfyState20", 1);
	}

}
