/*
 * Builds a nested JSON-style array of per-card stats for three groups of card ids and writes it to
 * the Unity log, then dismisses its own confirm dialog. Each card's rarity is looked up, and the
 * stage's base value is scaled by a per-stage factor and a per-group multiplier, then divided by
 * the rarity's base value.
 */
using UnityEngine;
using System;

public class TagPlayJsonBuilderController : MonoBehaviour {

	/// <summary>
	/// Card ids per group; each group becomes one inner array in the output, in this order.
	/// </summary>
	public int[] card1 = new int[3];
	public int[] card2 = new int[3];
	public int[] card3 = new int[3];
	/// <summary>
	/// 1-based index into statusArray and ajust, so it must be 1 to 5.
	/// </summary>
	public int targetStageLevel;

	/// <summary>
	/// Read twice: once by stage level (numerator) and once by card rarity (denominator).
	/// </summary>
	float[] statusArray = { 800,1100,1500,2500,4350 };
	float[] ajust = { 0.5f,0.7f,1,1,1 };
	/// <summary>
	/// One multiplier per group: index 0 for card1, 1 for card2, 2 for card3.
	/// </summary>
	float[] strAjust = { 2.5f,5,10 };
	float[] hpAjust = { 4,12,40 };

	void ButtonOk()
	{
		string json = "[[";

		for (var i = 0; i < card1.Length; i++) {
			json += "[" + card1 [i] + ",1,";
			Card card = CardDao.GetInst().Get (card1 [i]);
			// Example: stage 3, rarity 1, card1 gives hp = 1500*1*4/800 = 7.5 and str =
			// 1500*1*2.5/800 = 4.6875, which rounds to 4.7.
			var hp = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1] * hpAjust[0]/ statusArray[card.rare - 1],1);
			var str = Math.Round(statusArray[targetStageLevel-1] * ajust[targetStageLevel-1]* strAjust[0] / statusArray[card.rare - 1],1);
			json += hp + "," + str + "," + GetDropRate (card.rare) + "]";
			// A comma only between entries, so the last entry has none.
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
		json += "]]";

		Debug.Log ("json:" + json);

		ConfirmManager.Instance.Dismiss (this.gameObject);
	}

	/// <summary>
	/// Rarities outside 1 to 5 are logged and get a rate of 0.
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
