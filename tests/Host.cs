using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The tests' part as Unity's host: the server stand-in on a free port for the whole run, a fresh
/// engine and data folder for each test, and the Game level built by the example's Levels.
public static class Host {
    public static GameServer.GameServer Server;

    [ModuleInitializer]
    internal static void Init() {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = new GameServer.GameServer(port);
        Server.Start();
        Environment.SetEnvironmentVariable(Program.AddressSetting, Server.Address);
    }

    public static void Reset() {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-tests", Guid.NewGuid().ToString("N"));
    }

    public static void Frames(int count, float deltaTime = 1f / 60f) {
        for (int i = 0; i < count; i++) {
            Engine.Frame(deltaTime);
        }
    }

    /// The Game level of stage stageId whose first rows are given (the rest empty), after two frames.
    public static GameObject Game(int stageId, params string[] rows) {
        Reset();
        BlockDataSet stage = ScriptableObject.CreateInstance<BlockDataSet>();
        stage.Add(new BlockData { m_placement = Enumerable.Range(0, 16).Select(i => i < rows.Length ? rows[i] : "000000000").ToArray() });
        GameObject root = null;
        Engine.Build(() => {
            root = Levels.Game(stage);
            Engine.Set(root.GetComponent<GameManager>(), "stageIdx", stageId);
        });
        Frames(2);
        return root;
    }

    public static GameObject Bar { get { return GameObject.Find("Bar"); } }

    public static string Text(string name) {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    /// A release on the paddle, and two frames so that a new ball has started.
    public static void Release() {
        Engine.Mouse(Bar.transform.position, false, true);
        Frames(2);
    }

    /// A drop the paddle catches at once.
    public static void Catch(string tag) {
        var drop = new GameObject(tag);
        drop.tag = tag;
        drop.AddComponent<Collider2D>();
        Engine.Contact(drop, Bar);
        Frames(1);
        Assert.True(drop == null);
    }

    public static GameObject[] Balls(GameObject root) {
        return root.GetComponentsInChildren<Ball>().Select(b => b.gameObject).ToArray();
    }

    /// The placed pieces by their cell, as "row,column".
    public static GameObject Piece(GameObject root, int row, int column) {
        return Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).gameObject)
            .FirstOrDefault(o => o.name.EndsWith("(Clone)") && Near(-2 + 0.5f * column, o.transform.position.x, 0.1f)
                && Near(3.25f - 0.25f * row, o.transform.position.y, 0.1f));
    }

    public static bool Near(float expected, float actual, float within = 0.001f) {
        return Math.Abs(expected - actual) <= within;
    }

    public static void AssertNear(float expected, float actual) {
        Assert.True(Near(expected, actual), "expected " + expected + ", got " + actual);
    }

    /// The stage report the server got for this stage with this result, waiting for it to come in.
    public static GameServer.GameServer.Record Report(int stageId, Cross.WebService.Service.StageResultType result) {
        GameServer.GameServer.Record found = null;
        Program.RunUntil(() => (found = Reports(stageId).FirstOrDefault(r => r.Form["resultType"] == ((int)result).ToString())) != null, 3000);
        return found;
    }

    public static GameServer.GameServer.Record[] Reports(int stageId) {
        return Server.Find("addStageHistoryPlay").Where(r => r.Form["stageId"] == stageId.ToString()).ToArray();
    }

    public static T Field<T>(object target, string name) {
        for (Type t = target.GetType(); t != null; t = t.BaseType) {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null) {
                return (T)field.GetValue(target);
            }
        }
        throw new MissingFieldException(name);
    }
}
