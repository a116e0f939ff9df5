/*
 * Stores and looks up per-segment study progress (show and correct counts, star and master flags,
 * time) in the dynamic database, and selects segment ids from SegmentIndex for study lists. Each
 * query method builds its SQL by concatenation: a select or join head, the shared filter from
 * CreateWhere, then an optional ORDER BY, and hands the string to the StorageManagerFacade
 * singleton. SegmentState rows reach SegmentIndex through the string id "categoryId_segmentId"
 * that GetFreshState composes, so a state must carry that id when passed to Put or the joins will
 * not find it. GetInst hands out one lazily created shared instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/* article5の重要な原則
基本的に必要なメソッドの一覧:
プライマリーキーならGetとPut
プライマリーキーでないなら、GetとPutとGetListAllの３つ
それぞれの必要最低限のメソッドを作る。

GROUP BY系のGETのメソッドには,suffixとしてGroupByをつける
このクラスは、プライマリーキー。GroupByメソッドはない。
*/

public class SegmentStateDao {
		 	
    /// <summary>
    /// Shared instance, created on the first GetInst call; the class has no instance fields, so
    /// extra instances from the public constructor behave the same.
    /// </summary>
    private static SegmentStateDao inst;
    public SegmentStateDao() {
    }

    public static SegmentStateDao GetInst() {
		  if (inst == null) {
        inst = new SegmentStateDao();
	  	}
		  return inst;
    }

    /// <summary>
    /// Builds an in-memory state with every counter and flag at zero; nothing is stored until it is
    /// passed to Put. Example: an EnumCategory whose integer value is 2 with segmentId 15 gives id
    /// "2_15".
    /// </summary>
    public static SegmentState GetFreshState(EnumCategory category, int segmentId){
        SegmentState state = new SegmentState();
        state.categoryId = (int)category;
        state.id = state.categoryId + "_" + segmentId; //foreignkeyの同時性チェックのために、格納してる。それ以上でもなく以下でもない。
        state.segmentId =  segmentId;
        state.showCount = 0;
        state.correctCount = 0;
        state.starFlag = 0;
        state.time =0;
        state.masterFlag = 0;
        return state;
    }


    public int GetCount(EnumCategory category, int level, int typeId, EnumMark mark){
        string query = string.Empty;

// The join is always added here because CreateWhere may name SegmentState columns; the fragment
// has no SELECT or FROM of its own and goes to CountDynamicRecord<SegmentIndex>.
query += " Left Outer Join SegmentState On SegmentIndex.id = SegmentState.id";
        query += this.CreateWhere (category, level, typeId, mark);
        query += " ;";
        int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<SegmentIndex>(query);
        return count;
    }

    public void Put(SegmentState state){//replace
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put (state);
    }

    /// <summary>
    /// Matches on the segmentId and categoryId columns rather than the composed id; null means no
    /// row has been stored for that pair.
    /// </summary>
    public SegmentState Get(EnumCategory category, int segmentId) {
        string query = "Select * From SegmentState Where segmentId = " + segmentId + " and categoryId =" + (int)category + ";";
        List<SegmentState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<SegmentState>(query);
        if(dbSearch.Count == 0){
            return null;
        }
        return dbSearch[0];
    }

    /// <summary>
    /// Returns the matching segment ids shuffled by SQLite's RANDOM(). The join is added only when
    /// mark is not All, since only then does CreateWhere refer to SegmentState. Level 0 and typeId
    /// 0 mean no filter on those columns.
    /// </summary>
    public List<int> GetRondomly(EnumCategory category, int level= 0, int typeId = 0, EnumMark mark = EnumMark.All) {
        string query = "Select SegmentIndex.segmentId From SegmentIndex";
        if (mark != EnumMark.All) {
            query += " Left Outer Join SegmentState On SegmentIndex.id = SegmentState.id";
        }
        query += CreateWhere(category, level, typeId, mark);
        query += " ORDER BY RANDOM();";
        List<int> formIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt(query);
        if(formIndexList.Count == 0){
            return new List<int>();
        }
        return formIndexList;
    }

