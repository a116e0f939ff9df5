/*
 * Stores the player's yes or no answer as a boolean preference under one key, dismisses this popup
 * through ConfirmManager, and then calls onDone if one is set.
 */
using System;
using UnityEngine;

public class ConfirmAdSettingController : MonoBehaviour {
    public Action onDone;

    public void ButtonYes() {
        IxdaLixUtil.SetBool("PRE_KEY_ADDSETTING", true);

        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);

        if (onDone != null) {
            onDone();
        }
    }

    public void ButtonNo() {
        IxdaLixUtil.SetBool("PRE_KEY_ADDSETTING", false);

        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);

        if (onDone != null) {
            onDone();
        }
    }
}
