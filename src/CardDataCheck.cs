/*
 * Validates every card row from CardDao when the Unity component starts, and reports problems
 * through Debug.LogError. Start first runs the checks that need the whole list: unique ids,
 * evolution links, evolution stock lists and the form sequence. It then runs the single-card field
 * checks on each card in list order. Each check returns a bool, but Start discards them, so the
 * console log is the only result. The cross-row checks rely on the row order that CardDao.GetAll
 * returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class CardDataCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//Card Check

		List<Card> cardList = CardDao.GetInst().GetAll();
		// Each of these four list checks stops at the first failing card, so a later bad card for
		// the same rule is only reported once the earlier one passes.
		CheckCardId (cardList);
		CheckEvolutionId (cardList);
		CheckEvolutionStocks (cardList);
		CheckNowForm (cardList);

		// Every single-card check runs for every card even after another check failed, so one card
		// can produce several error lines.
		for (int i = 0; i < cardList.Count; i++) {
			CheckName (cardList[i]);
	
			CheckIncidence (cardList[i]);

			CheckMaxForm(cardList[i]);
	
			CheckAttribute (cardList[i]);
	
			CheckRank (cardList[i]);
	
			CheckCost (cardList[i]);
	
			CheckHpBase (cardList[i]);
	
			CheckStrBase (cardList[i]);
	
			CheckStrMax (cardList[i]);
	
			CheckLvMax (cardList[i]);
	
			CheckEvolutionCost (cardList[i]);
	
			CheckSalePrice (cardList[i]);
	
			CheckEnhanceValue (cardList[i]);
	
			CheckAttackType (cardList[i]);
	
			CheckAttacInterval (cardList[i]);
	
			CheckHpMax (cardList[i]);
			
			CheckLsId(cardList[i]);

			CheckLsDetailId(cardList[i]);

			CheckLsAllyRange(cardList[i]);

			CheckLsEnemyRange(cardList[i]);

			CheckLsAmountType(cardList[i]);

			CheckLsAmount(cardList[i]);

			CheckNeedCount(cardList[i]);

			CheckTime(cardList[i]);

			CheckNsId(cardList[i]);

			CheckNsEnemyRange(cardList[i]);

			CheckNsDetailId(cardList[i]);

			CheckNsAllyRange(cardList[i]);

			CheckNsAmountType(cardList[i]);

			CheckNsAmount(cardList[i]);

			CheckCommentandCommentEnglish(cardList[i]);
		}
	}

	/// <summary>
	/// The dictionary serves only as a set of seen ids, and its string value is never read.
	/// Example: ids 1, 2, 1 log "not unique: 1" at the third row and return false. An empty list
	/// returns true.
	/// </summary>
	public bool CheckCardId (List<Card> cardList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < cardList.Count; i++) {
			if (!tempDict.ContainsKey(cardList[i].id)) {
				tempDict.Add (cardList[i].id, "Card Id is listed");
			} else {
				Debug.LogError ("Card ID is not unique: " + cardList[i].id);
				return false;
			}
		}
		Debug.Log ("Card id is unique");
		return true;
	}

	public bool CheckName (Card card) {
		// Both null and the empty string fail. A null name shows as empty text in the message,
		// while whitespace-only names pass.
		if (card.name == string.Empty || card.name == null) {
			Debug.LogError ("Card name: " + card.name + " is not on definition at id: "+card.id);
			return false;
		}
		Debug.Log ("Card name is not empty");
		return true;
	}

	public bool CheckIncidence (Card card) {
		int incidence = card.incidence;
		// Only the exact values 0 and 100 pass; for example 50 fails.
		if (incidence == 0 || incidence == 100) {
			Debug.Log ("Card incidence is ok");
			return true;
		}
		Debug.LogError ("Card Incidence: " + incidence + " is not in definition at id: " +card.id);
		return false;
	}

	/// <summary>
	/// Treats the list as evolution chains stored in consecutive rows. A form of 1 starts a chain,
	/// and any form from 2 to 4 must be exactly one more than the previous row's form. Example:
	/// forms 1,2,3,1,2 pass; forms 1,3 fail at the 3.
	/// </summary>
	public bool CheckNowForm (List<Card> cardList) {
		for (int i = 0; i < cardList.Count; i++) {
			int nowForm = cardList[i].nowForm;
			if (nowForm == 1) {
				continue;
			} else if (nowForm <= 0 || 5 <= nowForm) {
				Debug.LogError ("Card nowForm: " + nowForm + " should be at range 1 ~ 4 ");
				return false;
			}
			// The first row has no predecessor, so 0 is used and only form 1 can pass there.
			int nextForm = (i > 0) ? cardList[i-1].nowForm : 0;
			if (nowForm == (nextForm + 1)) {
				continue;
			} else {
				Debug.LogError ("Card nowForm: " + nowForm + " is not in sequence on id: " + cardList[i].id);
				return false;
			}
		}
		Debug.Log ("Card nowForm is okay");
		return true;
	}

	/// <summary>
	/// nowForm must not exceed maxForm, and maxForm must be one of 1, 2 or 4. Example: nowForm 2
	/// with maxForm 4 passes; nowForm 1 with maxForm 3 fails at the second test. Success is not
	/// logged.
	/// </summary>
	public bool CheckMaxForm (Card card) {
		int maxForm = card.maxForm;
		int currentForm = card.nowForm;
		if (currentForm > maxForm) {
			Debug.LogError ("Card nowForm" + currentForm + " is less than or equal maxForm" + maxForm + " id: "+card.id);
			return false;
		}
		else if (maxForm == 1 || maxForm == 2 || maxForm == 4) {
			return true;
		} 
		Debug.LogError ("Card nowForm" + maxForm + " should be 1 ~ 4 at  id: " + card.id);
		return false;
	}

	/// <summary>
	/// Accepts the seven values 1 to 7 inclusive.
	/// </summary>
	public bool CheckAttribute (Card card) {
		int attribute = card.attribute; 
		if (attribute == 1 || attribute == 2 || attribute == 3 || attribute == 4 || attribute == 5 || attribute == 6 || attribute == 7) {
			Debug.Log ("Card attribute is ok");
			return true;
		}
		Debug.LogError ("Card attribute" + attribute + " is not on definition at id: "+card.id);
		return false;
	}

	public bool CheckRank (Card card) {
		int rank = card.rank;
		if (1 <= rank && rank <= 7) {
			Debug.Log ("Card rank is ok");
			return true;
		}
		Debug.LogError ("Card rank" + rank + " is not on definition at id : " + card.id);
		return false;
	}

	/// <summary>
	/// Accepts 1 to 99 inclusive, so a cost of 0 fails.
	/// </summary>
	public bool CheckCost (Card card) {
		int cost = card.cost;
		if (1 <= cost && cost <= 99) {
			Debug.Log ("Card cost is ok");
			return true;
		}
		Debug.LogError ("Card cost: " + cost + "is not on definition at id: " + card.id);
		return false;
	}

	public bool CheckHpBase (Card card) {
		int hpBase = card.hpBase;
		if (1 <= hpBase && hpBase <= 5000) {
			Debug.Log ("Card hpBase is ok");
			return true;
		}
		Debug.LogError ("Card hpBase: "+ hpBase + " is not on definition at id : " + card.id);
		return false;
	}

	public bool CheckStrBase (Card card) {
		int strBase = card.strBase;
		if (1 <= strBase && strBase <= 5000) {
			Debug.Log ("Card strBase is ok");
			return true;
		}
		Debug.LogError ("Card strBase: "+ strBase + " is not on definition at id: "+card.id);
		return false;
	}

	/// <summary>
	/// hpMax must be at least hpBase and also within 1 to 5000. The ordering test runs first, so
	/// hpBase 100 with hpMax 50 reports the ordering error, not the range.
	/// </summary>
	public bool CheckHpMax (Card card) {
		int hpMax = card.hpMax;
		int hpBase = card.hpBase;
		if (hpBase > hpMax) {
			Debug.LogError ("Card hpBase" + hpMax + "is not more than at id: " + card.id);
			return false;
		} else if (1 <= hpMax && hpMax <= 5000) {
			return true;
		} 
		Debug.LogError ("Card hpBase" + hpMax + "is less than hpMax should be within 1 ~ 5000 at id: " + card.id);
		return false;
	}

	/// <summary>
	/// Same order of tests as CheckHpMax: strBase 10 with strMax 6000 passes the ordering test and
	/// then fails the 1 to 5000 range.
	/// </summary>
	public bool CheckStrMax (Card card) {
		int strMax = card.strMax;
		int strBase = card.strBase;
		if (strBase > strMax) {
			Debug.LogError ("Card stBase "+ strBase+ " is not less than stMax" + strMax + " id: " + card.id);
			return false;
		} else if (1 <= strMax && strMax <= 5000) {
			return true;
		} 
		Debug.LogError ("Card stBase" + strMax + " should be 1 ~ 5000  id: " + card.id);
		return false;
	}

	public bool CheckLvMax (Card card) {
		int lvMax = card.lvMax;
		if (1 <= lvMax && lvMax <= 99) {
			Debug.Log ("Card lvMax is ok");
			return true;
		}
		Debug.LogError ("Card lvMax" + lvMax + "is not on definition at id: " + card.id);
		return false;
	}

	/// <summary>
	/// Links each card to its next form by list position. A card at its final form (nowForm equals
	/// maxForm) must have evolutionId 0. An earlier form must point at the id of the very next row,
	/// or hold the literal 312, which is accepted without a lookup. Example: id 10 (form 1 of 2,
	/// evolutionId 11) followed by id 11 (form 2 of 2, evolutionId 0) passes.
	/// </summary>
	public bool CheckEvolutionId (List<Card> cardList) {
		for (int i = 0; i < cardList.Count; i++) {
			int evolutionId = cardList [i].evolutionId;
			int nowForm = cardList [i].nowForm;
			int maxForm = cardList [i].maxForm;

			if (nowForm == maxForm) {
				if (evolutionId == 0) {
					continue;
				} else {
					Debug.LogError ("Card EvolutionId is not 0 but nowForm and maxform are equal at id: "+ cardList[i].id);
					return false;
				}
			} 
			else if (nowForm < maxForm) {
				if (evolutionId == 312) {
					continue;
				} else if (i + 1 < cardList.Count && evolutionId == cardList[i+1].id) {
					continue;
				} else {
					Debug.LogError ("Card EvolutionId NowForm: " + nowForm + " is not less than maxForm: " + maxForm + " id: "+evolutionId + " at Card id: " + cardList[i].id);
					return false;
				}
			}
			// Reached only when nowForm is greater than maxForm.
			Debug.LogError ("Card EvolutionId is not correct at: " + cardList [i].id);
			return false;
		}
		Debug.Log ("Card evolutionId is ok");
		return true;
	}

	/// <summary>
	/// Null or empty stock text counts as no stocks and passes. Otherwise MiniJSON must parse it as
	/// a JSON array of 1 to 8 entries, each an id that CardDao can find. Example: "[101,102]"
	/// passes if both cards exist, while "{}" parses to a dictionary, not an IList, and fails.
	/// </summary>
	public bool CheckEvolutionStocks(List<Card> cardList) {
		
		for (int i = 0; i < cardList.Count; i++) {
			if (cardList[i].evolutionStocks == string.Empty || cardList[i].evolutionStocks == null) {
				Debug.Log ("Card EvolutionStocks is okay");
				continue;
			}
			IList IL = Json.Deserialize (cardList[i].evolutionStocks) as IList;
			if (IL == null) {
				Debug.LogError ("Card evolutionStocks: " + cardList[i].evolutionStocks + " is not on definition at id: "+cardList[i].id);
				return false;
			}
			int count = IL.Count;
			if (count < 1 || 8 < count) {
				Debug.LogError ("Card EvolutionStocks: "+ cardList[i].evolutionStocks+ " is wrong at count;" + count);
				return false;
			}

			foreach (var item in IL) {
				// Each entry is turned back into text and read with int.Parse, so an entry that is
				// not integer text, such as 1.5 or a word, throws instead of logging.
				int id = int.Parse (item.ToString());
				if (CardDao.GetInst ().Get (id) == null) {
					Debug.LogError ("Card EvolutionStocks: "+ cardList[i].evolutionStocks +" is wrong at Id;" + cardList[i].id);
					return false;
				}
			}
		}
		Debug.Log ("Card Evolutions is okay");
		return true;
	}

	/// <summary>
	/// A cost from 1 to 1000000 passes whatever the evolutionId. A cost of 0 passes only when
	/// evolutionId is also 0.
	/// </summary>
	public bool CheckEvolutionCost (Card card) {
		int evolutionCost = card.evolutionCost;
		int evolutionId = card.evolutionId;
		if (1 <= evolutionCost && evolutionCost <= 1000000) {
			Debug.Log ("Card EvolutionCost is ok");
			return true;
		} else if (evolutionCost == 0 && evolutionId == 0) {
			Debug.Log ("Card EvolutionCost is ok");
			return true;
		} 
		Debug.LogError ("Card evolutionCost: " + evolutionCost + " is not on definition at id: "+card.id);
		return false;
	}

	/// <summary>
	/// A price of 0 is accepted only for card id 9999; every other card needs 1 to 10000000.
	/// </summary>
	public bool CheckSalePrice (Card card) {
		int salePrice = card.salePrice;
		if (salePrice == 0 && card.id == 9999) {
			return true;
		} else if (1 <= salePrice && salePrice <= 10000000) {
			return true;
		} 
	
		Debug.LogError ("Card salePrice : " + salePrice + " is not on definition at Id: " +card.id);
		return false;
	}

	public bool CheckEnhanceValue (Card card) {
		int enhanceValue = card.enhanceValue;
		if (1 <= enhanceValue && enhanceValue <= 999 ) {
			return true;
		} 
		Debug.LogError ("Card enhanceValue: " + enhanceValue + " doesn't have any value at id: "+ card.id);
		return false;
	}

	public bool CheckAttacInterval (Card card) {
		int attackInterval = card.attackInterval;
		if (1 <= attackInterval && attackInterval <= 5) {
			return true;
		} 
		Debug.LogError ("Card attackInterval is : " + attackInterval + " doesn't have a value at id: "+card.id);
		return false;
	}

	/// <summary>
	/// Accepts 1, 2, 3 or 9, so 4 to 8 fail.
	/// </summary>
	public bool CheckAttackType (Card card) {
		int attackType = card.attackType;
		if ((1 <= attackType && attackType <= 3) || attackType == 9) {
			Debug.Log ("Card attackType is okay");
			return true;
		}
		Debug.LogError ("Card attackType: " + attackType + " is not on definition with id " + card.id);
		return false;
	}

	/// <summary>
	/// 0 is taken on its own branch before the 1 to 9 range, so the accepted range is 0 to 9, but
	/// success is logged only for nonzero values.
	/// </summary>
	public bool CheckLsId (Card card) {
		int lsId = card.lsId;
		if (lsId == 0) {
			return true;
		} else if (1 <= lsId && lsId <= 9) {
			Debug.Log ("Card LsID is okay");
			return true;
		}
		Debug.LogError ("Card  LsId: " + lsId + " is not on definition with id " + card.id);
		return false;
	}

	/// <summary>
	/// Like the other ls and ns checks below, 0 passes on its own branch, so the accepted range is
	/// 0 to 26.
	/// </summary>
	public bool CheckLsDetailId (Card card) {
		int lsDetailId = card.lsDetailId;
		if (lsDetailId == 0) {
			return true;
		} else if (1 <= lsDetailId && lsDetailId <= 26) {
			return true;
		}
		Debug.LogError ("Card lsDetailId: " + lsDetailId + " is not on definition with id " + card.id);
		return false;
	}

	public bool CheckLsAllyRange (Card card) {
		int lsAllyRange = card.lsAllyRange;
		if (lsAllyRange == 0) {
			return true;
		} else if (1 <= lsAllyRange && lsAllyRange <= 7) {
			return true;
		} 
		Debug.LogError ("Card LsAllyRange: " + lsAllyRange + " is not on definition with id "+ card.id);
		return false;
	}

	/// <summary>
	/// Any lsEnemyRange passes when lsAllyRange is 3; otherwise it must be 0 to 4. Example: ally 3
	/// with enemy 9 passes, while ally 2 with enemy 9 fails.
	/// </summary>
	public bool CheckLsEnemyRange (Card card) {
		int lsEnemyRange = card.lsEnemyRange;
		int lsAllyRange = card.lsAllyRange;
		if (lsAllyRange == 3 || lsEnemyRange == 0) {
			return true;
		} else if (1 <= lsEnemyRange && lsEnemyRange <= 4) {
			return true;
		} 
		Debug.LogError ("Card lsEnemyRange: " + lsEnemyRange + " is not on definition with id " + card.id);
		return false;
	}

	/// <summary>
	/// Only 0, 1 or 2 pass.
	/// </summary>
	public bool CheckLsAmountType (Card card) {
		int lsAmountType = card.lsAmountType;
		if (lsAmountType == 0) {
			return true;
		} else if (lsAmountType == 1 || lsAmountType == 2) {
			return true;
		} 
		Debug.LogError ("Card lsAmountType: " + lsAmountType + " is not on definition with id "+ card.id);
		return false;
	}

	public bool CheckLsAmount (Card card) {
		int lsAmount = card.lsAmount;
		if (lsAmount == 0) {
			return true;
		} else if (1 <= lsAmount && lsAmount <= 500) {
			return true;
		} 
		Debug.LogError ("Card lsAmount: " +lsAmount + " is not on definition with id " + card.id);
		return false;
	}

	public bool CheckNsId (Card card) {
		int nsId = card.nsId;
		if (nsId == 0) {
			return true;
		} else if (1 <= nsId && nsId <= 10) {
			return true;
		} 
		Debug.LogError ("Card nsId: " + nsId + " is not on definition with id " + card.id);
		return false;
	}

	public bool CheckNeedCount (Card card) {
		int needCount = card.needCount;
		if (needCount == 0) {
			return true;
		} else if (1 <= needCount && needCount <= 13) {
			return true;
		} 
		Debug.LogError ("Card needCount: " + needCount + " is not on definition with id "+ card.id);
		return false;
	}

	public bool CheckNsDetailId (Card card) {
		int nsDetailId = card.nsDetailId;
		if (nsDetailId == 0) {
			return true;
		} else if (1 <= nsDetailId && nsDetailId <= 37) {
			return true;
		} 
		Debug.LogError ("Card nsDetailId: " + nsDetailId + " is not on definition with id " + card.id);
		return false;
	}

	public bool CheckTime (Card card) {
		int time = card.time;
		if (time == 0) {
			return true;
		} else if (1 <= time && time <= 5) {
			return true;
		} 
		Debug.LogError ("Card time: " + time + " is not on definition with id "+ card.id);
		return false;
	}

	public bool CheckNsAllyRange (Card card) {
		int nsAllyRange = card.nsAllyRange;
		if (nsAllyRange == 0) {
			return true;
		} else if (1 <= nsAllyRange && nsAllyRange <= 60) {
			return true;
		} 
		Debug.LogError ("Card nsAllyRange : " + nsAllyRange + " is not on definition with id "+ card.id);
		return false;
	}

	public bool CheckNsEnemyRange (Card card) {
		int nsEnemyRange = card.nsEnemyRange;
		if (nsEnemyRange == 0) {
			return true;
		} else if (1 <= nsEnemyRange && nsEnemyRange <= 4) {
			return true;
		} 
		Debug.LogError ("Card nsEnemyRange : " + nsEnemyRange + " is not on definition with id "+ card.id);
		return false;
	}

	public bool CheckNsAmountType (Card card) {
		int nsAmountType = card.nsAmountType;
		if (nsAmountType == 0) {
			return true;
		} else if (nsAmountType == 1 || nsAmountType == 2) {
			return true;
		} 
		Debug.LogError ("Card nsAmountType: " +nsAmountType + " is not on definition with id "+ card.id);
		return false;
	}

	/// <summary>
	/// Accepts 0 to 1234 inclusive.
	/// </summary>
	public bool CheckNsAmount (Card card) {
		int nsAmount = card.nsAmount;
		if (nsAmount == 0) {
			return true;
		} else if (1 <= nsAmount && nsAmount <= 1234) {
			return true;
		} 
		Debug.LogError ("Card nsAmount: " + nsAmount + " is not on definition with id "+ card.id);
		return false;
	}

	/// <summary>
	/// Only a null comment fails. commentEnglish may be null, and empty strings pass in both
	/// fields.
	/// </summary>
	public bool CheckCommentandCommentEnglish (Card card) {
		string comment = card.comment;
		string commentEngish = card.commentEnglish;

		if (comment != null && commentEngish != null) {
			return true;
		} else if (comment != null && commentEngish == null) {
			return true; 
		}
		Debug.LogError ("Card comment or commentEnglish is null at id: "+card.id);
		return false;
	}
}
