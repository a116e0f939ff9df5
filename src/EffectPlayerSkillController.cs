/*
 * Slides the object 720 units left on start, waits one second after that tween ends, then slides
 * it another 720 left.
 */
using UnityEngine;
using DG.Tweening;

public class EffectPlayerSkillController : MonoBehaviour {

	void Start () {
		TweenFacade.MoveXYBy(gameObject, 0.3f, -720, 0, iTween.EaseType.easeInOutExpo, gameObject, "Second");
	}

	void Second() {
		Invoke("Third", 1);
	}

	void Third() {
		TweenFacade.MoveXYBy(gameObject, 0.3f, -720, 0, iTween.EaseType.easeInOutExpo, null, null);
	}
}
