/*
 * On Awake, instantly fades the object to zero opacity and hides its renderer.
 */
using UnityEngine;

public class FadeOutOnAwake : MonoBehaviour {
	void Awake() {
		TweenFacade.FadeTo(gameObject, 0, 0, null, null);
		GetComponent<Renderer>().enabled = false;
	}
}
