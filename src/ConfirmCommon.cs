/*
 * General yes/no or OK popup whose title and note are set from code. Every yes-style button calls
 * onYes after dismissing, and only PopUpCommonYesOff can skip the dismissal once DontDismiss has
 * run.
 */
using UnityEngine;

public class ConfirmCommon : MonoBehaviour
{
	public DelegateList.OnYes onYes;
	public DelegateList.OnNo onNo;
	
	public TextMesh titleText;
	public TextMesh noteText;
	/// <summary>
	/// Read only by PopUpCommonYesOff, so OkButton, ButtonOk and ButtonOK dismiss even after
	/// DontDismiss.
	/// </summary>
	private bool needDismiss = true;

  	public void DontDismiss() {
      	needDismiss = false;
    }

	public void SetTitle(string title)
	{
		titleText.text = title;
	}

	public void SetNote(string note)
	{
		noteText.text = note;
		// When the note object carries an EasyTextMeshAutoBreaker, AutoBreak runs after the new
		// text is set.
		var breaker = noteText.GetComponent<EasyTextMeshAutoBreaker>();
		if (breaker != null) 
		{
			breaker.AutoBreak ();
		}
	}

    public void PopUpCommonYesOff() {
		if (needDismiss) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		}
		if(onYes != null) {
			onYes();
		}
    }

	public void OkButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		if(onYes != null) {
			onYes();
		}
	}

	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		if(onYes != null) {
			onYes();
		}
	}
	public void ButtonOK() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		if(onYes != null) {
			onYes();
		}
	}

    public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onNo != null) {
			onNo();
		}
    }
}
