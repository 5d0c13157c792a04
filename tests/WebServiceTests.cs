/*
 * Exercises the web service client against the test host's local server: startup registration and
 * login, name and stage updates, failed replies and stage play reports. Helpers pump the program
 * until a callback fires or a counted request appears, with a limit of 3000. Requests counts only
 * records carrying this device's id, so tests compare counts before and after.
 */
using System.Linq;
using System.Reflection;
using Cross;
using Cross.WebService;
using Cross.WebService.HttpService;
using UnityEngine;
using Xunit;

public class WebServiceTests {
    /// <summary>
    /// xUnit builds a new instance for every test, so each one starts from a reset host.
    /// </summary>
    public WebServiceTests() {
        Host.Reset();
    }

    /// CommonService talks to the server once a process; this stands in for a new process.
    private static void StartCommonService() {
        // Sets the private static init flag back to true, then builds a fresh CommonService
        // object.
        typeof(CommonService).GetField("init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Engine.Build(() => new GameObject("CommonService").AddComponent<CommonService>());
    }

    private static int Requests(string name) {
        return Host.Server.Find(name).Count(r => r.Form["deviceId"] == Utility.DeviceId);
    }

    private static void Register() {
        bool done = false;
        Service.UserRegister(user => done = true);
        Program.RunUntil(() => done, 3000);
    }

    [Fact]
    public void FirstStartRegistersAndALaterStartLogsIn() {
        // Users is cleared while holding the Records lock, so the device is unknown and the next
        // start must register.
        lock (Host.Server.Records) {
            Host.Server.Users.Clear();
        }
        int daily = Requests("updateUserDailyHistory");
        StartCommonService();
        // A new daily history request is the sign that startup has reached the server.
        Program.RunUntil(() => Requests("updateUserDailyHistory") > daily, 3000);
        Assert.True(CommonService.Registered);
        GameServer.GameServer.User user = Host.Server.Users[Utility.DeviceId];
        Assert.Equal(new[] { Utility.CountryCode, "", "1", Utility.DeviceModel }, new[] { user.countryCode, user.userName, user.appVer, user.model });
        Assert.Equal(user.resisteredId, Service.User.resisteredId);

        // The second start, after an engine reset, is expected to send exactly one login.
        Engine.Reset();
        int logins = Requests("login");
        StartCommonService();
        Program.RunUntil(() => Requests("updateUserDailyHistory") > daily + 1, 3000);
        Assert.Equal(logins + 1, Requests("login"));
    }

    [Fact]
    public void RenameAndContinueReachTheServer() {
        Register();
        User renamed = null;
        Service.UpdateUserName("Alice", user => renamed = user);
        Program.RunUntil(() => renamed != null, 3000);
        Assert.Equal("Alice", renamed.userName);
        Assert.Equal("Alice", Service.User.userName);
        Assert.Equal("Alice", Host.Server.Users[Utility.DeviceId].userName);
        bool done = false;
        Service.UpdateStageHistoryContinue(31, 2, null, null, jo => done = true);
        Program.RunUntil(() => done, 3000);
        Assert.Single(Host.Server.Find("updateStageHistoryContinue"), r => r.Form["stageId"] == "31" && r.Form["stageVer"] == "2");
    }

    [Fact]
    public void FailedRepliesGiveNullAndKeepTheUser() {
        Register();
        User kept = Service.User;
        lock (Host.Server.Records) {
            Host.Server.Users.Clear();
        }
        bool done = false;
        // got starts non-null, so the null assertion proves the callback assigned null.
        User got = new User();
        Service.UserLogin(user => { got = user; done = true; });
        Program.RunUntil(() => done, 3000);
        Assert.Null(got);
        Assert.Same(kept, Service.User);

        JsonOperation failed = null;
        // Port 1 on the loopback address is expected to refuse the connection, giving an operation
        // with Error set and no JSON.
        JsonManager.Create("http://127.0.0.1:1/none", null, jo => failed = jo, null, "key", "value").Start();
        Program.RunUntil(() => failed != null, 3000);
        Assert.NotNull(failed.Error);
        Assert.Null(failed.GetJson<User>());
    }

    [Fact]
    public void StagePlayIsReportedOnceWithItsWholeSeconds() {
        StagePlayStatus status = new GameObject("Status").AddComponent<StagePlayStatus>();
        status.Play(41, 3);
        // Five frames of 0.5 make 2.5 seconds, reported as playTime 2, the whole seconds, and the
        // second Finish must not add a report.
        Host.Frames(5, 0.5f);
        status.Finish(true);
        status.Finish(false);
        GameServer.GameServer.Record report = Host.Report(41, Service.StageResultType.Success);
        Assert.Equal(new[] { "3", "2" }, new[] { report.Form["stageVer"], report.Form["playTime"] });
        // A condition that never holds makes the run wait out its limit, so a late duplicate
        // report would be counted.
        Program.RunUntil(() => false, 300);
        Assert.Single(Host.Reports(41));
    }

    [Fact]
    public void LeavingMidPlayReportsOneInterruption() {
        var left = new GameObject("Left");
        left.AddComponent<StagePlayStatus>().Play(42, 0);
        var quit = new GameObject("Quit");
        quit.AddComponent<StagePlayStatus>().Play(43, 0);
        Host.Frames(1);
        // Stage 42 stops by being deactivated and destroyed, and stage 43 by the engine quitting,
        // and both count as interruptions.
        left.SetActive(false);
        UnityEngine.Object.Destroy(left);
        Host.Frames(1);
        Engine.Quit();
        Assert.NotNull(Host.Report(42, Service.StageResultType.Interruption));
        Assert.NotNull(Host.Report(43, Service.StageResultType.Interruption));
        Program.RunUntil(() => false, 300);
        // Deactivation and destruction together still give stage 42 a single report.
        Assert.Single(Host.Reports(42));
    }
}
