/*
 * Forwards a click on this button to the owner's OkButton.
 */
using UnityEngine;

public class PartOkButtonController : IxdaLixPartableBehaviour<IOkButtonClickable>
{
	private void OnClick()
	{
        owner.OkButton();
	}
}
