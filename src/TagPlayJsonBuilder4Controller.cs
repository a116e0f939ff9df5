/*
 * Builds a nested-array string of enemy card entries for four groups of three cards each. Hit
 * points and strength are scaled from the stage level and each card's rarity. ButtonOk logs the
 * string and then dismisses this dialog through ConfirmManager.
 */
using UnityEngine;

public class TagPlayJsonBuilder4Controller : MonoBehaviour
{
		/// <summary>
		/// Must be 1 to 6, because it indexes statusArray and ajust as targetStageLevel - 1.
		/// </summary>
		public int targetStageLevel;
		public int[] card1 = new int[3];
		public int[] card2 = new int[3];
		public int[] card3 = new int[3];
		public int[] card4 = new int[3];
		/// <summary>
		/// Indexed both by stage level and by card rarity, so rarity must also be 1 to 6.
		/// </summary>
		float[] statusArray = new float[] {
				800,
				1100,
				1500,
				2500,
				4350,
				4350
		};

		float[] ajust = new float[] {
				0.5f,
				0.7f,
				1.0f,
				1.0f,
				1.0f,
				1.0f
		};
		/// <summary>
		/// This array and hpAjust are indexed by group, 0 to 3, one per card array.
		/// </summary>
		float[] strAjust = new float[] {
				2.5f,
				5.0f,
				10.0f,
				10.0f
		};
		float[] hpAjust = new float[] {
				4,
				12,
				40,
				80
		};

		/// <summary>
		/// Each entry is [id,1,hp,str,dropRate]. hp is statusArray[level-1] * ajust[level-1] *
		/// hpAjust[group] / statusArray[rare-1], rounded to one decimal, and str uses strAjust in
		/// the same way. For example, level 3 with a rarity-1 card in group 0 gives hp
		/// 1500*1.0*4/800 = 7.5 and str 4.6875, rounded to 4.7, with drop rate 5.
		/// </summary>
		void ButtonOk ()
		{

				string strAll = "[[";
				for (int i = 0; i < card1.Length; i++) {
						strAll += "[" + card1 [i] + ",1,";
						Card card = CardDao.GetInst ().Get (card1 [i]);
						double hp = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * hpAjust [0] / statusArray [card.rare - 1], 1);
						double str = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * strAjust [0] / statusArray [card.rare - 1], 1);
						strAll += hp + "," + str + "," + GetDropRate (card.rare) + "]";
						if (i < card1.Length - 1) {
								strAll += ",";
						}
				}
				strAll += "],[";
				for (int i = 0; i < card2.Length; i++) {
						strAll += "[" + card2 [i] + ",1,";
						Card card = CardDao.GetInst ().Get (card2 [i]);
						double hp = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * hpAjust [1] / statusArray [card.rare - 1], 1);
						double str = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * strAjust [1] / statusArray [card.rare - 1], 1);
						strAll += hp + "," + str + "," + GetDropRate (card.rare) + "]";
						if (i < card2.Length - 1) {
								strAll += ",";
						}
				}
				strAll += "],[";
				for (int i = 0; i < card3.Length; i++) {
						strAll += "[" + card3 [i] + ",1,";
						Card card = CardDao.GetInst ().Get (card3 [i]);
						double hp = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * hpAjust [2] / statusArray [card.rare - 1], 1);
						double str = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * strAjust [2] / statusArray [card.rare - 1], 1);
						strAll += hp + "," + str + "," + GetDropRate (card.rare) + "]";
						if (i < card3.Length - 1) {
								strAll += ",";
						}
				}
				strAll += "],[";
				for (int i = 0; i < card4.Length; i++) {
						strAll += "[" + card4 [i] + ",1,";
						Card card = CardDao.GetInst ().Get (card4 [i]);
						double hp = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * hpAjust [3] / statusArray [card.rare - 1], 1);
						double str = System.Math.Round (statusArray [targetStageLevel - 1] * ajust [targetStageLevel - 1] * strAjust [3] / statusArray [card.rare - 1], 1);
						strAll += hp + "," + str + "," + GetDropRate (card.rare) + "]";
						if (i < card4.Length - 1) {
								strAll += ",";
						}
				}
				strAll += "]]";
				Debug.Log ("json:" + strAll);
				SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		}

		/// <summary>
		/// Rarity 1 to 5 maps to a fixed rate; any other value is logged and returns 0.
		/// </summary>
		float GetDropRate (int rare)
		{
				switch (rare) {
				case 1:
						return 5;
				case 2:
						return 3;
				case 3:
						return 1;
				case 4:
						return 0.01f;
				case 5:
						return 0;
				default:
						Debug.Log ("error:" + rare);
						return 0;
				}
		}
}
