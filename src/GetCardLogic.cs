/*
 * Decides whether a defeated enemy yields its card. GetProbability turns the enemy into a drop
 * chance, from a rank table or the enemy's own probability, then applies skill, shrine and food
 * bonuses; CanGet rolls that chance through IxdaLixUtil.Encount. The two public static flags are
 * read here, but this class never sets either to true.
 */
using System;
using UnityEngine;

public static class GetCardLogic {
	// 浅草に来た判定
	public static bool isAsakusa;

	// 所持上限判定
	public static bool overLimitCard = false;

	#region Methods

	public static bool CanGet(EnemyModel enemy) {
		float probability = GetProbability(enemy);

		// 抽選
		if (IxdaLixUtil.Encount(probability)) {
			return true;
		}

		return false;
	}

	public static bool IsOverLimit()
	{
		// overLimitCard is sticky: once set it blocks every drop until HasMaxCard reports false,
		// and then it is cleared so later calls skip the check.
		if (overLimitCard) {
			if(!CardOnHandDao.GetInst().HasMaxCard()){
				overLimitCard = false;
			}
			else {
				return true;
			}
		}

		return false;
	}
		

	public static float GetProbability(EnemyModel enemy) {
		if (IsOverLimit()) {
			return 0;
		}

		#region チュートリアル

		// During the tutorial the drop is all or nothing, decided only by isAsakusa.
		if (GameFlagDao.GetInst().needTutorial) {
			if (isAsakusa) {
				return 100;
			}
			else {
				return 0;
			}
		}

		#endregion

		int enemyId = enemy.card.id;
		float[] dropRateAdjust = null;

		// ドロップレートを取り出す
		int cardRank = CardDao.GetInst().Get(enemyId).rank;
		if (enemy.isBoss && !TestStateHolder.isSpecialBoss()) {
			// ボスの調整
			enemyId = CardDao.GetInst().GetOriginalCardId(enemyId);
            dropRateAdjust = new float[] { 50f, 40f, 30f, 25f, 15f, 8f, 0f };
		}
		else if (enemy.card.stageId == -1 || enemy.card.superCookie == 1) {
			// 遭遇カードの調整
			dropRateAdjust = new float[] { 50f, 40f, 30f, 20f, 10f, 5f, 0f };
		}
		else {
			// 通常カードの調整

			switch (enemy.card.rare) {
				case 1:
					dropRateAdjust = new float[] { 20f, 15f, 10f, 7f, 0f, 0f, 0f };
					break;
				case 2:
					dropRateAdjust = new float[] { 0f, 10f, 7f, 5f, 3f, 0f, 0f };
					break;
				case 3:
					dropRateAdjust = new float[] { 0f, 0f, 5f, 3f, 2f, 1f, 0f };
					break;
				// Rare 4 and 5 use all-zero tables, so with probability -1 their chance starts at
				// 0 and only SkillManager's addition can raise it.
				case 4:
					dropRateAdjust = new float[7];
					break;
				case 5:
					dropRateAdjust = new float[7];
					break;
				default:
					Debug.Log("error");
					dropRateAdjust = new float[] { 30f, 20f, 10f, 7f, 5f, 3f, 0f };
					break;
			}
		}

        // A probability of -1 means the table is used. Example: rare 2 at rank 3 gives 7; a skill
        // addition of 3 makes 10, the shrine bonus 15, and two chocolates 15 × 1.5² = 33.75.
        // Chocolate wins over cookie, and only those two branches cap the rate at 100.
        if (enemy.probability == -1)
        {
            float dropRate = dropRateAdjust[cardRank - 1];

            // 獲得率調整
            float additionDropRate = SkillManager.GetCardGetAdjust();
            dropRate += additionDropRate;

            // クッキーによるアップ
            if (GameFlagDao.GetInst().boughtShrineDropRateAdd50)
            {
                dropRate *= 1.5f;
            }

            if (enemy.eatChocolate > 0)
            {
                dropRate = Mathf.Min(100, dropRate * (float)Math.Pow(1.5f, (float)enemy.eatChocolate));
            }
            else if (enemy.eatCookie > 0)
            {
                dropRate = Mathf.Min(100, dropRate * (float)Math.Pow(1.1f, (float)enemy.eatCookie));
            }

            return dropRate;
        }
        else {
            // A set probability replaces the table value and gets the same adjustments.
            float dropRate = enemy.probability;

            // 獲得率調整
            float additionDropRate = SkillManager.GetCardGetAdjust();
            dropRate += additionDropRate;

            // クッキーによるアップ
            if (GameFlagDao.GetInst().boughtShrineDropRateAdd50)
            {
                dropRate *= 1.5f;
            }

            if (enemy.eatChocolate > 0)
            {
                dropRate = Mathf.Min(100, dropRate * (float)Math.Pow(1.5f, (float)enemy.eatChocolate));
            }
            else if (enemy.eatCookie > 0)
            {
                dropRate = Mathf.Min(100, dropRate * (float)Math.Pow(1.1f, (float)enemy.eatCookie));
            }

            return dropRate;
        }
	}

	#endregion
}
