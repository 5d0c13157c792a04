// Plays Unity's part for a short run: the title registers the device (or logs it in), a click
// changes to the Game level, a release on the paddle launches the ball, and the contacts that
// Unity's physics would send play the stage to its end.
//   dotnet run --project example [stage file]
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Cross.WebService;
using UnityEngine;

public static class Program {
    public const string AddressSetting = "CROSS_WEBSERVICE_ADDRESS";

    public static int Main(string[] args) {
        // The server setting points at the server stand-in on this machine unless it is set.
        if (Environment.GetEnvironmentVariable(AddressSetting) == null) {
            Environment.SetEnvironmentVariable(AddressSetting, "http://127.0.0.1:8080");
        }
        string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Stage.txt");
        Levels.Start(Levels.LoadStage(path));

        RunUntil(() => Service.User != null, 3000);
        Console.WriteLine(Service.User != null ? "user: " + Service.User
            : "no reply came from the server at " + Environment.GetEnvironmentVariable(AddressSetting));

        Engine.Send(GameObject.Find("StartButton"), "OnClick");
        for (int i = 0; i < 40; i++) {
            Engine.Frame();
        }
        GameObject root = GameObject.Find("GameManager");
        GameManager gameManager = root.GetComponent<GameManager>();
        GameObject bar = GameObject.Find("Bar");
        Play(root, gameManager, bar);

        Console.WriteLine("GameManager state: " + gameManager.GetState());
        RunUntil(() => false, 1000);
        return gameManager.GetState() == "clear" ? 0 : 1;
    }

    /// Each round: a release on the paddle (a launch when no ball is in play), the ball against the
    /// next block, the ball back off the paddle, and every drop against the paddle.
    private static void Play(GameObject root, GameManager gameManager, GameObject bar) {
        string texts = string.Empty;
        for (int round = 0; round < 1000 && gameManager.GetState() == "none"; round++) {
            Engine.Mouse(bar.transform.position, false, true);
            Engine.Frame();
            Engine.Frame();
            Ball ball = root.GetComponentsInChildren<Ball>().FirstOrDefault();
            BlockBase block = root.GetComponentsInChildren<BlockBase>().FirstOrDefault();
            if (ball != null && block != null) {
                Engine.Contact(ball.gameObject, block.gameObject);
                Engine.Frame();
                Engine.Contact(ball.gameObject, bar);
            }
            foreach (GameObject drop in Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).gameObject).ToArray()) {
                if (Levels.DropTags.Contains(drop.tag)) {
                    Engine.Contact(drop, bar);
                }
            }
            Engine.Frame();
            string now = Text("BallNum") + " " + Text("Score");
            if (now != texts) {
                texts = now;
                Console.WriteLine(texts);
            }
        }
    }

    private static string Text(string name) {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    /// Runs frames in real time until the condition holds or the time is up, so that replies come in.
    public static void RunUntil(Func<bool> condition, int milliseconds) {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < milliseconds) {
            Engine.Frame();
            Thread.Sleep(10);
        }
    }
}
