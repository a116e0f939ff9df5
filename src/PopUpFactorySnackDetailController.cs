/*
 * Shows one snack's sprite (picked by snackId), name, description and experience value; closing
 * pops the saved popup stack, then dismisses this popup.
 */
using UnityEngine;

public class PopUpFactorySnackDetailController : MonoBehaviour
{
	public TextMesh snackNameText;

	public TextMesh snackDetailText;

	public TextMesh snackEffectText;

	public SpriteRenderer snackImage;

	public Sprite[] spriteArray;

	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
	}

	public void Show(Snack snack)
	{
		snackImage.sprite = spriteArray[snack.snackId];
		snackNameText.text = snack.snackName;
		snackDetailText.text = snack.snackDetail;
		snackEffectText.text = string.Format("得られる経験値 {0}", snack.snackEffect);
	}
}
