/*
 * Adds enemy-specific operations to the group: adding enemies, marking a boss wave, random picks,
 * and resetting every enemy for reuse.
 */
using System;

public class EnemyGroup : CharactorGroup<EnemyModel>
{
	public void setEnemy(EnemyModel enemy)
	{
		list.Add(enemy);
	}

	public void SetBossFlag()
	{
		foreach (EnemyModel item in list)
		{
			item.isBoss = true;
		}
	}

	public CharactorBaseModel GetRandom()
	{
		// A new System.Random is made on every call. With an empty list, the index access throws.
		Random random = new Random();
		return list[random.Next(list.Count)];
	}

	public void InitAll()
	{
		foreach (EnemyModel item in list)
		{
			item.Init();
		}
	}
}
