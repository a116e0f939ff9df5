/*
 * Shows a purchased card's name in the title and dismisses itself through ConfirmManager when OK
 * is pressed.
 */
using UnityEngine;

public class ConfirmBoughtCardController : MonoBehaviour {

	public TextMesh title;

	public void SetName (string name)
	{
		this.title.text = name;
	}

	public void ButtonOk () {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
	}
}
