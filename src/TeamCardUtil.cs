/*
 * Static helpers for the card list and team screens: reading a team slot's card, building warning
 * text before cards are consumed, keeping per-screen filter and sort settings, and producing
 * ordered CardOnHand id lists from SQL. Filter state lives in unprefixed GameFlagDao keys.
 * LoadFilter copies a screen's tagged keys into them and SaveFilter copies them back, so
 * LoadFilter should run before sorting and SaveFilter after the user edits filters. SwitchOrder
 * picks a sort, the GetSorted helpers attach the static database as EnglishRPGStatic, and each
 * query appends the WHERE clause that GetFilterWhere builds from those flags.
 */
using System;
using System.Collections.Generic;

public static class TeamCardUtil
{
	/// <summary>
	/// Each filter name serves both as an unprefixed working flag key and, with tag plus an
	/// underscore in front, as a per-screen saved key. A true value means that category is shown,
	/// and every read of these flags defaults to true.
	/// </summary>
	public const string FILLTER_FIRE = "FilterFire";
	public const string FILLTER_WATER = "FilterWater";
	public const string FILLTER_WIND = "FilterWind";
	public const string FILLTER_NORMAL = "FilterNormal";
	public const string FILLTER_RARE = "FilterRare";
	public const string FILLTER_CHO = "FilterCho";
	public const string FILLTER_ZETSU  = "FilterZetsu";
	public const string FILLTER_FORM1 = "FilterForm1";
	public const string FILLTER_FORM2 = "FilterForm2";
	public const string FILLTER_FORM3 = "FilterForm3";
	public const string FILLTER_FORM4 = "FilterForm4";
	public const string FILLTER_LOCKED  = "FilterLocked";
	public const string FILLTER_UNLOCKED = "FilterUnLocked";
	// ソート情報
	public const string PLAYER_PREF_OPTION = "SortingOption";
	public const string PLAYER_PREF_ORDER = "SortingOrder";

	/// <summary>
	/// Returns the card in zero-based team slot id of the current deck (PREF_KEY_NOW_DECKID,
	/// default 0). Slots are stored one-based, so id 0 reads slot 1, and a stored 0 means empty and
	/// gives null.
	/// </summary>
	public static CardOnHand GetTeamCardId (int id)
	{
		var time = UnityEngine.Time.realtimeSinceStartup;

		var teamId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
		var cardOnHandId = DeckInfoArrayDao.GetInst ().Get (teamId, (id + 1));
		if (cardOnHandId == 0) {
			return null;
		}
		var card = CardOnHandDao.GetInst ().Get (cardOnHandId);
		// The slot points at a card that is no longer found, so the slot is reset to 0 and null is
		// returned; later reads then see it as empty.
		if (card == null) {
			DeckInfoArrayDao.GetInst ().Set (teamId, id + 1, 0);
		}
		return card;
	}

	/// <summary>
	/// Builds warning text for cards about to be consumed, with at most one line per kind: exceeded
	/// limit, max level, rarity above 2. Lines are separated by newlines with the trailing one
	/// removed, and an empty list or no match gives an empty string.
	/// </summary>
	public static string NeedConfirm (List<CardOnHand> sacrificeCardOnHandArray)
	{
		string ret = string.Empty;
		// One card with exceedLimit above 0 is enough, and the break stops a duplicate line.
		foreach (var card in sacrificeCardOnHandArray) {
			if (card.exceedLimit > 0) {
				ret += "※限界突破済みのゆるが含まれています。\n";
				break;
			}
		}
		
		bool hasMaxLevel = false;
		bool hasRare = false;
		foreach (var card in sacrificeCardOnHandArray) {
			Card cardMaster = CardDao.GetInst ().Get (card.cardId);
			// Cards whose master stageId is -1, 42 or 43 are left out of the level and rarity
			// checks, though they still count for the exceed-limit check above.
			if (cardMaster.stageId == -1 || cardMaster.stageId == 43 || cardMaster.stageId == 42) {
				continue;
			}
			
			// レベルMAXならメッセージ
			if (!hasMaxLevel) {
				// The level cap scales with the exceed-limit rate and is truncated to int: lvMax
				// 50 at rate 1.2 gives 60, so a level 60 card matches.
				if (card.level >= (int)(cardMaster.lvMax * card.GetExceedLimitRate ())) {
					ret += "※レベルMAXのキャラが含まれています。\n";
					hasMaxLevel = true;
				}
			}
			if (!hasRare) {
				if (cardMaster.rare > 2) { //チョウレアならメッセージ
					ret += "※レアなゆるが含まれています。\n";
					hasRare = true;
				}
			}
			
			// Once both lines are added nothing more can be appended, so the scan stops.
			if (hasMaxLevel && hasRare) {
				break;
			}
		}
		
		// Drops only the final newline: "A\nB\n" becomes "A\nB".
		if (!string.IsNullOrEmpty (ret)) {
			ret = ret.Substring (0, ret.Length - 1);
		}
		return ret;
	}

