/*
 * At start, builds the boss group and enemy group list for each stage from startStageId up to, but
 * not including, endStageId, and then discards them.
 */
using UnityEngine;

public class _MonsterFormatChecker : MonoBehaviour {
	public int startStageId = 1;
	public int endStageId = 100;
	
	// Use this for initialization
	void Start () {
		for(int i = startStageId; i < endStageId; i++){
			Stage stage = StageDao.GetInst().Get(i);
			var bosslist = EnemyBuilder.buildGroup(stage.boss, 1f, 1f);
			var list = EnemyBuilder.buildGroupList(stage.enemy, 1f, 1f, false);
		}
	}
}
