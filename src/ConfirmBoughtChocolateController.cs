/*
 * Shows how many chocolates were bought in the title text, and on OK dismisses itself before
 * calling onClose when one is set.
 */
using UnityEngine;

public class ConfirmBoughtChocolateController : MonoBehaviour {

	//delegates
	public TextMesh title;
	public DelegateList.OnClose onClose;

	public void SetBoughtChocolateNo(int no) {
		title.text = "チョコレートを" + no + "こ";
	}

	public void ButtonOk ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);

		if(onClose != null) {
			onClose();
		}
	}
}
