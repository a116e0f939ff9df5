/*
 * Steps through the hints from TutorialDao.Get(8) driven only by the overlay's ShowNext callback:
 * Init shows list[0], and each callback shows the next entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicOpening
{
    public GameObject battleAnchor;

    GameObject effectTutorial;
    List<Tutorial> list;
    int no;

    GroupQuizeController groupQuizeController;
    GroupWarController groupWarController;
    DelegateList.OnFinish onFinish;

	public void Init (DelegateList.OnFinish onFinish, List<AnimationClip> animList)
	{
	    this.onFinish = onFinish;

	    list = TutorialDao.Get (8);

	    effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial", -3);

        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

	    effectTutorial.GetComponent<EffectTutorialController>().Set (list [no], ShowNext);
	}

	public void ShowNext()
	{
	    no++;
	
	    // With three entries, Init shows list[0], two callbacks show list[1] and list[2], and the
	    // third raises no to 3 and finishes. An empty list fails on list[0] in Init.
	    if (no == list.Count)
	    {
            onFinish();
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
            return;
	    }

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
	}
}
