/*
 * Shows one snack row and handles its tap. Enabled rows show a white icon and open the snack
 * detail popup. Disabled rows show a black icon and offer the snack level upgrade, passing
 * updateList so the list can redraw afterwards.
 */
using System;
using UnityEngine;

public class PartSnackRecordController : MonoBehaviour
{
	public SpriteRenderer snackIcon;

	public TextMesh snackName;

	public TextMesh snackEffect;

	private Snack snack;

	private bool isEnable;

	private Action updateList;

	public Sprite[] spriteArray;

	public void Show(Snack snack, bool isEnable, Action updateList)
	{
		this.isEnable = isEnable;
		this.snack = snack;
		this.updateList = updateList;
		// spriteArray is indexed by snackId, so it needs an entry for every id in use.
		snackIcon.sprite = spriteArray[snack.snackId];
		if (isEnable)
		{
			snackIcon.color = Color.white;
		}
		else
		{
			snackIcon.color = Color.black;
		}
		snackName.text = snack.snackName;
		snackEffect.text = snack.snackEffect.ToString();
	}

	public void Back()
	{
		if (isEnable)
		{
			SingletonMonoBehaviour<PopUpManager>.Instance.Save();
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpFactorySnackDetail", 1, false, true).GetComponent<PopUpFactorySnackDetailController>().Show(snack);
		}
		else
		{
			PopUpFactoryExpandController.ShowSnackLevelPopUp(updateList);
		}
	}
}
