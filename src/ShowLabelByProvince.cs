/*
 * Turns newLabel on when any province in provinceList is not yet cleared. It turns the label off
 * when all are cleared or the list is empty.
 */
using UnityEngine;


/// <summary>
/// ShowLabelByProvince
/// </summary>
public class ShowLabelByProvince : MonoBehaviour {
	public GameObject newLabel;
	public EnumProvince[] provinceList;
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// The loop stops at the first province not yet cleared.
		foreach (var id in provinceList) {
			if (ProvinceStateDao.GetInst().isClear((int)id) == false) {
				newLabel.SetActive (true);
				return;
			}
		}
		newLabel.SetActive (false);
	}
}
