/*
 * Result popup whose OK button only calls onFinish, when one is set.
 */
using UnityEngine;
using System;

public class ConfirmBonusReviewFailController : MonoBehaviour {
	//delegates
	public Action onFinish;

	public void ButtonOk() {
		if (onFinish != null) {
			onFinish ();
		}
	}
}
