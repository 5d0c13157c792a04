/*
 * Checks the SQLite manager from start-up to queries. xUnit creates a new instance for each fact,
 * so every test starts with a reset engine, a fresh data folder and a manager built by
 * Engine.Build around an empty database asset named save. Execute returns an SQLite status code,
 * and Query returns a success flag and passes each row to a callback.
 */
using System.Collections.Generic;
using System.IO;
using Community.CsharpSqlite;
using UnityEngine;
using Xunit;

public class DatabaseTests {
    public DatabaseTests() {
        Host.Reset();
        Engine.Build(() => Engine.Set(new GameObject("SQLiteManager").AddComponent<SQLiteManager>(), "database", new TextAsset("save", new byte[0])));
    }

    [Fact]
    public void WritesWithBoundValuesAndReadsTheRowsBack() {
        // The asset's bytes are written to the persistent data folder as its name plus .bytes.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.bytes")));
        Assert.Equal(Sqlite3.SQLITE_OK, SQLiteManager.Execute("CREATE TABLE player(player_id INTEGER, name TEXT, power INTEGER);"));
        // Values bind to the ? marks in order, so the apostrophe in O'Neil needs no escaping.
        Assert.Equal(Sqlite3.SQLITE_OK, SQLiteManager.Execute("INSERT INTO player(player_id, name, power) VALUES (?, ?, ?);", 1, "O'Neil", 100));
        // A null binds as SQL NULL and shows up as an empty field, because string.Join writes null
        // elements as empty strings.
        Assert.Equal(Sqlite3.SQLITE_OK, SQLiteManager.Execute("INSERT INTO player(player_id, name, power) VALUES (?, ?, ?);", 2, null, 7));
        var rows = new List<string>();
        // The callback runs once per row with the column names and that row's values, in the ORDER
        // BY order.
        Assert.True(SQLiteManager.Query("SELECT name, power FROM player ORDER BY player_id;", (names, values) => rows.Add(string.Join(",", names) + "=" + string.Join(",", values))));
        Assert.Equal(new[] { "name,power=O'Neil,100", "name,power=,7" }, rows);
    }

    [Fact]
    public void AClearedEditorFlagSetsThePasswordOnTheFirstOpen() {
        Host.Reset();
        Engine.Build(() => {
            SQLiteManager manager = new GameObject("SQLiteManager").AddComponent<SQLiteManager>();
            Engine.Set(manager, "database", new TextAsset("locked", new byte[0]));
            Engine.Set(manager, "editor", false);
            Engine.Set(manager, "password", "secret");
        });
        // The marker is read with a default of 0, so 1 shows that the first open stored it.
        Assert.Equal(1, PlayerPrefs.GetInt("SQLiteManager.SQLiteDatabaseKey", 0));
    }

    [Fact]
    public void BadSqlGivesAnErrorStatusAndFalse() {
        Assert.NotEqual(Sqlite3.SQLITE_OK, SQLiteManager.Execute("CREATE TABLEX;"));
        Assert.False(SQLiteManager.Query("SELECT * FROM missing;", (names, values) => { }));
    }
}
