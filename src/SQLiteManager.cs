using System;
using System.IO;
using Community.CsharpSqlite;
using Cross;

using UnityEngine;
using UnityEngine.Serialization;

/**
 *  SQLiteManager
 *
 *  SQLiteManager.Execute("CREATE TABLE IF NOT EXISTS player(player_id INTEGER, name TEXT, attack_power INTEGER, poison_defence INTEGER );");
 *  SQLiteManager.Execute("INSERT INTO player(player_id, name, attack_power, poison_defence) VALUES (?, ?, ?, ?);",
 *                                   1, "alex", 100, 10);
 */
public class SQLiteManager : Cross.Singleton<SQLiteManager>
{
    ///
    /// データベースファイル拡張子
    ///
    private const string FileUnit = ".bytes";
    private const string SQLiteDatabaseKey = "SQLiteManager.SQLiteDatabaseKey";

    ///
    /// アプリケーションで使用するデータベースファイル名
    ///
    [SerializeField]
    private TextAsset database = null;

    ///
    /// エディタで編集した場合メモリ内のキャッシュが正しく反映されない場合があります、
    /// 一度データベースファイルをリフレッシュすることで、
    /// キャッシュファイルを最新の Asset 内のファイルに更新することができます。
    /// リフレッシュしたいタイミングでチェックを入れてください。
    ///
    [SerializeField]
    private bool refresh = false;

    ///
    /// データベースのパスワード
    ///
    [SerializeField]
    private string password = string.Empty;

    /// true の場合はパスワードをかけない
    [SerializeField]
    private bool editor = true;

    /// sqlite ハンドル
    private Sqlite3.sqlite3 sqlite3 = null;

    /// 型情報
    private Type type = null;

    /// 検索用委譲
    private Action<string[], string[]> register = null;

    #region Core
    ///
    /// データベースオブジェクトを開く
    ///
    protected new void Awake()
    {
        if (base.Awake())
        {
            return;
        }

        Open();
    }

#if UNITY_EDITOR
    ///
    /// Inspector上で変更があったタイミングで呼ばれる。
    ///
    private void OnValidate()
    {
        if (!refresh)
        {
            return;
        }

        refresh = false;

        // キャッシュのデータベースファイルを更新
        FileCopy(GetFilePath(), database.bytes);
    }
#endif

    ///
    /// データベースファイルのフルパスを取得
    ///
    private string GetFilePath()
    {
        string res = Application.persistentDataPath + "/" + database.name + FileUnit;
        Debug.Log(res);
        return res;
    }

    ///
    /// データベースオブジェクトを開く
    ///
    private bool Open()
    {
        return Open(false);
    }

    ///
    /// データベースオブジェクトを開く
    ///
    private bool Open(bool update)
    {
        update = update || !File.Exists(GetFilePath());

        // キャッシュのデータベースファイルを更新
        if (update)
        {
            UpdateDatabase();
        }

        // キャッシュのデータベースを開く
        if (Sqlite3.sqlite3_open(GetFilePath(), out sqlite3) != Sqlite3.SQLITE_OK)
        {
            //リソース上のファイルをキャッシュにコピー
            UpdateDatabase();

            if (Sqlite3.sqlite3_open(GetFilePath(), out sqlite3) != Sqlite3.SQLITE_OK)
            {
                PlayerPrefs.GetInt(SQLiteDatabaseKey, 0);
                sqlite3 = null;
                Debug.Log(GetFilePath());
                Debug.Log("SQLiteManager.Open()が失敗しました");
                return false;
            }
        }

        if (!editor)
        {
            // 初めて使用する時のみパスワードを作成
            if (PlayerPrefs.GetInt(SQLiteDatabaseKey, 0) == 0)
            {
                PlayerPrefs.SetInt(SQLiteDatabaseKey, 1);
                Rekey(password);
            }

            // ハッシュキーをかけます
            else
            {
                Key(password);
            }
        }

        Execute("VACUUM;");

        return true;
    }

