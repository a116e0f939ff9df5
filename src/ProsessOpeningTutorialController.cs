/*
 * Starts the opening tutorial logic with its clip list on Start; when it finishes, the object is
 * dismissed through EffectManager and an analytics reach event is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProsessOpeningTutorialController : MonoBehaviour {
	TutorialLogicOpening tutorialLogic;
	public List<AnimationClip> openingAnimationList;
	void Start() {
		tutorialLogic = new TutorialLogicOpening();
		tutorialLogic.Init(OnFinish, openingAnimationList);
	}

	void OnFinish() {
		SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_4_OpeningTutorial");
	}
}
