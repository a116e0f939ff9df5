/*
 * Writes "+N" to a front and a back text, moves the object up 150, and has TweenFacade run a value
 * from 6 to 12 through UpdateSize, which resizes both texts.
 */
using UnityEngine;

public class SnackNoEffectController : MonoBehaviour {
	public TextMesh text;
	public TextMesh textBack;

	public void Show( int no ) {
		text.text = "+" + no;
		textBack.text = "+" + no;
		TweenFacade.MoveXYBy( gameObject, 0.75f, 0, 150 );
		TweenFacade.ValueTo( gameObject, 6, 12, 0.5f, "UpdateSize" );
	}

	public void UpdateSize( float value ) {
		text.characterSize = value;
		textBack.characterSize = value;
	}
}
