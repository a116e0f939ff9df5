/*
 * Runs the starting tutorial as a chain of tutorial logic objects, each given the next handler as
 * its finish callback. Start disables ads and, if a tutorial is needed, begins the Asakusa step,
 * whose handler saves doneSixTutorial and dismisses the object; otherwise it commits needTutorial
 * as false. The fourth handler leads to deck editing and the fifth back to Asakusa, each saving
 * its done flag first, and only the seventh handler re-enables ads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProsessStartingTutorialController : MonoBehaviour {
	IStartingTutorialLogic tutorialLogic;
	public List<AnimationClip> forthAnimationList;
	public List<AnimationClip> fifthAnimationList;
	public List<AnimationClip> sixAnimationList;
	public List<AnimationClip> sevenAnimationList;
	void Start() {
		SingletonMonoBehaviour<AdmobFacade>.Instance.Disable();

		if (GameFlagDao.GetInst().needTutorial) {
			tutorialLogic = new TutorialLogicAsakusa();
			tutorialLogic.Init(OnFinishSixTutorial, sixAnimationList);
		} else {
			GameFlagDao.GetInst().needTutorial = false;
			GameFlagDao.GetInst().Commit("boughtShrineLetteryLucky");
		}
	}
	void OnFinishForthTutorial() {
		GameFlagDao.GetInst().doneForthTutorial = true;
		GameFlagDao.GetInst().Commit("doneForthTutorial");
		tutorialLogic = new TutorialLogicDeckEdit();
		tutorialLogic.Init(OnFinishFifthTutorial, fifthAnimationList);
	}
	void OnFinishFifthTutorial() {
		GameFlagDao.GetInst().doneFifthTutorial = true;
		GameFlagDao.GetInst().Commit("doneFifthTutorial");
		tutorialLogic = new TutorialLogicAsakusa();
		tutorialLogic.Init(OnFinishSixTutorial, sixAnimationList);
	}
	void OnFinishSixTutorial() {
		GameFlagDao.GetInst().doneSixTutorial = true;
		GameFlagDao.GetInst().Commit("doneSixTutorial");
		SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
	}
	void OnFinishSevenTutorial() {
		GameFlagDao.GetInst().shouldShowTutorial = false;
		GameFlagDao.GetInst().Commit("shouldShowTutorial");
		SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<AdmobFacade>.Instance.Enable();
	}
}
