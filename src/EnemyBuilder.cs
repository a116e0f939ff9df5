/*
 * Builds enemy groups from JSON parsed by MiniJSON. Each enemy entry is an array of [cardId,
 * level, HP multiplier, strength multiplier, optional probability], and the two multipliers are
 * further scaled by hpTimes and strTimes. buildGroup reads one group from a flat array of entries,
 * and buildGroupList reads an array of such arrays, one group each.
 */
using System.Collections;
using System.Collections.Generic;

public static class EnemyBuilder
{
	public static EnemyGroup buildGroup(string jsonStr, float hpTimes = 1f, float strTimes = 1f)
	{
		EnemyGroup enemyGroup = new EnemyGroup();
		IList enemyList = (IList)MiniJSON.Json.Deserialize(jsonStr);
		foreach (IList item in enemyList)
		{
			int cardId = int.Parse(item[0].ToString());
			int level = int.Parse(item[1].ToString());
			// With an entry multiplier of 1.5 and hpTimes 2, the enemy gets 3 as its HP factor.
			float hpTime = float.Parse(item[2].ToString()) * hpTimes;
			float strTime = float.Parse(item[3].ToString()) * strTimes;
			EnemyModel enemy;
			// A fifth element supplies the probability. Otherwise the constructor default of -1 is
			// used. Entries with fewer than four elements throw.
			if (item.Count == 5)
			{
				float probability = float.Parse(item[4].ToString());
				enemy = new EnemyModel(cardId, level, hpTime, strTime, probability);
			}
			else
			{
				enemy = new EnemyModel(cardId, level, hpTime, strTime);
			}
			enemyGroup.setEnemy(enemy);
		}
		return enemyGroup;
	}

	public static List<EnemyGroup> buildGroupList(string jsonStr, float hpTimes = 1f, float strTimes = 1f, bool needInterbal1 = false)
	{
		List<EnemyGroup> list = new List<EnemyGroup>();
		IList groupList = (IList)MiniJSON.Json.Deserialize(jsonStr);
		foreach (IList groupItem in groupList)
		{
			EnemyGroup enemyGroup = new EnemyGroup();
			foreach (IList enemyItem in groupItem)
			{
				int cardId = int.Parse(enemyItem[0].ToString());
				int level = int.Parse(enemyItem[1].ToString());
				float hpTime = float.Parse(enemyItem[2].ToString()) * hpTimes;
				float strTime = float.Parse(enemyItem[3].ToString()) * strTimes;
				EnemyModel enemyModel;
				if (enemyItem.Count == 5)
				{
					float probability = float.Parse(enemyItem[4].ToString());
					enemyModel = new EnemyModel(cardId, level, hpTime, strTime, probability);
				}
				else
				{
					enemyModel = new EnemyModel(cardId, level, hpTime, strTime);
				}
				// This overrides the card's attack interval with 1, then calls RefreshCount,
				// because the constructor already set count from the card's value.
				if (needInterbal1)
				{
					enemyModel.attackInterval = 1;
					enemyModel.RefreshCount();
				}
				enemyGroup.setEnemy(enemyModel);
			}
			list.Add(enemyGroup);
		}
		return list;
	}
}