    ///
    /// データベースのハンドルを閉じる
    ///
    private void Close()
    {
        if (sqlite3 == null)
        {
            return;
        }
        Sqlite3.sqlite3_close(sqlite3);
        sqlite3 = null;
    }

    ///
    /// ハッシュキーをかける
    ///
    private void Key(string hexkey)
    {
        Sqlite3.sqlite3_key(sqlite3, hexkey, hexkey.Length);
    }

    ///
    /// パスワードを変更する
    ///
    private void Rekey(string hexkey)
    {
        Sqlite3.sqlite3_rekey(sqlite3, hexkey, hexkey.Length);
    }

    ///
    /// データベースのアップデート（アセット上のファイルを読み込ませる
    ///
    private void UpdateDatabase()
    {
        FileCopy(GetFilePath(), database.bytes);
        PlayerPrefs.SetInt(SQLiteDatabaseKey, 0);
    }
    #endregion

    #region Interface
    /// <summary>
    /// SQL文を実行する。
    /// 返し値はSQLITE_OK等のデータベースが返してくるステータスコード。
    /// </summary>
    public static int Execute(string sql, params object[] obj)
    {
        if (Instance == null ||
            string.IsNullOrEmpty(sql) || Instance.sqlite3 == null)
        {
            return Sqlite3.SQLITE_ERROR;
        }

        const char BIND_STRING = '?';

        if (obj != null &&
            obj.Length > 0)
        {
            int start = 0;
            for (int i = 0; i < obj.Length; i++)
            {
                for (int j = start; j < sql.Length; j++)
                {
                    if (sql[j] != BIND_STRING)
                    {
                        continue;
                    }

                    string value;
                    if (obj[i] == null)
                    {
                        value = "NULL";
                    }
                    else if (obj[i] is int)
                    {
                        value = obj[i].ToString();
                    }
                    else
                    {
                        value = "'" + obj[i].ToString().Replace("'", "''") + "'";
                    }

                    sql = sql.Remove(j, 1).Insert(j, value);
                    start = j + value.Length;

                    break;
                }
            }
        }

        string errmsg = string.Empty;
        int ret = Sqlite3.exec(Instance.sqlite3, sql, null, null, ref errmsg);
        if (!string.IsNullOrEmpty(errmsg))
        {
            Debug.Log(errmsg);
        }

        return ret;
    }

    ///
    /// SQL文を叩いて引数の委譲を順次実行する。失敗時はfalseを返す。
    ///
    public static bool Query(string sql, Action<string[], string[]> register)
    {
        if (Instance == null ||
            string.IsNullOrEmpty(sql) || register == null)
        {
            return false;
        }

        if (Instance.sqlite3 == null)
        {
            return false;
        }

        Instance.register = register;

        string errmsg = string.Empty;

        int ret = Sqlite3.exec(Instance.sqlite3, sql,
                                                             Instance.QueryCallback, null, ref errmsg);

        if (!string.IsNullOrEmpty(errmsg))
        {
            Debug.Log(errmsg);
            return false;
        }

        return true;
    }

    ///
    /// コールバック
    ///
    private int QueryCallback(object send, long count, object azVals, object azCols)
    {
        string[] vals = (string[])azVals;
        string[] cols = (string[])azCols;

        if (cols == null || cols.Length <= 0 || vals == null || vals.Length <= 0 ||
            cols.Length != vals.Length)
        {
            return Sqlite3.SQLITE_ERROR;
        }

        if (register != null)
        {
            register(cols, vals);
        }

        return Sqlite3.SQLITE_OK;
    }
    #endregion

    ///
    /// ファイルをコピーする
    ///
    private void FileCopy(string path, byte[] bytes)
    {
        try
        {
            var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }
        catch
        {
            Debug.Log("データベース読み込み失敗");
        }
    }

    #region Release

    ///
    /// 削除時に呼ばれる。
    ///
    private void OnDestroy()
    {
        Close();
    }

    ///
    /// アプリケーションが終了する前に呼ばれる。
    ///
    private void OnApplicationQuit()
    {
        Close();
    }
    #endregion
}
