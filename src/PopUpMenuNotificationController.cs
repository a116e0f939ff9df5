/*
 * Closes the notification settings popup by dismissing it and then running the caller's onClose
 * callback.
 */
using UnityEngine;
using System;

public class PopUpMenuNotificationController : MonoBehaviour, IClosable {

	public System.Action onClose;

	public void Close() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		if (onClose != null) {
			onClose();
		}
	}
}
