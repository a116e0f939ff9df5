/*
 * Logs a nested JSON-style array of per-card stats for four groups of card ids, then dismisses its
 * own confirm dialog. It works like the three-group builder with a fourth group and larger
 * multipliers. Each entry is [id,1,hp,str,dropRate]. hp and str are the stage's base value times a
 * per-stage factor times the group's multiplier, divided by the card rarity's base value and
 * rounded to one decimal.
 */
using UnityEngine;
using System;

public class TagPlayJsonBuilderFor4Controller : MonoBehaviour {

	/// <summary>
	/// One inner array per field, written in the order card1 to card4.
	/// </summary>
	public int[] card1 = new int[3];
	public int[] card2 = new int[3];
	public int[] card3 = new int[3];
	public int[] card4 = new int[3];

	/// <summary>
	/// 1-based stage level indexing statusArray and ajust; valid values are 1 to 5.
	/// </summary>
	public int targetStageLevel;

	/// <summary>
	/// Indexed by stage level on top and by card rarity underneath, so equal stage and rarity
	/// cancel to 1.
	/// </summary>
	float[] statusArray = { 800,1100,1500,2500,4350 };
	float[] ajust = { 0.5f,0.7f,1,1,1 };
	/// <summary>
	/// Multipliers per group: index 0 to 3 match card1 to card4.
	/// </summary>
	float[] strAjust = { 10,10,15,20 };
	float[] hpAjust = { 32,48,72,216 };

	void ButtonOk()
	{
		string json = "[[";

		for (var i = 0; i < card1.Length; i++) {
			json += "[" + card1 [i] + ",1,";
			Card card = CardDao.GetInst().Get (card1 [i]);
			// Example: stage 2, rarity 2 in card4 gives hp = 1100*0.7*216/1100 = 151.2 and str =
			// 1100*0.7*20/1100 = 14.
			var hp = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1] * hpAjust[0]/ statusArray[card.rare - 1],1);
			var str = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1]* strAjust[0] / statusArray[card.rare - 1],1);
			json += hp + "," + str + "," + GetDropRate (card.rare) + "]";
			// A separator is added before every entry but the group's last, keeping the array well
			// formed.
			if (i < card1.Length-1) {
				json += ",";
			}
		}

		json += "],[";

		for (var i = 0; i < card2.Length; i++) {
			json += "[" + card2 [i] + ",1,";
			Card card = CardDao.GetInst().Get (card2 [i]);
			var hp = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1] * hpAjust[1]/ statusArray[card.rare - 1],1);
			var str = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1]* strAjust[1] / statusArray[card.rare - 1],1);
			json += hp + "," + str + "," + GetDropRate (card.rare) + "]";
			if (i < card2.Length-1) {
				json += ",";
			}
		}

		json += "],[";

		for (var i = 0; i < card3.Length; i++) {
			json += "[" + card3 [i] + ",1,";
			Card card = CardDao.GetInst().Get (card3 [i]);
			var hp = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1] * hpAjust[2]/ statusArray[card.rare - 1],1);
			var str = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1]* strAjust[2] / statusArray[card.rare - 1],1);
			json += hp + "," + str + "," + GetDropRate (card.rare) + "]";
			if (i < card3.Length-1) {
				json += ",";
			}
		}

		// Closes the third group's array and opens the fourth.
		json += "],[";

		for (var i = 0; i < card4.Length; i++) {
			json += "[" + card4 [i] + ",1,";
			Card card = CardDao.GetInst().Get (card4 [i]);
			var hp = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1] * hpAjust[3]/ statusArray[card.rare - 1],1);
			var str = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1]* strAjust[3] / statusArray[card.rare - 1],1);
			json += hp + "," + str + "," + GetDropRate (card.rare) + "]";
			if (i < card4.Length-1) {
				json += ",";
			}
		}
		json += "]]";

		Debug.Log ("json:" + json);

		ConfirmManager.Instance.Dismiss (this.gameObject);
	}

	/// <summary>
	/// Rarity 1 maps to 5, 2 to 3, 3 to 1, 4 to 0.01 and 5 to 0; any other value is logged and
	/// returns 0.
	/// </summary>
	float GetDropRate(int rare) {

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
