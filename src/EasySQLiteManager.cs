/*
 * Wraps a native SQLite library for a Unity scene. On Awake it picks a writable file path, copies
 * the bundled database out of StreamingAssets when the refresh rule calls for it, and opens a
 * connection. A model class maps to the table with the same class name, and its auto-properties
 * map to columns with the same property names. Insert, UpdateRecord, Delete, Put and the bulk
 * methods build SQL text from model values through reflection, and Select reads rows back into new
 * model instances. Each statement goes through Open, Prepare, sqlite3_step and Finalize, and most
 * methods Close the connection afterwards, so the native handle usually lasts for one call. The
 * bulk methods instead send BEGIN through ExecuteWithoutClose, which leaves the connection open,
 * and end the transaction and the connection together with ExecuteNonQuery("COMMIT;").
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Globalization;


public class EasySQLiteManager : MonoBehaviour
{
    /// <summary>
    /// These result codes match the SQLite C API. sqlite3_step returns SQLITE_ROW while a result
    /// row is ready and SQLITE_DONE once the statement has finished.
    /// </summary>
    const int SQLITE_OK = 0;    /* Successful result */
    const int SQLITE_ROW = 100;
    const int SQLITE_DONE = 101;
    /// <summary>
    /// These mirror the fundamental type codes that sqlite3_column_type reports for a column value.
    /// </summary>
    const int SQLITE_INTEGER = 1;
    const int SQLITE_FLOAT = 2;
    const int SQLITE_TEXT = 3;
    const int SQLITE_BLOB = 4;
    const int SQLITE_NULL = 5;

    /// <summary>
    /// When set, each statement is logged before it runs. ExecuteNonQuery and ExecuteQuery use
    /// Debug.Log, while the other execute methods log through Debug.LogError.
    /// </summary>
    public bool isDebug;
    public enum EnumAndroidPathSetting
    {
        PersistentExternalIfpossible, //StreamingAssets複製後置き場。Androidのみ。
        PersistentInternal, //StreamingAssets複製後置き場
        TemporaryCacheExternalIfpossible, //一時置き場
        TemporaryCacheInternal, //一時置き場
    }
    /// <summary>
    /// GetDataBasePath reads only this setting to choose the directory where the working copy of
    /// the database lives.
    /// </summary>
    public EnumAndroidPathSetting androidPathSetting;

    public enum EnumiOSPathSetting
    {
        StreamingAssets,
        PersistentDataPath,
        TemporaryCachePath, 
    }
    public EnumiOSPathSetting iosPathSetting;

    public EnumiOSPathSetting editorPathSetting;


    public enum EnumRefreshSetting
    {
        OnlyNotExist, //ないとき
        Always, //アプリ起動ごとに更新
        OnlyTimeStampIsDifferent, //タイムスタンプが異なるとき
    }
    //設定　ファイルを更新する
    public EnumRefreshSetting refreshSetting;

    public string dataBaseFileName;
    /// <summary>
    /// This is the native sqlite3* handle. It is meaningful only while isOpen is true, and it is
    /// replaced on every Open because most calls close it again when they finish.
    /// </summary>
    private IntPtr connection; //sqlite接続
    private string dataBasePath;
    /// <summary>
    /// This is the source of every copy: the database file that ships in StreamingAssets under
    /// dataBaseFileName.
    /// </summary>
    private string masterPath;
    /// <summary>
    /// Open and Close use this flag to guard against opening twice. Callers also test it right
    /// after Open to detect that sqlite3_open failed.
    /// </summary>
    private bool isOpen; //接続してるか

    private void Awake()
    {
        // Both paths must be set before Init and Open run, because CopyDatabase reads masterPath
        // and dataBasePath and Open passes dataBasePath to sqlite3_open.
        dataBasePath = GetDataBasePath();
        masterPath = Path.Combine(Application.streamingAssetsPath, dataBaseFileName);

        Init();
        Open();
    }

    //=====SQL命令用=====
    public bool ExecuteNonQuery(string query)
    {
        if (isDebug) { Debug.Log("sql:" + query); }

        // The method runs one statement that should produce no rows, and it returns true only when
        // sqlite3_step reports SQLITE_DONE. A SELECT yields SQLITE_ROW on its first step, so it is
        // logged and returned as a failure.
        Open();
        if (!isOpen) { return false; }

        IntPtr stmHandle = Prepare(query);
        if (sqlite3_step(stmHandle) != SQLITE_DONE)
        {
            Debug.LogError("Could not execute SQL statement._" + Marshal.PtrToStringAnsi(sqlite3_errmsg(connection)) + ":" + query);
            Finalize(stmHandle);

            // The connection is closed on both paths. When a transaction was left open by
            // ExecuteWithoutClose("BEGIN;"), sending "COMMIT;" through this method therefore
            // commits and then drops the connection.
            Close();
            return false;
        }

        Finalize(stmHandle);

        Close();
        return true;
    }


    //sqliteのデータから直でリストを作る関数
    public List<T> Select<T>(string sql) where T : new()
    {
        // The result is null when the connection could not be opened. Otherwise it holds one new T
        // per result row, possibly none.
        var list = ExecuteQuery<T>(sql);
        return list;
    }

    //属性　プライマリーキー
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKey : Attribute { }

    //モデルを元にレコードを登録する関数
    public void Insert<T>(T model)
    {
        //フィールド情報を取得する
        var fields = model.GetType().GetFields(
            BindingFlags.Instance |
            BindingFlags.Public |
            BindingFlags.NonPublic
            );

        // The column list and the value list are filled in the same pass, so the i-th column name
        // always lines up with the i-th value.
        System.Text.StringBuilder builderKey = new System.Text.StringBuilder();
        System.Text.StringBuilder builderValue = new System.Text.StringBuilder();

        for (int i = 0; i < fields.Length; i++)
        {
            // The field name is reduced to the text between the leading '<' and the first '>'. An
            // auto-property Score has a backing field named <Score>k__BackingField, which gives
            // "Score". A field without '>' makes IndexOf return -1, and Substring(1, -2) then
            // throws.
            builderKey.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)));
            builderKey.Append(",");

            //フィールドの型を取得する
            TypeCode fieldTypeCode = Type.GetTypeCode(fields[i].FieldType);

            switch (fieldTypeCode)
            {
                case TypeCode.String:
                    {
                        builderValue.Append("'");
                        //文字列型ならシングルクウォテーションで
                        string stringValue = (string)fields[i].GetValue(model);
                        // A null string takes the else branch. Appending null adds nothing, so the
                        // stored value becomes the empty text '' rather than SQL NULL.
                        if (stringValue != null)
                        {
                            builderValue.Append(stringValue.Replace("'", "''"));//〇〇'← のように、最後がシングルクウォーテーションキャラの場合はエラーになる。
                                                                                //Replaceで対応
                        }
                        else
                        {
                            builderValue.Append(stringValue);
                        }
                        builderValue.Append("',");
                        break;
                    }
                // Bools are written as the integers 1 and 0. ExecuteQuery reads them back as true
                // only when the column holds exactly 1.
                case TypeCode.Boolean:
                    {

                        //bool型ならキャストして　こういれる
                        if ((bool)fields[i].GetValue(model))
                        {
                            builderValue.Append("1");
                        }
                        else
                        {
                            builderValue.Append("0");
                        }
                        builderValue.Append(",");

                        break;
                    }
                default:
                    {
                        //文字列以外はそのまま
                        builderValue.Append(Convert.ToString(fields[i].GetValue(model), CultureInfo.InvariantCulture));
                        builderValue.Append(",");
                        break;
                    }
            }


        }
        //最後の,をけす
        builderKey = builderKey.Remove(builderKey.Length - 1, 1);
        // If the model had no fields, the builders would be empty, and Remove(-1, 1) would throw
        // here.
        builderValue = builderValue.Remove(builderValue.Length - 1, 1);

        // Worked example: class Item with Name = "O'Neil", Count = 3 and IsOn = true gives INSERT
        // INTO Item(Name,Count,IsOn) values ('O''Neil',3,1);.
        string query = "INSERT INTO " + model.GetType().Name + "(" + builderKey.ToString() + ") values (" + builderValue.ToString() + ");";

        ExecuteNonQuery(query);
    }


    //モデルを元にレコードをアップデートする関数
    public void UpdateRecord<T>(T model)
    {
        //フィールド情報を取得する
        var fields = model.GetType().GetFields(
            BindingFlags.Instance |
            BindingFlags.Public |
            BindingFlags.NonPublic
            );

        // The where clause stays empty unless a property carries [PrimaryKey]. If several do, the
        // last one in field order wins. With none, the update has no where clause and sets every
        // row.
        string where = string.Empty;

        System.Text.StringBuilder builderSet = new System.Text.StringBuilder();
        for (int i = 0; i < fields.Length; i++)
        {

            //フィールドの型を取得する
            TypeCode fieldTypeCode = Type.GetTypeCode(fields[i].FieldType);
            // The [PrimaryKey] attribute sits on the property, not on the backing field, so the
            // property is looked up by the extracted name before its attribute is read.
            var primaryKeyAttr = Attribute.GetCustomAttribute(
                                            model.GetType().GetProperty(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)))//プロパティを調べたいメンバ名を指定
                                             , typeof(PrimaryKey)); //属性を取得したい属性


            switch (fieldTypeCode)
            {
                case TypeCode.String:
                    {
                        string stringValue = (string)fields[i].GetValue(model);
                        if (stringValue != null)
                        {
                            // The string is escaped once, and the escaped text is used in both the
                            // set clause and the where clause.
                            stringValue = stringValue.Replace("'", "''");
                        }
                        builderSet.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = '" + stringValue + "',");

                        if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
                        {
                            where = " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = '" + stringValue + "'";
                        }
                        break;
                    }
                // This branch never assigns where, so a bool property marked [PrimaryKey] does not
                // restrict the update.
                case TypeCode.Boolean:
                    {
                        if ((bool)fields[i].GetValue(model))
                        {
                            builderSet.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = 1,");
                        }
                        else
                        {
                            builderSet.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = 0,");
                        }
                        break;
                    }
                default:
                    {
                        builderSet.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1))
                            + " = " + Convert.ToString(fields[i].GetValue(model), CultureInfo.InvariantCulture) + ",");
                        if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
                        {
                            where = " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = " + fields[i].GetValue(model);
                        }
                        break;
                    }
            }

        }
        //最後の,をけす
        builderSet = builderSet.Remove(builderSet.Length - 1, 1);

        // Worked example: Item with key Id = 7 and Name = "a" gives update Item set Id = 7,Name =
        // 'a' where Id = 7;. The key column is also written to its own current value.
        string query = "update " + model.GetType().Name + " set " + builderSet.ToString() + where + ";";
        ExecuteNonQuery(query);
    }

    //モデルを元にレコードを削除する関数
    public void Delete<T>(T model)
    {
        //フィールド情報を取得する
        var fields = model.GetType().GetFields(
            BindingFlags.Instance |
            BindingFlags.Public |
            BindingFlags.NonPublic
            );

        // As in UpdateRecord, the last [PrimaryKey] property found supplies the condition.
        string where = string.Empty;
        for (int i = 0; i < fields.Length; i++)
        {
            var primaryKeyAttr = Attribute.GetCustomAttribute(
                                model.GetType().GetProperty(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)))//プロパティを調べたいメンバ名を指定
                                 , typeof(PrimaryKey)) as PrimaryKey; //属性を取得したい属性


            // A string key is quoted and escaped. Any other type is concatenated through its
            // ToString, so Id = 7 gives where Id = 7.
            if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
            {
                where = " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = " + (fields[i].FieldType == typeof(string) ? "'" + EscapeQuote((string)fields[i].GetValue(model)) + "'" : fields[i].GetValue(model));
            }

        }


        // Without a [PrimaryKey] property this becomes DELETE FROM Item, which removes every row
        // of the table.
        string query = "DELETE FROM " + model.GetType().Name + where;
        ExecuteNonQuery(query);
    }
    public void DeleteByKey(string tableName, string key)
    {
        // The table must have a column literally named key, like the StringPref, IntPref and
        // FloatPref tables used by the bulk preference inserts.
        string query = "DELETE FROM " + tableName + " where key = '" + EscapeQuote(key) + "'";
        ExecuteNonQuery(query);
    }

    //シングルクウォーテーションをエスケープする
    private static string EscapeQuote(string value)
    {
        // Each single quote is doubled, so it's becomes it''s. A null value is passed through and
        // then concatenates as empty text.
        return value == null ? value : value.Replace("'", "''");
    }

    //テーブルの存在確認
    public bool ExistTable<T>() where T:new()
    {
        // sqlite_master holds one row per schema object, so this count is 1 when a table named
        // after T exists and 0 when it does not.
        string query = "Select count(*) AS mycount From sqlite_master WHERE type='table' AND name='" + typeof(T).Name + "'";
        var results = Select<MyCount>(query);
        // count(*) always returns exactly one row, so index 0 exists whenever the connection
        // opened.
        var result = results[0].mycount == 1;
        return result;
    }

    public int ExecuteSelectIntSingle(string query)
    {
        if (isDebug) { Debug.LogError("sql:" + query); }


        Open();
        if (!isOpen) { return -1; }

        IntPtr stmHandle = Prepare(query);

        // -1 comes back both when the connection fails and when the query yields no rows. If there
        // are several rows, the loop keeps the first column of the last one.
        int index = -1;
        while (sqlite3_step(stmHandle) == SQLITE_ROW)
        {
            index = sqlite3_column_int(stmHandle, 0);
        }
        Finalize(stmHandle);

        Close();

        return index;
    }
    public List<int> ExecuteSelectInt(string query)
    {
        if (isDebug) { Debug.LogError("sql:" + query); }

        Open();
        // Null here means the connection failed. An empty list means the query ran and returned no
        // rows.
        if (!isOpen) { return null; }

        IntPtr stmHandle = Prepare(query);

        List<int> retList = new List<int>();
        while (sqlite3_step(stmHandle) == SQLITE_ROW)
        {
            var columnInt = sqlite3_column_int(stmHandle, 0);
            retList.Add(columnInt);
        }

        Finalize(stmHandle);

        Close();

        return retList;
    }
    //floatを取得する
    public List<float> ExecuteSelectFloat(string query)
    {
        if (isDebug) { Debug.LogError("sql:" + query); }

        Open();
        if (!isOpen) { return null; }


        IntPtr stmHandle = Prepare(query);

        List<float> retList = new List<float>();
        while (sqlite3_step(stmHandle) == SQLITE_ROW)
        {
            // Only the first column of each row is read, and the double SQLite returns is narrowed
            // to float.
            var columnDouble = (float)sqlite3_column_double(stmHandle, 0);
            retList.Add(columnDouble);
        }

        Finalize(stmHandle);

        Close();

        return retList;
    }
    //stringを取得する
    public List<string> ExecuteSelectString(string query)
    {
        if (isDebug) { Debug.LogError("sql:" + query); }


        Open();
        if (!isOpen) { return null; }

        IntPtr stmHandle = Prepare(query);

        List<string> retList = new List<string>();
        while (sqlite3_step(stmHandle) == SQLITE_ROW)
        {
            // A NULL column gives a null pointer, which PtrToStringAnsi turns into a null entry in
            // the list.
            var columnStrPtr = sqlite3_column_text(stmHandle, 0);
            var columnStr = Marshal.PtrToStringAnsi(columnStrPtr);
            retList.Add(columnStr);
        }

        Finalize(stmHandle);

        Close();

        return retList;
    }



    //カラムが存在するかどうか
    public bool HasColumn<T>(string columnName) where T:new()
    {
        string query = "PRAGMA table_info(" + typeof(T).Name + ")";
        var results = Select<Info>(query);
        foreach (var info in results)
        {
            // The comparison is exact and case-sensitive, so "Score" does not match a column
            // stored as "score".
            if (info.name == columnName)
            {
                return true;
            }
        }
        return false;
    }

    //レコード数を取得する
    public int Count<T>(string whereStr = "")
    {
        // whereStr is appended after a space and should include its own keyword. For example,
        // Count<Item>("where Count > 2") runs Select count(*) AS mycount From Item where Count >
        // 2.
        string query = "Select count(*) AS mycount From " + typeof(T).Name + " " + whereStr;
        var results = Select<MyCount>(query);
        if (results.Count == 0)
        {
            return 0;
        }
        return results[0].mycount;
    }

    //オールインサート
    public void InsertAll<T>(List<T> list)
    {
        // An empty list returns before BEGIN is sent, so no transaction is opened.
        if (list.Count == 0)
        {
            return;
        }


        // The fields of the first element define the column list for every element, so all items
        // should share the runtime type of list[0].
        var fields = list[0].GetType().GetFields(
           BindingFlags.Instance |
           BindingFlags.Public |
           BindingFlags.NonPublic
           );

        StringBuilder builderKey = new StringBuilder();
        foreach (var field in fields)
        {
            builderKey.Append(field.Name.Substring(1, (field.Name.IndexOf(">") - 1)));
            builderKey.Append(",");
        }
        builderKey = builderKey.Remove(builderKey.Length - 1, 1);

        // ExecuteWithoutClose keeps the connection open, so each following INSERT runs inside this
        // transaction on the same handle.
        ExecuteWithoutClose("BEGIN;");
        StringBuilder builderValueAll = new StringBuilder();
        foreach (var model in list)
        {
            StringBuilder builderValue = new StringBuilder();
            foreach (var field in fields)
            {
                //フィールドの型を取得する
                TypeCode fieldTypeCode = Type.GetTypeCode(field.FieldType);

                switch (fieldTypeCode)
                {
                    case TypeCode.String:
                        {
                            builderValue.Append("'");
                            //文字列型ならシングルクウォテーションで
                            string stringValue = (string)field.GetValue(model);
                            if (stringValue != null)
                            {
                                builderValue.Append(stringValue.Replace("'", "''"));//〇〇'← のように、最後がシングルクウォーテーションキャラの場合はエラーになる。
                                                                                    //Replaceで対応
                            }
                            else
                            {
                                builderValue.Append(stringValue);
                            }
                            builderValue.Append("',");
                            break;
                        }
                    case TypeCode.Boolean:
                        {

                            //bool型ならキャストして　こういれる
                            if ((bool)field.GetValue(model))
                            {
                                builderValue.Append("1");
                            }
                            else
                            {
                                builderValue.Append("0");
                            }
                            builderValue.Append(",");

                            break;
                        }
                    default:
                        {
                            //文字列以外はそのまま
                            builderValue.Append(Convert.ToString(field.GetValue(model), CultureInfo.InvariantCulture));
                            builderValue.Append(",");
                            break;
                        }
                }
            }
            //最後の,をけす
            builderValue = builderValue.Remove(builderValue.Length - 1, 1);
            builderValueAll.Append("(");
            builderValueAll.Append(builderValue.ToString());
            builderValueAll.Append("),");
            // This Remove drops only the trailing comma added with "),", which leaves one
            // parenthesised row such as (…,…).
            builderValueAll = builderValueAll.Remove(builderValueAll.Length - 1, 1);

            // A failed insert leaves the connection open while the transaction is active, so the
            // following inserts stay inside it.
            ExecuteWithoutClose("INSERT INTO " + list[0].GetType().Name + "(" + builderKey.ToString() + ") values " + builderValueAll.ToString() + ";");
            builderValueAll = new StringBuilder();
        }
        // COMMIT goes through ExecuteNonQuery, which also closes the connection once the
        // transaction ends.
        ExecuteNonQuery("COMMIT;");

    }

    public Dictionary<string, string> InsertAllStringPref(Dictionary<string, string> dic)
    {
        // An empty input returns null instead of an empty dictionary. Callers must tell "nothing
        // to insert" apart from "all inserted".
        if (dic.Count == 0)
        {
            return null;
        }

        var failDic = new Dictionary<string, string>();

        ExecuteWithoutClose("BEGIN;");
        StringBuilder builderValueAll = new StringBuilder();
        foreach (var key in dic.Keys)
        {
            StringBuilder builderValue = new StringBuilder();

            builderValue.Append("('");
            builderValue.Append(EscapeQuote(key));
            builderValue.Append("','");
            builderValue.Append(EscapeQuote(dic[key]));
            builderValue.Append("')");

            // Each pair is a separate INSERT inside the transaction. A failure such as a duplicate
            // key affects only that pair.
            var isSuccess = ExecuteWithoutClose("INSERT INTO StringPref(key,value) values " + builderValue.ToString() + ";");
            if (!isSuccess)
            {
                // The returned dictionary holds only the pairs whose INSERT failed, so an empty
                // result means every pair was stored.
                failDic.Add(key, dic[key]);
            }
        }
        ExecuteNonQuery("COMMIT;");

        return failDic;
    }
    public Dictionary<string, int> InsertAllIntPref(Dictionary<string, int> dic)
    {
        if (dic.Count == 0)
        {
            return null;
        }

        var failDic = new Dictionary<string, int>();

        ExecuteWithoutClose("BEGIN;");
        StringBuilder builderValueAll = new StringBuilder();
        foreach (var key in dic.Keys)
        {
            StringBuilder builderValue = new StringBuilder();

            builderValue.Append("(");
            builderValue.Append("'");
            builderValue.Append(EscapeQuote(key));
            builderValue.Append("',");
            // The int is written through its plain ToString, for example key 'lv' and value 12
            // give ('lv',12).
            builderValue.Append(dic[key].ToString());
            builderValue.Append(")");

            var isSuccess = ExecuteWithoutClose("INSERT INTO IntPref(key,value) values " + builderValue.ToString() + ";");
            if (!isSuccess)
            {
                failDic.Add(key, dic[key]);
            }
        }
        ExecuteNonQuery("COMMIT;");

        return failDic;
    }
    public Dictionary<string, float> InsertAllFloatPref(Dictionary<string, float> dic)
    {
        if (dic.Count == 0)
        {
            return null;
        }

        var failDic = new Dictionary<string, float>();

        ExecuteWithoutClose("BEGIN;");
        StringBuilder builderValueAll = new StringBuilder();
        foreach (var key in dic.Keys)
        {
            StringBuilder builderValue = new StringBuilder();

            builderValue.Append("(");
            builderValue.Append("'");
            builderValue.Append(EscapeQuote(key));
            builderValue.Append("',");
            // The invariant culture keeps "." as the decimal separator, so 1.5 stays one value.
            builderValue.Append(dic[key].ToString(CultureInfo.InvariantCulture));
            builderValue.Append(")");

            var isSuccess = ExecuteWithoutClose("INSERT INTO FloatPref(key,value) values " + builderValue.ToString() + ";");
            if (!isSuccess)
            {
                failDic.Add(key, dic[key]);
            }
        }
        ExecuteNonQuery("COMMIT;");

        return failDic;
    }
    //update
    public void UpdateAll<T>(List<T> list)
    {
        if (list.Count == 0)
        {
            return;
        }

        var fields = list[0].GetType().GetFields(
           BindingFlags.Instance |
           BindingFlags.Public |
           BindingFlags.NonPublic
           );

        StringBuilder builderKey = new StringBuilder();
        foreach (var field in fields)
        {
            builderKey.Append(field.Name.Substring(1, (field.Name.IndexOf(">") - 1)));
            builderKey.Append(",");
        }
        builderKey = builderKey.Remove(builderKey.Length - 1, 1);

        ExecuteWithoutClose("BEGIN;");
        StringBuilder builderValueAll = new StringBuilder();
        // where is declared outside the loop and reassigned for each model, because every element
        // has the same key property.
        string where = string.Empty;
        foreach (var model in list)
        {
            StringBuilder builderValue = new StringBuilder();
            for (int i = 0; i < fields.Length; i++)
            {
                //フィールドの型を取得する
                TypeCode fieldTypeCode = Type.GetTypeCode(fields[i].FieldType);
                var primaryKeyAttr = Attribute.GetCustomAttribute(
                                                model.GetType().GetProperty(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)))//プロパティを調べたいメンバ名を指定
                                                 , typeof(PrimaryKey)); //属性を取得したい属性

                switch (fieldTypeCode)
                {
                    case TypeCode.String:
                        {
                            string stringValue = (string)fields[i].GetValue(model);
                            if (stringValue != null)
                            {
                                stringValue = stringValue.Replace("'", "''");
                            }
                            builderValue.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = '" + stringValue + "',");

                            if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
                            {
                                where = " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = '" + stringValue + "'";
                            }
                            break;
                        }
                    case TypeCode.Boolean:
                        {
                            //bool型ならキャストして　こういれる
                            if ((bool)fields[i].GetValue(model))
                            {
                                builderValue.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = 1,");
                            }
                            else
                            {
                                builderValue.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = 0,");
                            }

                            break;
                        }
                    default:
                        {
                            builderValue.Append(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1))
                                                + " = " + Convert.ToString(fields[i].GetValue(model), CultureInfo.InvariantCulture) + ",");
                            if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
                            {
                                where = " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = " + fields[i].GetValue(model);
                            }
                            break;
                        }
                }
            }

            //最後の,をけす
            builderValue = builderValue.Remove(builderValue.Length - 1, 1);


            string query = "update " + model.GetType().Name + " set " + builderValue.ToString() + where + ";";
            // Each model becomes its own update statement inside the transaction opened by BEGIN.
            ExecuteWithoutClose(query);
            builderValueAll = new StringBuilder();

        }

        // COMMIT runs through ExecuteNonQuery and so also closes the connection.
        ExecuteNonQuery("COMMIT;");

    }

    //List全削除                                             
    public void DeleteAll<T>()
    {
        // There is no where clause, so every row of the table named after T is removed.
        string query = "DELETE FROM " + typeof(T).Name;
        ExecuteNonQuery(query);
    }

    //private class
    private class MyCount
    {
        /// <summary>
        /// Queries alias their single number as mycount, so ExecuteQuery can match the column to
        /// this property by name.
        /// </summary>
        public int mycount { get; set; }
    }
    private class Info
    {
        public string name { get; set; }
        public string type { get; set; }
        public string cid { get; set; }
        public string notnull { get; set; }
        public string dflt_value { get; set; }
        public string pk { get; set; }
    }

    //合計数を得る
    public int SumField<T>(string fieldName, string whereStr = "") where T : class
    {
        // Example: SumField<Item>("Count") runs Select sum(Count) AS mycount From Item. A sum over
        // no rows is NULL, which sqlite3_column_int reads as 0, and a fractional sum is truncated
        // to int.
        string query = "Select sum(" + fieldName + ") AS mycount From " + typeof(T).Name + " " + whereStr;
        var results = Select<MyCount>(query);
        if (results.Count == 0)
        {
            return 0;
        }
        return results[0].mycount;
    }

    //あったらアップデート　なかったらインサート
    public void Put(object model)
    {
        // The lookup and the write are two separate calls, and each one opens and closes the
        // connection on its own.
        if (HasRecord(model))
        {
            UpdateRecord(model);
        }
        else
        {
            Insert(model);
        }
    }

    //存在するカラムを表示
    public void ShowColumn<T>() where T : new()
    {
        // Each column of the table named after T is written to the log with its type, not-null
        // flag, default value and primary-key position.
        string query = "PRAGMA table_info(" + typeof(T).Name + ")";
        var results = Select<Info>(query);
        foreach (var info in results)
        {
            Debug.Log("info.name" + info.name + "type:" + info.type + ",notnull" + info.notnull + ",dflt_value" + info.dflt_value + ",pk" + info.pk);
        }
    }


    //テーブルのPrimaryKey属性のついてるカラムをwhere = 引数のModelの値にして
    //あったらTrue,なかったらFalse
    public bool HasRecord(object model)
    {
        // Opening first matters because Prepare uses the connection directly and does not open it
        // itself.
        Open();
        //フィールド情報を取得する
        var fields = model.GetType().GetFields(
            BindingFlags.Instance |
            BindingFlags.Public |
            BindingFlags.NonPublic
            );


        // Without a [PrimaryKey] property the query stays Select * From Item, so the result is
        // true whenever the table has any row at all.
        string query = "Select * From " + model.GetType().Name;
        for (int i = 0; i < fields.Length; i++)
        {
            var primaryKeyAttr = Attribute.GetCustomAttribute(
                                            model.GetType().GetProperty(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)))//プロパティを調べたいメンバ名を指定
                                             , typeof(PrimaryKey)); //属性を取得したい属性


            if (primaryKeyAttr != null) //プライマリキー属性がついていたなら
            {
                //フィールドの型を取得する
                TypeCode fieldTypeCode = Type.GetTypeCode(fields[i].FieldType);
                switch (fieldTypeCode)
                {
                    case TypeCode.String:
                        {
                            // A string key is escaped and quoted, for example where Name =
                            // 'O''Neil';. Other types are concatenated through ToString.
                            query += " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)) + " = '" + EscapeQuote((string)fields[i].GetValue(model)) + "';";
                            break;
                        }
                    default:
                        {
                            query += " where " + fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1))
                                + " = " + fields[i].GetValue(model) + ";";
                            break;
                        }
                }
            }
            else
            {
            }

        }


        IntPtr stmHandle = Prepare(query);

        // Only one step is taken, so the answer is true as soon as a first matching row exists.
        bool isOn = sqlite3_step(stmHandle) == SQLITE_ROW;
        Finalize(stmHandle);

        Close();

        return isOn;

    }
    //指定のキーがあるかどうか
    public bool HasKey(string tableName, string key)
    {
        Open();


        string query = "Select * From " + tableName;

        // The table must contain a column named key. The key is escaped before it is quoted.
        query += " where key = '" + EscapeQuote(key) + "';";


        IntPtr stmHandle = Prepare(query);

        bool isOn = sqlite3_step(stmHandle) == SQLITE_ROW;
        Finalize(stmHandle);

        Close();

        return isOn;
    }
    /// <summary>
    /// Leaves the connection open on success so that following statements share the transaction
    /// started by BEGIN. On failure it closes the connection unless a transaction is still open.
    /// </summary>
    public bool ExecuteWithoutClose(string query)
    {
        // The statement is logged through Debug.LogError, like the other execute helpers that
        // write their SQL when isDebug is set.
        if (isDebug) { Debug.LogError("sql:" + query); }


        Open();
        if (!isOpen) { return false; }


        IntPtr stmHandle = Prepare(query);
        // sqlite3_get_autocommit returns nonzero when no transaction is active, which decides
        // below whether the handle may be closed.
        if (sqlite3_step(stmHandle) != SQLITE_DONE)
        {

            Debug.Log("queryerror:" + query);
            Debug.LogError("Could not execute SQL statement._" + Marshal.PtrToStringAnsi(sqlite3_errmsg(connection)));
            Finalize(stmHandle);

            // Inside an open transaction the connection stays open so COMMIT can still run.
            if (sqlite3_get_autocommit(connection) != 0)
            {
                Close();
            }
            return false;
        }

        Finalize(stmHandle);

        //beginとのやり取りがあるのでここではCloseしない
        return true;
    }

    //====================SQLite関数群==========================
    private List<T> ExecuteQuery<T>(string query) where T : new()
    {
        // Column values are copied into new T objects by matching each result column name to a
        // property name. Every other column is skipped.
        if (isDebug) { Debug.Log("sql:" + query); }//実行するSQL文を表示


        Open();
        if (!isOpen) { return null; }


        IntPtr stmHandle = Prepare(query);

        // This is the number of columns in the result set. It is fixed once the statement is
        // prepared, before any row is stepped.
        int nCol = sqlite3_column_count(stmHandle);//カラム数

        List<T> ListObject = new List<T>();

        //フィールド情報を取得する
        var fields = typeof(T).GetFields(
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.NonPublic
                );

        Dictionary<string, FieldInfo> fieldInfoDic = new Dictionary<string, FieldInfo>();
        for (int i = 0; i < fields.Length; i++)
        {
            // Keys are property names taken from the backing fields, so a column named Score fills
            // the auto-property Score.
            fieldInfoDic.Add(fields[i].Name.Substring(1, (fields[i].Name.IndexOf(">") - 1)), fields[i]);
        }

        // Column names are read once before stepping, because they do not change from row to row.
        string[] ColumnNameList = new string[nCol];
        for (int i = 0; i < nCol; i++)
        {
            IntPtr namePtr = sqlite3_column_name(stmHandle, i);
            string name = Marshal.PtrToStringAnsi(namePtr);
            ColumnNameList[i] = name;
        }


        while (sqlite3_step(stmHandle) == SQLITE_ROW)
        {
            // For a class, default(T) is null, so a fresh instance is created for each row.
            T Object = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();


            for (int i = 0; i < nCol; i++)
            {
                // A result column with no matching property is ignored, as is a property with no
                // matching column, which keeps its default value.
                if (fieldInfoDic.ContainsKey(ColumnNameList[i]) == false)
                {
                    continue;
                }

                var fieldInfo = fieldInfoDic[ColumnNameList[i]];//フィールド情報を取得


                TypeCode fieldTypeCode = Type.GetTypeCode(fieldInfo.FieldType);
                //フィールドの
                switch (fieldTypeCode)
                {
                    case TypeCode.Boolean:
                        {
                            //1だったらtrue,それ以外はfalse
                            if (sqlite3_column_int(stmHandle, i) == 1)
                            {
                                fieldInfoDic[ColumnNameList[i]].SetValue(Object, true);
                            }
                            else
                            {
                                fieldInfoDic[ColumnNameList[i]].SetValue(Object, false);
                            }
                            break;
                        }
                    case TypeCode.String:
                        {
                            // A NULL column gives a null pointer and therefore a null string on
                            // the model.
                            var nameCol_ptr = sqlite3_column_text(stmHandle, i);
                            string name = Marshal.PtrToStringAnsi(nameCol_ptr);
                            fieldInfoDic[ColumnNameList[i]].SetValue(Object, name);
                            break;
                        }
                    case TypeCode.Int64:
                        {
                            //64bit整数はテキストで取り出してパースする
                            var nameCol_ptr = sqlite3_column_text(stmHandle, i);
                            string name = Marshal.PtrToStringAnsi(nameCol_ptr);
                            if (name == null)
                            {
                                break;
                            }
                            Int64 rankingId = Int64.Parse(name);
                            fieldInfoDic[ColumnNameList[i]].SetValue(Object, rankingId);
                            break;
                        }
                    // An Int16 field receives a short, because SetValue does not narrow a boxed
                    // int.
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        {

                            int jobId = sqlite3_column_int(stmHandle, i);
                            fieldInfoDic[ColumnNameList[i]].SetValue(Object, fieldTypeCode == TypeCode.Int16 ? (object)(short)jobId : jobId);
                            break;
                        }
                    case TypeCode.Single:
                        {
                            // SQLite returns a double, which is narrowed to float here, so 0.1
                            // comes back as the nearest float.
                            var score = (float)sqlite3_column_double(stmHandle, i);
                            fieldInfoDic[ColumnNameList[i]].SetValue(Object, score);
                            break;
                        }

                    case TypeCode.Double:
                        {
                            var posY = sqlite3_column_double(stmHandle, i);
                            fieldInfoDic[ColumnNameList[i]].SetValue(Object, posY);
                            break;
                        }

                    default:
                        {
                            // Other field types, such as DateTime or byte[], are logged and left
                            // at their default value.
                            Debug.LogError("this type code not supported:" + fieldTypeCode);
                            break;
                        }
                }
            }




            ListObject.Add(Object);
        }

        // The statement is finalized before Close, because the handle belongs to the connection
        // that is about to be closed.
        Finalize(stmHandle);

        Close();
        return ListObject;
    }



    private IntPtr Prepare(string query)
    {
        IntPtr stmHandle;


        //関数の使い方:sqlite3_prepare(
        //sqlite3*ppDb, /* Database handle */
        //const char *zSql, /* SQL statement, UTF-8 encoded */
        //int nByte, /* Maximum length of zSql in bytes. */
        //sqlite3_stmt **ppStmt, /* OUT: Statement handle */
        //const char **pzTail /* OUT: Pointer to unused portion of zSql */
        //);


        if (sqlite3_prepare_v2(connection, query, -1, out stmHandle, IntPtr.Zero) != SQLITE_OK)
        {
            // The failure is logged together with the SQL text. The handle is still returned, and
            // callers go on to step and finalize it.
            IntPtr error = sqlite3_errmsg(connection);
            Debug.LogError(Marshal.PtrToStringAnsi(error) + ":" + query);
        }
        return stmHandle;
    }

    private void Finalize(IntPtr stmHandle)
    {
        // Each statement handle must be finalized exactly once. Every public method that prepares
        // a statement calls this before it closes the connection.
        if (sqlite3_finalize(stmHandle) != SQLITE_OK)
        {
            Debug.LogError("Could not finalize SQL statement.");
        }
    }

    /// <summary>
    /// "sqlite3" is resolved to the platform's native SQLite library, and strings use the default
    /// DllImport marshaling.
    /// </summary>
    [DllImport("sqlite3")] private static extern int sqlite3_prepare_v2(IntPtr db, string zSql, int nByte, out IntPtr ppStmpt, IntPtr pzTail);
    [DllImport("sqlite3")] private static extern int sqlite3_step(IntPtr stmHandle);
    [DllImport("sqlite3")] private static extern int sqlite3_finalize(IntPtr stmHandle);
    [DllImport("sqlite3")] private static extern IntPtr sqlite3_errmsg(IntPtr db);
    [DllImport("sqlite3")] private static extern int sqlite3_column_count(IntPtr stmHandle);
    [DllImport("sqlite3")] private static extern IntPtr sqlite3_column_name(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern int sqlite3_column_type(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern int sqlite3_column_int(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern IntPtr sqlite3_column_text(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern double sqlite3_column_double(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern IntPtr sqlite3_column_blob(IntPtr stmHandle, int iCol);
    [DllImport("sqlite3")] private static extern int sqlite3_column_bytes(IntPtr stmHandle, int iCol);
    /// <summary>
    /// This returns nonzero while the connection is in autocommit mode, meaning no BEGIN is
    /// pending. ExecuteWithoutClose uses it.
    /// </summary>
    [DllImport("sqlite3")] private static extern int sqlite3_get_autocommit(IntPtr db);


    /// <summary>
    /// sqlite3_open creates an empty database file when the path does not exist. That is why Open
    /// first checks for the file and copies the master if it is missing.
    /// </summary>
    [DllImport("sqlite3", EntryPoint = "sqlite3_open")]
    private static extern int sqlite3_open(string filename, out IntPtr db);

    [DllImport("sqlite3", EntryPoint = "sqlite3_close")]
    private static extern int sqlite3_close(IntPtr db);



    //パスの取得
    public string GetDataBasePath()
    {
        // The directory is chosen only from androidPathSetting. The "IfPossible" options fall back
        // to internal storage when CanUseSdcard is false. The file name is then appended to the
        // chosen directory.
        switch (androidPathSetting)
        {
            case EnumAndroidPathSetting.PersistentExternalIfpossible:
                if (CanUseSdcard())
                {
                    return Path.Combine(GetPersistentExternal(), dataBaseFileName);
                }
                return Path.Combine(GetPersistentInternal(), dataBaseFileName);

            case EnumAndroidPathSetting.PersistentInternal:
                return Path.Combine(GetPersistentInternal(), dataBaseFileName);

            case EnumAndroidPathSetting.TemporaryCacheExternalIfpossible:
                if (CanUseSdcard())
                {
                    return Path.Combine(GetCacheExternal(), dataBaseFileName);
                }
                return Path.Combine(GetCacheInternal(), dataBaseFileName);

            case EnumAndroidPathSetting.TemporaryCacheInternal:
                return Path.Combine(GetCacheInternal(), dataBaseFileName);

            default:
                Debug.LogError("pathError");
                return null;
        }
    }



    //初期化
    private void Init()
    {
        // A missing working copy is always replaced from the master, whatever refreshSetting says.
        if (HasDatabaseFile() == false)
        {//ファイルがなかったケース

            CopyDatabase();//強制的にコピー
            return;
        }
        switch (refreshSetting)
        {
            // Always overwrites the working copy on every Awake, which discards any rows written
            // during earlier runs.
            case EnumRefreshSetting.Always:
                CopyDatabase();
                break;
            case EnumRefreshSetting.OnlyNotExist:
                break;
            case EnumRefreshSetting.OnlyTimeStampIsDifferent:
                string timestamp = string.Empty;
                // The build's timestamp text comes from the TextAsset named in this call. The
                // stored value is kept in PlayerPrefs under a key that includes dataBaseFileName.
                TextAsset timeStampAsset = Resources.Load("EnglishRPGStaticTimpStamp", typeof(TextAsset)) as TextAsset;
                timestamp = timeStampAsset.text;
                string playerPrefTimeStamp = "EasySQLiteManager_" + dataBaseFileName + "TimeStamp";
                string currentPlayerPrefTimeStamp = PlayerPrefs.GetString(playerPrefTimeStamp, string.Empty);

                // An empty stored value counts as different, so the first run with this setting
                // always copies the master.
                if (string.IsNullOrEmpty(currentPlayerPrefTimeStamp) || currentPlayerPrefTimeStamp != timestamp)
                {
                    CopyDatabase();
                    // An empty timestamp is never saved, so an empty resource text causes a copy
                    // on every launch.
                    if (!string.IsNullOrEmpty(timestamp))
                    {
                        PlayerPrefs.SetString(playerPrefTimeStamp, timestamp);
                    }
                }

                break;

            default:
                Debug.LogError("error refreshSetting");
                return;
        }
    }
    private void Open()
    {
        // The flag makes repeated Open calls cheap. Methods such as InsertAll rely on this to
        // reuse the handle left open by ExecuteWithoutClose.
        if (isOpen)
        {
            return;
        }


        // If the file vanished after Awake, Init copies it again before sqlite3_open runs, so
        // SQLite does not create a new empty file instead.
        if (!HasDatabaseFile())
        {//念のためファイルがないときもコピー
            Init();
        }


        //関数の使い方: int sqlite3_open(const char *filename,   /* Database filename (UTF-8) */
        //sqlite3 **ppDb /* OUT: SQLite db handle */
        //);
        if (sqlite3_open(dataBasePath, out connection) != SQLITE_OK)
        {
            Debug.LogError("Could not open database file:" + dataBasePath);
            return;
        }
        // The flag is set only on success, so callers that test isOpen after Open see false when
        // sqlite3_open failed.
        isOpen = true;
    }
    private void Close()
    {
        if (isOpen)
        {

            //関数の使い方:int sqlite3_close(sqlite3*);
            sqlite3_close(connection);
        }
        // The flag is cleared even when it was already false, which makes Close harmless to call
        // twice.
        isOpen = false;
    }
    //指定のパスにするコピー　存在すれば上書きなければ新規。
    private bool CopyDatabase()
    {
        // When the working path is the master itself, there is nothing to copy, and the call
        // reports success.
        if (masterPath == dataBasePath)
        {
            return true;
        }

        // WWW is used to read the master from the StreamingAssets path.
        WWW www = new WWW(masterPath);
        // This loop blocks the calling thread until the read finishes, so the copy is complete
        // before Init returns and Open runs.
        while (!www.isDone) { }
        if (string.IsNullOrEmpty(www.error))
        {
            // Any existing working copy is overwritten in full with the master's bytes.
            File.WriteAllBytes(dataBasePath, www.bytes);
            return true;
        }

        // A read error returns false without writing anything. Init ignores this result, and Open
        // then logs its own error if the file is still missing.
        return false;
    }
    //データベースファイルが存在するか
    private bool HasDatabaseFile()
    {
        return File.Exists(dataBasePath);
    }

    private bool isConnectionOpen { get; set; }




    public static bool CanUseSdcard()
    {
        // External storage counts as usable when Unity's persistentDataPath is exactly the
        // external files directory that Android reports.
        if (Application.persistentDataPath == GetPersistentExternal())
        {
            return true;
        }
        return false;
    }


    //永続　外部
    public static string GetPersistentExternal()
    {
        // The current activity is reached through UnityPlayer over JNI. Each Java reference is
        // disposed by its using block when the path has been read.
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject filesDirObj = activity.Call<AndroidJavaObject>("getExternalFilesDir", null))
        {
            // getExternalFilesDir is called with a null type, which asks for the root of the app's
            // external files directory. getCanonicalPath then resolves it to an absolute path.
            return filesDirObj.Call<string>("getCanonicalPath");
        }
    }

    //永続　内部
    public static string GetPersistentInternal()
    {
        // getFilesDir is the app's private internal storage directory, which the persistent
        // Android options fall back to.
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject filesDirObj = activity.Call<AndroidJavaObject>("getFilesDir"))
        {
            return filesDirObj.Call<string>("getCanonicalPath");
        }
    }

    //一時　内部
    public static string GetCacheInternal()
    {
        // getCacheDir is the internal cache directory, which the system may clear, so a database
        // placed here may have to be copied again.
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject filesDirObj = activity.Call<AndroidJavaObject>("getCacheDir"))
        {
            return filesDirObj.Call<string>("getCanonicalPath");
        }
    }
    //一時　外部
    public static string GetCacheExternal()
    {
        // getExternalCacheDir is the external counterpart of the cache directory. It is used only
        // when CanUseSdcard returns true.
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject filesDirObj = activity.Call<AndroidJavaObject>("getExternalCacheDir"))
        {
            return filesDirObj.Call<string>("getCanonicalPath");
        }
    }
}
