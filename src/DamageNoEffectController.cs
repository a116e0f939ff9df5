/*
 * Shows a number on two text meshes and tweens the object, and when the scale tween ends OnTurn
 * tweens its scale to zero.
 */
using UnityEngine;

public class DamageNoEffectController : MonoBehaviour {
	public TextMesh text;
	public TextMesh textBack;
	public void Show(int no) {
		// Raising the render queue on each Show draws this text after lower-queue materials.
		text.gameObject.transform.GetComponent<Renderer>().material.renderQueue ++;
		text.text = no + string.Empty;
		textBack.text = no + string.Empty;
		TweenFacade.MoveXYBy(gameObject, 1, 0, 200);
		TweenFacade.ScaleXYTo(gameObject, 2, 2, 2, gameObject, "OnTurn");
	} 
	public void OnTurn() {
		TweenFacade.ScaleXYTo(gameObject, 2, 0, 0);
	}
}
