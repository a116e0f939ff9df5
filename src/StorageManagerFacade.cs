/*
 * Facade over three EasySQLiteManager databases. prefDB holds key-value preferences in the
 * IntPref, FloatPref and StringPref tables. dynamicDB holds mutable records, and staticDB is a
 * read-only source that is queried or copied into dynamicDB. Preference getters build SQL from an
 * escaped key and return the caller's default when no row matches. InsertDB takes ids from a
 * counter kept in player prefs and, if an insert fails, resets that counter from the table's
 * highest id. All three database fields are public and must be assigned before any method uses
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StorageManagerFacade : SingletonMonoBehaviour<StorageManagerFacade> {

    /// <summary>
    /// IntPref 取得用SQL文
    /// </summary>
	private const string queryInt = "Select value From IntPref Where key = '{0}'";

    /// <summary>
    /// FloatPref 取得用SQL文
    /// </summary>
	private const string queryFloat = "Select value From FloatPref Where key = '{0}'";

    /// <summary>
    /// StringPref 取得用SQL文
    /// </summary>
	private const string queryString = "Select value From StringPref Where key = '{0}'";


    /// <summary>
    /// Records that the game changes at run time; every call outside the preference and static
    /// methods uses this one.
    /// </summary>
    public EasySQLiteManager dynamicDB;
    public EasySQLiteManager staticDB;
    public EasySQLiteManager prefDB;

    public void SetIntPref(string key, int value) {
        prefDB.Put ( new IntPref (key, value));
	}

    public void SetIntPrefAll(List<IntPref> list) {
        prefDB.InsertAll ( list );
	}

    public void SetIntPrefAll(Dictionary<string, int> dic)
    {
        // The dictionary returned by InsertAllIntPref is written back row by row with Put; a null
        // return skips the loop.
        var insertList = prefDB.InsertAllIntPref(dic);

        if (insertList != null) {
            foreach (var key in insertList.Keys) {
                prefDB.Put (new IntPref (key, insertList [key]));
            }
        }
    }

    public void SetFloatPref(string key, float value) {
        prefDB.Put ( new FloatPref ( key, value));
	}
    public void SetFloatPrefAll(List<FloatPref> list) {
        prefDB.InsertAll ( list );
	}

    public void SetFloatPrefAll(Dictionary<string, float> dic)
    {
        var insertList = prefDB.InsertAllFloatPref(dic);

        if (insertList != null) {
            foreach (var key in insertList.Keys) {
                prefDB.Put (new FloatPref (key, insertList [key]));
            }
        }
    }

    public void SetStringPref(string key, string value) {
        prefDB.Put ( new StringPref (key, value ));
	}

    public void SetStringPrefAll(List<StringPref> list) {
        prefDB.InsertAll ( list );
	}

    public void SetStringPrefAll(Dictionary<string, string> dic)
    {
        var insertList = prefDB.InsertAllStringPref(dic);

        if (insertList != null) {
            foreach (var key in insertList.Keys) {
                prefDB.Put (new StringPref (key, insertList [key]));
            }
        }
    }

    //allGet
    public List<IntPref> GetAllIntPref() {
        string sql = "Select * from IntPref";
        // Goes through the singleton Instance rather than this, which is the same object when this
        // component is the singleton.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryPrefDB<IntPref> ( sql );
    }

    public List<FloatPref> GetAllFloatPref() {
        string sql = "Select * from FloatPref";
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryPrefDB<FloatPref> ( sql );
    }

    public List<StringPref> GetAllStringPref() {
        string sql = "Select * from StringPref";
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryPrefDB<StringPref> ( sql );
    }

    private static string EscapeSqlValue(string value) {
        // Doubles single quotes, as SQL string literals require. A null key stays null, and
        // string.Format renders it as empty, so the query then matches key ''.
        return value == null ? null : value.Replace("'", "''");
    }

    //EasyGet
    public int GetIntPref(string key, int def) {
        List<int> sqlResult = prefDB.ExecuteSelectInt ( string.Format(queryInt , EscapeSqlValue(key) ));

        if (sqlResult.Count == 0) {
            return def;
        }

        // Only the first returned row is used if several rows share the key.
        return sqlResult [0];
	}
    public float GetFloatPref(string key, float def) {
        List<float> sqlResult = prefDB.ExecuteSelectFloat ( string.Format(queryFloat , EscapeSqlValue(key) ));

        if (sqlResult.Count == 0) {
            return def;
        }

        return sqlResult [0];
	}

    public string GetStringPref(string key, string def) {
        List<string> sqlResult = prefDB.ExecuteSelectString ( string.Format(queryString , EscapeSqlValue(key)));

        if (sqlResult.Count == 0) {
            return def;
        }

        return sqlResult [0];
	}
    //dynamic
    public int InsertDB(IDataBaseInsertable model) {
        // 前にセーブした主キーを促進する
        int incrementId = IxdaLixUtil.GetAutoIncrementNo(model.GetType().FullName);

        model.id = incrementId;
        try {
            dynamicDB.Insert( model);
        } catch (System.Exception e1) {
            Debug.LogError ( e1.ToString () );

            // Recovery path: reads the highest existing id with ORDER BY id DESC LIMIT 1, adds
            // one, stores it as the new counter and retries once. A highest id of 41 gives 42. The
            // table is named by the type's Name, while the counter uses FullName. An empty table
            // makes [0] throw, and a second failed insert propagates.
            incrementId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select id From " + model.GetType().Name + " Order By id desc Limit 1" )[0]+1;
            IxdaLixPlayerPrefs.SetInt(model.GetType().FullName,incrementId);
            model.id = incrementId;
            dynamicDB.Insert( model);
        }
        // Returns the id actually used, which is the recovered one after a retry.
        return incrementId;
    }
    // insertかupdateをする
    public void Put(object model)
    {
        dynamicDB.Put(model);
    }

    public void InsertDBNonAutoIncrementId(object model) {
        dynamicDB.Insert( model);
    }

    public void InsertAll<T>(List<T> list) {
        dynamicDB.InsertAll(list);
    }

    public void UpdateAll<T>(List<T> list) {
        dynamicDB.UpdateAll(list);
    }

    public void DropTable<T>()
    {
        // The table name comes from the type's Name; IF EXISTS makes dropping a missing table a
        // no-op.
        dynamicDB.ExecuteNonQuery("DROP TABLE  IF EXISTS " + typeof(T).Name);
    }

    public void DeleteDB(object model) {
        // A null model or an unassigned dynamicDB is logged and ignored instead of throwing.
        if (model == null) {
            Debug.Log ( "model is null");
            return;
        }
        if (this.dynamicDB == null) {
            Debug.Log ( "dynamicDB:");
            return;
        }
        dynamicDB.Delete(model);
    }

    public void DeleteByKey(string tableName,string key){
        if (key == null) {
            Debug.Log ( "key is null");
            return;
        }
        if (this.prefDB == null) {
            Debug.Log ( "dynamicDB:");
            return;
        }
        // This delete works on prefDB, unlike DeleteDB, which uses dynamicDB.
        prefDB.DeleteByKey(tableName,key);
    }

    public void DeleteAllDB<T>() where T: new(){
        // The DELETE statement is sent through Select<T>.
        dynamicDB.Select<T>("Delete from " + typeof(T).Name);
    }

    public void UpdateDB<T>(T model) {
        dynamicDB.UpdateRecord(model);
    }

    public List<T> QueryDynamicDB<T>(string sql) where T: new(){
        try{
            return dynamicDB.Select<T> ( sql );
        }catch(Exception e ) {
            // Errors are logged and the method returns null, not an empty list, so callers must
            // check for null.
            Debug.Log ( "e" + e.ToString());
        }
        return null;
    }

    public T QueryDynamicDBSingle<T>(string sql) where T: new()
    {
        try {
            List<T> list = dynamicDB.Select<T>(sql);
            if (list.Count == 0)
                return default(T);
            return list[0];
        }
        catch (Exception e)
        {
            Debug.Log("e" + e.ToString());
            return default(T);
        }
    }

    //static
    public List<T> QueryStaticDB<T>(string sql) where T: new(){
        // No try/catch here, so query errors propagate to the caller, unlike QueryDynamicDB.
        return staticDB.Select<T> ( sql );
    }

    public List<T> QueryPrefDB<T>(string sql) where T: new(){
        return prefDB.Select<T> ( sql );
    }

    public void CopyFromStaticToDynamic<T>() where T: new(){
        // Replaces every row of T in dynamicDB with staticDB's rows, read from the table named
        // after the type.
        List<T> recordList = staticDB.Select<T>("Select * From "+typeof(T).Name);
        dynamicDB.DeleteAll<T>();
        dynamicDB.InsertAll( recordList );
    }

    public void UpdateDynamic<T>(List<T> list) where T: new() {
        // The same wholesale replacement, using the caller's list instead of staticDB.
        dynamicDB.DeleteAll<T> ();
        dynamicDB.InsertAll ( list );
    }

    public int CountStaticRecord<T>(string whereStr = "") where T : class {
        // An empty whereStr is the default.
        return staticDB.Count<T>(whereStr);
    }

    public int CountDynamicRecord<T>(string whereStr = "") where T : new()
    {
        return dynamicDB.Count<T>(whereStr);
    }

    public bool ExistTable<T>() where T: new(){
        return this.dynamicDB.ExistTable<T>();
    }

    public bool HasColumn<T>(string columnName) where T: new(){
        return this.dynamicDB.HasColumn<T>(columnName);
    }

    public bool HasRecord(object model) {
        return this.dynamicDB.HasRecord(model);
    }

    public void ShowColumn<T>() where T: new() {
        this.dynamicDB.ShowColumn<T>();
    }

}