	/// <summary>
	/// Uses the same exceed-limit check as NeedConfirm, but the second check only flags max level.
	/// It applies to every card without the stageId exclusions and skips level 1 cards, so a card
	/// whose truncated cap is 1 never triggers it. No rarity line is added.
	/// </summary>
	public static string NeedConfirmForProgress (List<CardOnHand> sacrificeCardOnHandArray)
	{
		string ret = string.Empty;
		foreach (var card in sacrificeCardOnHandArray) {
			if (card.exceedLimit > 0) {
				ret += "※限界突破済みのゆるが含まれています。\n";
				break;
			}
		}
		foreach (var card in sacrificeCardOnHandArray) {
			Card cardMaster = CardDao.GetInst ().Get (card.cardId);
			// レベル1以外でMAXならメッセージ
			if (card.level != 1) {
				if (card.level >= (int)(cardMaster.lvMax * card.GetExceedLimitRate ())) {
					ret += "※レベルMAXのゆるが含まれています。\n";
					break;
				}
			}
		}

		if (!string.IsNullOrEmpty (ret)) {
			ret = ret.Substring (0, ret.Length - 1);
		}
		return ret;
	}

	/// <summary>
	/// Returns CardOnHand ids ordered by one SQL expression in the given direction, then by static
	/// Card id ascending to break ties. fieldName is inserted into the query text as written. Rows
	/// without a matching Card stay in the result through the left outer join unless the filter
	/// clause removes them.
	/// </summary>
	static List<int> GetSortedList (string fieldName, bool isAsc)
	{
		// ここで条件式を取り込む
		string filterWhere = GetFilterWhere ();
		var order = string.Empty;
		if (isAsc) {
			order = "asc";
		} else {
			order = "desc";
		}
		// The static database is attached as EnglishRPGStatic on dynamicDB just before the select,
		// so the Card table can be joined from the dynamic side.
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId " + filterWhere + " Order By " + fieldName + " " + order + " ,EnglishRPGStatic.Card.id asc");
	}

