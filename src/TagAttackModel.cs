/*
 * Carries one attack result as six fields. The dictionary constructor parses each key from a
 * decoded JSON object, and ToJson writes the same keys back with MiniJSON, so the two must stay in
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class TagAttackModel
{
		public string playerId;
		public int enemyId;
		public float damage;
		public float leftHp;
		public int attribute;
		public int getCardId;

		public TagAttackModel ()
		{
				
		}

		/// <summary>
		/// Every key is required; values go through ToString and then Parse, so numbers and numeric
		/// strings both work.
		/// </summary>
		public TagAttackModel (IDictionary dic)
		{
				playerId = dic ["playerId"].ToString ();
				enemyId = int.Parse (dic ["enemyId"].ToString ());
				damage = float.Parse (dic ["damage"].ToString ());
				leftHp = float.Parse (dic ["leftHp"].ToString ());
				attribute = int.Parse (dic ["attribute"].ToString ());
				getCardId = int.Parse (dic ["getCardId"].ToString ());
		}

		public string ToJson ()
		{
				return MiniJSON.Json.Serialize (new Dictionary<object ,object>() {
						{ "playerId", playerId },
						{ "enemyId", enemyId },
						{ "damage", damage },
						{ "leftHp", leftHp },
						{ "attribute", attribute },
						{ "getCardId", getCardId }
				});
		}
}
