/*
 * Closes its popup by dismissing this object through PopUpManager.
 */
using UnityEngine;

public class PopUpEventStageController : MonoBehaviour {

	public void ButtonClose() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
	}
}