	/// <summary>
	/// Copies a screen's saved settings, stored under keys prefixed with tag and an underscore,
	/// into the unprefixed working keys that GetFilterWhere and HasFilter read. Unsaved filters
	/// default to true, the filter switch to false, and sort option and order to 0, so a screen
	/// that was never saved starts unfiltered.
	/// </summary>
	public static void LoadFilter (string tag)
	{
		var pref_key_isfilter = GameFlagDao.GetInst().GetFlag (tag + "_PREF_KEY_ISFILTER", false);
		var fillter_fire = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_FIRE, true);
		var fillter_water = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_WATER, true);
		var fillter_wind = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_WIND, true);
		var fillter_normal = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_NORMAL, true);
		var fillter_rare = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_RARE, true);
		var fillter_cho = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_CHO, true);
		var fillter_zetsu = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_ZETSU, true);
		var fillter_form1 = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_FORM1, true);
		var fillter_form2 = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_FORM2, true);
		var fillter_form3 = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_FORM3, true);
		var fillter_form4 = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_FORM4, true);
		var fillter_locked = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_LOCKED, true);
		var fillter_unlocked = GameFlagDao.GetInst().GetFlag (tag + "_" + FILLTER_UNLOCKED, true);
		// Sort option and order are read with IxdaLixPlayerPrefs, but written back through
		// GameFlagDao.SetInt.
		var pref_key_sortingoption = IxdaLixPlayerPrefs.GetInt (tag + "_" + PLAYER_PREF_OPTION, 0);
		var pref_key_sortingorder = IxdaLixPlayerPrefs.GetInt (tag + "_" + PLAYER_PREF_ORDER, 0);
		// The working keys are overwritten, so the settings of whichever screen loaded last stay
		// active until the next LoadFilter call.
		GameFlagDao.GetInst().SetFlag ("PREF_KEY_ISFILTER", pref_key_isfilter);
		GameFlagDao.GetInst().SetInt (PLAYER_PREF_OPTION, pref_key_sortingoption);
		GameFlagDao.GetInst().SetInt (PLAYER_PREF_ORDER, pref_key_sortingorder);
		GameFlagDao.GetInst().SetFlag (FILLTER_FIRE, fillter_fire);
		GameFlagDao.GetInst().SetFlag (FILLTER_WATER, fillter_water);
		GameFlagDao.GetInst().SetFlag (FILLTER_WIND, fillter_wind);
		GameFlagDao.GetInst().SetFlag (FILLTER_NORMAL, fillter_normal);
		GameFlagDao.GetInst().SetFlag (FILLTER_RARE, fillter_rare);
		GameFlagDao.GetInst().SetFlag (FILLTER_CHO, fillter_cho);
		GameFlagDao.GetInst().SetFlag (FILLTER_ZETSU, fillter_zetsu);
		GameFlagDao.GetInst().SetFlag (FILLTER_FORM1, fillter_form1);
		GameFlagDao.GetInst().SetFlag (FILLTER_FORM2, fillter_form2);
		GameFlagDao.GetInst().SetFlag (FILLTER_FORM3, fillter_form3);
		GameFlagDao.GetInst().SetFlag (FILLTER_FORM4, fillter_form4);
		GameFlagDao.GetInst().SetFlag (FILLTER_LOCKED, fillter_locked);
		GameFlagDao.GetInst().SetFlag (FILLTER_UNLOCKED, fillter_unlocked);
	}

	/// <summary>
	/// Does the reverse of LoadFilter: reads the working flags and sort values and writes them
	/// under tag-prefixed keys. Use the same tag as LoadFilter so the screen's next load sees these
	/// values.
	/// </summary>
	public static void SaveFilter (string tag)
	{
		var pref_key_isfilter = GameFlagDao.GetInst().GetFlag ("PREF_KEY_ISFILTER", false);
		var fillter_fire = GameFlagDao.GetInst().GetFlag (FILLTER_FIRE, true);
		var fillter_water = GameFlagDao.GetInst().GetFlag (FILLTER_WATER, true);
		var fillter_wind = GameFlagDao.GetInst().GetFlag (FILLTER_WIND, true);
		var fillter_normal = GameFlagDao.GetInst().GetFlag (FILLTER_NORMAL, true);
		var fillter_rare = GameFlagDao.GetInst().GetFlag (FILLTER_RARE, true);
		var fillter_cho = GameFlagDao.GetInst().GetFlag (FILLTER_CHO, true);
		var fillter_zetsu = GameFlagDao.GetInst().GetFlag (FILLTER_ZETSU, true);
		var fillter_form1 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM1, true);
		var fillter_form2 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM2, true);
		var fillter_form3 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM3, true);
		var fillter_form4 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM4, true);
		var fillter_locked = GameFlagDao.GetInst().GetFlag (FILLTER_LOCKED, true);
		var fillter_unlocked = GameFlagDao.GetInst().GetFlag (FILLTER_UNLOCKED, true);
		// Sort option and order are read here through IxdaLixPlayerPrefs from the unprefixed keys,
		// and written through GameFlagDao.SetInt under the tagged keys.
		var pref_key_sortingoption = IxdaLixPlayerPrefs.GetInt (PLAYER_PREF_OPTION, 0);
		var pref_key_sortingorder = IxdaLixPlayerPrefs.GetInt (PLAYER_PREF_ORDER, 0);
		GameFlagDao.GetInst().SetFlag (tag + "_PREF_KEY_ISFILTER", pref_key_isfilter);
		GameFlagDao.GetInst().SetInt (tag + "_" + PLAYER_PREF_OPTION, pref_key_sortingoption);
		GameFlagDao.GetInst().SetInt (tag + "_" + PLAYER_PREF_ORDER, pref_key_sortingorder);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_FIRE, fillter_fire);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_WATER, fillter_water);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_WIND, fillter_wind);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_NORMAL, fillter_normal);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_RARE, fillter_rare);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_CHO, fillter_cho);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_ZETSU, fillter_zetsu);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_FORM1, fillter_form1);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_FORM2, fillter_form2);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_FORM3, fillter_form3);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_FORM4, fillter_form4);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_LOCKED, fillter_locked);
		GameFlagDao.GetInst().SetFlag (tag + "_" + FILLTER_UNLOCKED, fillter_unlocked);
	}

	/// <summary>
	/// Reports whether any category flag is switched off. The PREF_KEY_ISFILTER switch is not read,
	/// so this can return true while GetFilterWhere returns an empty string.
	/// </summary>
	public static bool HasFilter ()
	{
		var fillter_fire = GameFlagDao.GetInst().GetFlag (FILLTER_FIRE, true);
		var fillter_water = GameFlagDao.GetInst().GetFlag (FILLTER_WATER, true);
		var fillter_wind = GameFlagDao.GetInst().GetFlag (FILLTER_WIND, true);
		var fillter_normal = GameFlagDao.GetInst().GetFlag (FILLTER_NORMAL, true);
		var fillter_rare = GameFlagDao.GetInst().GetFlag (FILLTER_RARE, true);
		var fillter_cho = GameFlagDao.GetInst().GetFlag (FILLTER_CHO, true);
		var fillter_zetsu = GameFlagDao.GetInst().GetFlag (FILLTER_ZETSU, true);
		var fillter_form1 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM1, true);
		var fillter_form2 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM2, true);
		var fillter_form3 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM3, true);
		var fillter_form4 = GameFlagDao.GetInst().GetFlag (FILLTER_FORM4, true);
		var fillter_locked = GameFlagDao.GetInst().GetFlag (FILLTER_LOCKED, true);
		var fillter_unlocked = GameFlagDao.GetInst().GetFlag (FILLTER_UNLOCKED, true);

		// Only the case with all thirteen flags on counts as having no filter.
		if (fillter_fire && fillter_water && fillter_wind && fillter_normal && fillter_rare && fillter_cho &&
			fillter_zetsu && fillter_form1 && fillter_form2 && fillter_form3 && fillter_form4 &&
			fillter_locked && fillter_unlocked) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Builds a SQL WHERE clause from the working flags, or returns an empty string when the switch
	/// is off or no group narrows the result. Groups are joined with "and" in this order:
	/// attribute, form, rarity, lock state. A group with all its flags on, or all off, adds
	/// nothing, so turning off every option of a group shows all cards rather than none.
	/// </summary>
	public static string GetFilterWhere ()
	{
		var pref_key_isfilter = GameFlagDao.GetInst().GetFlag("PREF_KEY_ISFILTER", false);
		if (!pref_key_isfilter) {
			return string.Empty;
		}

		var fillter_fire = GameFlagDao.GetInst().GetFlag(FILLTER_FIRE, true);
		var fillter_water = GameFlagDao.GetInst().GetFlag(FILLTER_WATER, true);
		var fillter_wind = GameFlagDao.GetInst().GetFlag(FILLTER_WIND, true);
		var fillter_normal = GameFlagDao.GetInst().GetFlag(FILLTER_NORMAL, true);
		var fillter_rare = GameFlagDao.GetInst().GetFlag(FILLTER_RARE, true);
		var fillter_cho = GameFlagDao.GetInst().GetFlag(FILLTER_CHO, true);
		var fillter_zetsu = GameFlagDao.GetInst().GetFlag(FILLTER_ZETSU, true);
		var fillter_form1 = GameFlagDao.GetInst().GetFlag(FILLTER_FORM1, true);
		var fillter_form2 = GameFlagDao.GetInst().GetFlag(FILLTER_FORM2, true);
		var fillter_form3 = GameFlagDao.GetInst().GetFlag(FILLTER_FORM3, true);
		var fillter_form4 = GameFlagDao.GetInst().GetFlag(FILLTER_FORM4, true);
		var fillter_locked = GameFlagDao.GetInst().GetFlag(FILLTER_LOCKED, true);
		var fillter_unlocked = GameFlagDao.GetInst().GetFlag(FILLTER_UNLOCKED, true);

		// Each attribute flag adds a fixed set of values between 1 and 7 to hash, and values in no
		// selected set are excluded below. For fire alone, hash is {1,4,6,7}, which yields "(
		// Card.attribute != 2 and Card.attribute != 3 and Card.attribute != 5)".
		HashSet<int> hash = new HashSet<int>();
		bool boolWhere = false;
		string filterWhere = "Where ";
		if (fillter_fire) {
			hash.Add(1);
			hash.Add(4);
			hash.Add(6);
			hash.Add(7);
		}
		if (fillter_water) {
			hash.Add(2);
			hash.Add(4);
			hash.Add(5);
			hash.Add(7);
		}
		if (fillter_wind) {
			hash.Add(3);
			hash.Add(5);
			hash.Add(6);
			hash.Add(7);
		}
		
		// With all 7 values present nothing is excluded, and with none selected the group is
		// skipped. In every other case at least one value is missing, so the loop appends at least
		// one " and" for the trim to remove.
		if (hash.Count != 7 && hash.Count != 0) {
			filterWhere += "(";
			for (int i = 1; i <= 7; i++) {
				if (!hash.Contains(i)) {
					filterWhere += " Card.attribute != " + i + " and";
				}
			}
			// LastIndexOf finds the dangling " and" after the last clause and cuts it before the
			// closing parenthesis.
			filterWhere = filterWhere.Substring(0, filterWhere.LastIndexOf(" and")) + ")";
			boolWhere = true;
		}
		
		if (fillter_form1 && fillter_form2 && fillter_form3 && fillter_form4) {
			// 全部ONなら何もしない
		} else {
			if ((!fillter_form1) && (!fillter_form2) && (!fillter_form3) && (!fillter_form4)) {
				// 全部OFFなら何もしない
			} else {
				// boolWhere records whether an earlier group was written, so " and " goes only
				// between groups and never right after "Where ".
				if (boolWhere) {
					filterWhere += " and ";
				}
				boolWhere = true;
				filterWhere += "(";
				// With form4 on, max-form cards are kept along with any chosen form numbers: form4
				// with form1 gives "( Card.nowForm = Card.maxForm or Card.nowForm = 1)".
				if (fillter_form4) {
					filterWhere += " Card.nowForm = Card.maxForm or";
					if (fillter_form1) {
						filterWhere += " Card.nowForm = 1 or";
					}
					if (fillter_form2) {
						filterWhere += " Card.nowForm = 2 or";
					}
					if (fillter_form3) {
						filterWhere += " Card.nowForm = 3 or";
					}
					filterWhere = filterWhere.Substring(0, filterWhere.LastIndexOf(" or")) + ")";
				} else {
					// With form4 off, max-form cards are excluded and any chosen numbers narrow
					// the result further: form2 alone gives "( Card.nowForm != Card.maxForm and (
					// Card.nowForm = 2))". The ")" appended after the inner block closes the
					// parenthesis opened above.
					filterWhere += " Card.nowForm != Card.maxForm ";
					if (fillter_form1 || fillter_form2 || fillter_form3) {
						filterWhere += "and (";
						if (fillter_form1) {
							filterWhere += " Card.nowForm = 1 or";
						}
						if (fillter_form2) {
							filterWhere += " Card.nowForm = 2 or";
						}
						if (fillter_form3) {
							filterWhere += " Card.nowForm = 3 or";
						}
						filterWhere = filterWhere.Substring(0, filterWhere.LastIndexOf(" or")) + ")";
					}
					
					filterWhere += ")";
				}
			}
		}
		
		if (fillter_normal && fillter_rare && fillter_cho && fillter_zetsu) {
			
		} else {
			if ((!fillter_normal) && (!fillter_rare) && (!fillter_cho) && (!fillter_zetsu)) {
				// 全部OFFなら何もしない
			} else {
				if (boolWhere) {
					filterWhere += " and ";
				}
				boolWhere = true;
				filterWhere += "(";
				// Each rarity flag adds its rare values, and FilterZetsu covers both 4 and 5.
				// Normal and cho together give "( Card.rare = 1 or Card.rare = 3)".
				if (fillter_normal) {
					filterWhere += " Card.rare = 1 or";
				}
				if (fillter_rare) {
					filterWhere += " Card.rare = 2 or";
				}
				if (fillter_cho) {
					filterWhere += " Card.rare = 3 or";
				}
				if (fillter_zetsu) {
					filterWhere += " Card.rare = 4 or Card.rare = 5 or";
				}
				filterWhere = filterWhere.Substring(0, filterWhere.LastIndexOf(" or")) + ")";
			}
		}
		if (fillter_locked && fillter_unlocked) {
			
		} else {
			if (!fillter_locked && !fillter_unlocked) {
				
			} else {
				if (boolWhere) {
					filterWhere += " and ";
				}
				boolWhere = true;
				// Exactly one of the two lock flags is on here. The unlocked branch uses COALESCE
				// so a NULL locked column counts as 0.
				if (fillter_locked) {
					filterWhere += " CardOnHand.locked = 1 ";
				} else {
					filterWhere += " COALESCE(CardOnHand.locked,0) = 0 ";
				}
			}
		}
		
		// The switch was on but every group was skipped, so the bare "Where " is dropped and the
		// query text stays valid.
		if (!boolWhere) {
			filterWhere = string.Empty;
		}
		return filterWhere;
	}
	
	/// <summary>
	/// Works like GetSortedList with a second sort key in its own direction, followed by static
	/// Card id ascending as the final tiebreaker.
	/// </summary>
	static List<int> GetSortedList2 (string fieldName, bool isAsc, string fieldName2, bool isAsc2)
	{
		string order = string.Empty;
		string order2 = string.Empty;
		if (isAsc) {
			order = "asc";
		} else {
			order = "desc";
		}
		if (isAsc2) {
			order2 = "asc";
		} else {
			order2 = "desc";
		}
		string filterWhere = GetFilterWhere ();
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId " + filterWhere + " Order By " + fieldName + " " + order + " , " + fieldName2 + " " + order2 + " ,EnglishRPGStatic.Card.id asc");
	}

	/// <summary>
	/// Three-key version. The SwitchOrder cases that call it fix the second and third keys to
	/// ascending and vary only the first.
	/// </summary>
	static List<int> GetSortedList3 (string fieldName, bool isAsc, string fieldName2, bool isAsc2, string fieldName3, bool isAsc3)
	{
		string order = string.Empty;
		string order2 = string.Empty;
		string order3 = string.Empty;
		if (isAsc) {
			order = "asc";
		} else {
			order = "desc";
		}
		if (isAsc2) {
			order2 = "asc";
		} else {
			order2 = "desc";
		}
		if (isAsc3) {
			order3 = "asc";
		} else {
			order3 = "desc";
		}
		string filterWhere = GetFilterWhere ();
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId " + filterWhere + " Order By " + fieldName + " " + order + " , " + fieldName2 + " " + order2 + " , " + fieldName3 + " " + order3 + " ,EnglishRPGStatic.Card.id asc");
	}
	
	// 特殊ソート
	static List<int> GetSortedByProvince (bool isAsc)
	{
		// Orders provinces with hasLocalGacha first (descending), then by province id in the
		// requested direction, then by stage id, card stageId and card id ascending. Only the
		// province id follows isAsc.
		string order = string.Empty;
		if (isAsc) {
			order = "asc";
		} else {
			order = "desc";
		}
		string filterWhere = GetFilterWhere ();
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId Left Outer Join Stage On EnglishRPGStatic.Card.stageId = EnglishRPGStatic.Stage.id Left Outer Join EnglishRPGStatic.Province On EnglishRPGStatic.Stage.province = EnglishRPGStatic.Province.id " + filterWhere + " Order By EnglishRPGStatic.Province.hasLocalGacha desc,EnglishRPGStatic.Province.id " + order + " ,EnglishRPGStatic.Stage.id asc,EnglishRPGStatic.Card.stageId asc, EnglishRPGStatic.Card.id asc");
	}

	/** ソート条件 */
	public static List<int> SwitchOrder (int pos, bool order)
	{
		// Maps a sort position to a query and returns ordered CardOnHand ids, or null for any
		// position outside 0 to 11. In case 0 a true order gives descending ids, while the other
		// cases pass order as the ascending flag.
		List<int> sortedCardOnHandIdArray = new List<int> ();

		switch (pos) {
		case 0:
			string filterWhere0 = GetFilterWhere ();
			// Case 0 builds its own query ordered only by CardOnHand.id. It applies the filter
			// clause but adds no Card id tiebreaker.
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
			if (order) {
				sortedCardOnHandIdArray = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId " + filterWhere0 + " Order By CardOnHand.id desc");
			} else {
				sortedCardOnHandIdArray = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand Left outer Join EnglishRPGStatic.Card On EnglishRPGStatic.Card.id = CardOnHand.cardId " + filterWhere0 + " Order By CardOnHand.id asc");
			}
			break;
		case 1:
			sortedCardOnHandIdArray = GetSortedList ("Card.cost", order);
			break;
		case 2:
			//属性順
			sortedCardOnHandIdArray = GetSortedList ("Card.attribute", order);
			break;
		case 3:
			// HP is interpolated by level between hpBase and hpMax: hpBase 100, hpMax 500, level
			// 10 and lvMax 40 give 100 + 400 * 10 / 40 = 200. Case 5 does the same for strength.
			sortedCardOnHandIdArray = GetSortedList ("(Card.hpBase + ((Card.hpMax - Card.hpBase) *(CardOnHand.level)/(Card.lvMax)))", order);
			break;
		case 4:
			//レベル順
			sortedCardOnHandIdArray = GetSortedList ("CardOnHand.level", order);
			break;
		case 5:
			sortedCardOnHandIdArray = GetSortedList ("(Card.strBase + ((Card.strMax - Card.strBase) *(CardOnHand.level)/(Card.lvMax)))", order);
			break;
		case 6:
			sortedCardOnHandIdArray = GetSortedList ("Card.salePrice", order);
			break;
		case 7:
			//図鑑順
			sortedCardOnHandIdArray = GetSortedByProvince (order);
			break;
		case 8:
			// Cases 8 and 10 use the same three columns in a different priority, and only the
			// leading key takes the requested direction.
			sortedCardOnHandIdArray = GetSortedList3 ("Card.needCount", order, "Card.nsId", true, "Card.nsAllyRange", true);
			break;
		case 9:
			sortedCardOnHandIdArray = GetSortedList2 ("Card.lsId", order, "Card.lsAllyRange", true);
			break;
		case 10:
			sortedCardOnHandIdArray = GetSortedList3 ("Card.nsId", order, "Card.nsAllyRange", true, "Card.needCount", true);
			break;
		case 11:
			sortedCardOnHandIdArray = GetSortedList ("Card.rare", order);
			break;
		default:
			UnityEngine.Debug.Log ("sorting position should be from 0 - 5");
			return null;
		}
		
		// An empty result, whether from a filter that matches nothing or from an empty table, is
		// replaced by every CardOnHand id with no filter or order. Callers therefore get the full
		// unsorted list rather than an empty one.
		if (sortedCardOnHandIdArray.Count == 0) {
			sortedCardOnHandIdArray = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select CardOnHand.id from CardOnHand");
		}
		return sortedCardOnHandIdArray;
	}
}
