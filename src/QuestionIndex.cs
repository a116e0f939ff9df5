/*
 * Rebuilds a flat lookup table of question forms in the dynamic database from the content tables
 * in the static database. UpdateTable first empties the table, then reads each content family in
 * turn and inserts one row per question form. Each row's id joins the category, a test or segment
 * number and the form with underscores. Each family's inserts run between BEGIN and COMMIT, so
 * they are written as one transaction. CreateTabel must have made the table before UpdateTable
 * runs.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using System.Linq;

public class QuestionIndex
{
    public QuestionIndex ()
    {
    }

    [EasySQLiteManager.PrimaryKey]
    public string id { get; set; }
    public int category { get; set; }
    public int segmentId { get; set; }
    public int testId { get; set; }
    public int formId { get; set; }
    public int levelId { get; set; }
    public int typeId { get; set; }

    /// <summary>
    /// Values are formatted straight into the SQL text and only id is quoted, so the other six
    /// arguments must be numbers.
    /// </summary>
    private const string format = "INSERT INTO QuestionIndex (id,category,segmentId,testId,formId,levelId,typeId) values ('{0}',{1},{2},{3},{4},{5},{6});";
    /// <summary>
    /// Yields ids such as 1_12_3 for category 1, number 12 and form 3.
    /// </summary>
    private const string ID_FORMAT = "{0}_{1}_{2}";

    public static void CreateTabel()
    {
        // The column order here differs from the INSERT's, which does not matter because the
        // INSERT names its columns.
        string sql = "CREATE TABLE \"QuestionIndex\" (\"id\" Text PRIMARY KEY NOT NULL, \"category\" INTEGER,\"testId\" INTEGER,\"segmentId\" INTEGER,\"formId\" INTEGER,\"levelId\" INTEGER,\"typeId\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
    }

    public static void UpdateTable()
    {
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<QuestionIndex>();
        // This is the cap for word levels: every word row's level goes through Mathf.Min with it.
        int max = StudyFactory.CreateFactory (EnumCategory.Word).GetMaxLevel ();

        //単語の正方向
        List<WordTest> wordTestList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<WordTest>("Select segmentId,typeId,levelId,je,ej,sy,an,de From WordTest where je = 1");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
        // The query returns only rows with je = 1, so every word gets form 1, and forms 2 to 5
        // follow its ej, sy, an and de flags. For words, testId repeats segmentId.
        foreach(WordTest w in wordTestList){
            if (w.je == 1) {
                Insert (string.Format(ID_FORMAT,1,w.segmentId,1),1,w.segmentId,w.segmentId,1,Mathf.Min(max,w.levelId),w.typeId); 
            }
            if (w.ej == 1) {
                Insert (string.Format(ID_FORMAT,1,w.segmentId,2),1,w.segmentId,w.segmentId,2,Mathf.Min(max,w.levelId),w.typeId); 
            }
            if (w.sy == 1) {
                // Forms 3 and 4 sit two levels above the word's level and form 5 sits four above,
                // all capped at max. With max 10 and levelId 7, form 3 gets 9 and form 5 gets
                // min(10, 11) = 10.
                Insert (string.Format(ID_FORMAT,1,w.segmentId,3),1,w.segmentId,w.segmentId,3,Mathf.Min(max,w.levelId+2),w.typeId);
            }
            if (w.an == 1) {
                Insert (string.Format(ID_FORMAT,1,w.segmentId,4),1,w.segmentId,w.segmentId,4,Mathf.Min(max,w.levelId+2),w.typeId); 
            }
            if (w.de == 1) {
                Insert (string.Format(ID_FORMAT,1,w.segmentId,5),1,w.segmentId,w.segmentId,5,Mathf.Min(max,w.levelId+4),w.typeId);
            }
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");
        //文法
        List<QuestionIndex> grammerList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<QuestionIndex>("Select GrammerTest.testId as testId,GrammerTest.segmentId,GrammerTest.levelId,GrammerSegment.typeId,GrammerTest.formId "+
            "From GrammerTest Left Outer Join GrammerSegment On GrammerTest.segmentId = GrammerSegment.segmentId ");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
        foreach(QuestionIndex w in grammerList){
            // Grammar rows keep their own testId and formId, and take typeId from the joined
            // segment.
            Insert (string.Format(ID_FORMAT,2,w.testId,w.formId),2,w.segmentId,w.testId,w.formId,w.levelId,w.typeId); 
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");
        //発音
        List<QuestionIndex> PronunciationList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<QuestionIndex>("Select PronunciationWordDefinition.id as testId,PronunciationSegment.segmentId,PronunciationSegment.typeId From PronunciationTest Left Outer Join PronunciationWordDefinition On PronunciationTest.answerId = PronunciationWordDefinition.id Left Outer Join PronunciationSegment On PronunciationWordDefinition.segmentId = PronunciationSegment.segmentId");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
        foreach(QuestionIndex w in PronunciationList){
            // Each pronunciation test yields forms 2, 3 and 4 at level 0, keyed by the word
            // definition id.
            Insert (string.Format(ID_FORMAT,3,w.testId,2),3,w.segmentId,w.testId,2,0,w.typeId);
            Insert (string.Format(ID_FORMAT,3,w.testId,3),3,w.segmentId,w.testId,3,0,w.typeId);
            Insert (string.Format(ID_FORMAT,3,w.testId,4),3,w.segmentId,w.testId,4,0,w.typeId);
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");

        List<QuestionIndex> CenterList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<QuestionIndex>("Select testId,typeId From CenterTest");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
        foreach(QuestionIndex w in CenterList){
            // Category 4 rows carry no segment or level, so both are stored as 0, and the form is
            // always 1.
            Insert (string.Format(ID_FORMAT,4,w.testId,1),4,0,w.testId,1,0,w.typeId); 
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");
        //語彙
        List<QuestionIndex> toeicList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<QuestionIndex>("Select segmentId,typeId,levelId From ToeicWord");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
        foreach(QuestionIndex w in toeicList){
            // Each vocabulary row gives forms 1 and 2 under its segmentId, which also serves as
            // testId.
            Insert (string.Format(ID_FORMAT,5,w.segmentId,1),5,w.segmentId,w.segmentId,1,w.levelId,w.typeId); 
            Insert (string.Format(ID_FORMAT,5,w.segmentId,2),5,w.segmentId,w.segmentId,2,w.levelId,w.typeId); 
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");
    }

    private static void Insert(string id,int category,int segmentId,int testId,int formId,int levelId,int typeId){
        // id is the PRIMARY KEY, so inserting an id already in the table fails. UpdateTable clears
        // the table first so that a rebuild starts from empty.
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose(string.Format(format,id,category,segmentId,testId,formId,levelId,typeId));
    }

}