		/// <summary>
		/// Always joins SegmentState because the time, count and mark conditions use its columns;
		/// segments with no stored state get NULL in those columns through the left join.
		/// </summary>
		public List<int> Get(EnumCategory category, int level, int typeId, EnumMark mark, EnumSortType sortType, EnumSort sort) {
			string query = "Select SegmentIndex.segmentId From SegmentIndex";
			query += " Left Outer Join SegmentState On SegmentIndex.id = SegmentState.id";

      // For word categories the static database is attached to the dynamic connection as
      // EnglishRPGStatic, so its word table can be joined under the alias Word that the ABCSort
      // ORDER BY uses.
      if (sortType == EnumSortType.ABCSort) {
        if (category != EnumCategory.Grammer) {
          SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath() + "' AS EnglishRPGStatic;");
          switch (category) {
              case EnumCategory.Word:
                  query += " Left Outer Join WordTest AS Word On Word.segmentId = SegmentIndex.segmentId";
                  break;
              case EnumCategory.ToeicWord:
                  query += " Left Outer Join ToeicWord AS Word On Word.segmentId = SegmentIndex.segmentId";
                  break;
              default:
                  Debug.LogError("error");
                  break;
          }
        }
      }


			query += this.CreateWhere (category, level, typeId, mark);


			// Direction text comes from MyConst.GetSortName; a sortType not listed here adds no
			// ORDER BY and no closing semicolon.
			switch (sortType) {
         case EnumSortType.TimeSort:
             query += " ORDER BY time " + MyConst.GetSortName(sort) + ";";
             break;
			    case EnumSortType.ShowCountSort:
						 query += " ORDER BY showCount " + MyConst.GetSortName(sort) + ";";
		      break;
			    case EnumSortType.CorrectCountSort:
						 query += " ORDER BY correctCount " + MyConst.GetSortName(sort) + ";";
			      break;
          case EnumSortType.ABCSort:
              // Grammer has no word table joined, so alphabetical order falls back to segment id.
              if (category == EnumCategory.Grammer) {
                  query += " ORDER BY SegmentIndex.segmentId " + MyConst.GetSortName(sort) + ";";
              } else {
                  query += " ORDER BY Word.answer " + MyConst.GetSortName(sort) + ";";
              }
              break;
			}

			List<int> formIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt(query);
			if(formIndexList.Count == 0){
				return new List<int>();
			}
			return formIndexList;
		}

    /// <summary>
    /// Category is always filtered; typeId or levelId of 0 means "any". Master and Star require the
    /// flag to equal 1, which drops segments with no state row; UnMaster uses COALESCE so missing
    /// rows count as not mastered; All adds nothing and Review only logs. Example: category 1,
    /// typeId 3, levelId 0, Star gives " Where SegmentIndex.category = 1 and SegmentIndex.typeId =3
    /// and SegmentState.starFlag = 1".
    /// </summary>
    private string CreateWhere(EnumCategory category, int levelId, int typeId, EnumMark mark){
        string query = " Where SegmentIndex.category = " + (int)category;

        //カテゴリ
        if ( typeId != 0)
        {
            query += " and SegmentIndex.typeId =" + typeId;
        }

        //レベル
        if ( levelId != 0)
        {
            query += " and SegmentIndex.levelId =" + levelId;
        }

        if (mark == EnumMark.Master) {
            query += " and SegmentState.masterFlag = 1";
        }
        else if (mark == EnumMark.Review ) {
            Debug.LogError("NO Review");
        }
        else if (mark == EnumMark.Star ) {
            query += " and SegmentState.starFlag = 1";
        }
        else if (mark == EnumMark.UnMaster ) {
            query += " and COALESCE(SegmentState.masterFlag,0) = 0";
        }

        return query;

    }

}
