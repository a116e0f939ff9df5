/*
 * Yes passes picUp to GachaProsess.ChocolateGacha without dismissing, while no just dismisses this
 * popup.
 */
using UnityEngine;

public class ConfirmChocolateGachaController : MonoBehaviour {

	//delegates
	public Card picUp;

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void PopUpCommonYesOff() {
		GachaProsess.ChocolateGacha (picUp);
    }
}
