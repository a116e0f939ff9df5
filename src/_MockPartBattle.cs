/*
 * Finds the PartBattle object at start and initialises its BattleController with a fresh ally
 * group and the boss group of stage stageId.
 */
using UnityEngine;

public class _MockPartBattle : MonoBehaviour {

	public int stageId = 1;

	void Start ()
	{
		var allyGroup = new AllyGroup ();
		allyGroup.Init ();

		var go =  GameObject.Find ("PartBattle");

		var controller = go.GetSafeComponent<BattleController> ();
		controller.Init (EnemyBuilder.buildGroup (StageDao.GetInst ().Get (this.stageId).boss, 1f, 1f), allyGroup, 1, true, StageDao.GetInst ().Get (this.stageId));
	}

}
