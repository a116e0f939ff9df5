using UnityEngine;

public class SnackNoEffectController : MonoBehaviour {
	public TextMesh text;
	public TextMesh textBack;

	/// <summary>
	/// Shows a floating "+n" label. The front and shadow text meshes are kept identical.
	/// </summary>
	public void Show( int no ) {
		text.text = "+" + no;
		textBack.text = "+" + no;
		TweenFacade.MoveXYBy( gameObject, duration: 0.75f, y: 150 );
		TweenFacade.ValueTo( gameObject, from: 6, to: 12, duration: 0.5f, onUpdate: "UpdateSize" );
	}

	/// <summary>
	/// Called by name from the ValueTo tween, so renaming it breaks the grow effect.
	/// </summary>
	public void UpdateSize( float value ) {
		text.characterSize = value;
		textBack.characterSize = value;
	}
}
