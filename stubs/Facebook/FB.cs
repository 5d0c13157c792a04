// Stand-in for the Facebook SDK (FB, FBResult): a plain sign-in stand-in. Init completes at once,
// login always succeeds, and a feed or an app request answers with a result naming what was sent.
// No network is used.
using System.Text.Json;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
    public FBResult(string text, string error = null) {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB {
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }

    public static void Init(InitDelegate onInitComplete) {
        IsInitialized = true;
        if (onInitComplete != null) {
            onInitComplete();
        }
    }

    public static void Login(string scope, FacebookDelegate callback) {
        IsLoggedIn = true;
        Answer(callback, new { is_logged_in = true, scope });
    }

    public static void Logout() {
        IsLoggedIn = false;
    }

    public static void Feed(string linkName = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null) {
        Answer(callback, new { feed = new { linkName, linkDescription, picture } });
    }

    public static void AppRequest(string message, string title = "", FacebookDelegate callback = null) {
        Answer(callback, new { request = new { title, message } });
    }

    /// What the last call sent, for the host to read.
    public static string LastSent { get; private set; }

    private static void Answer(FacebookDelegate callback, object sent) {
        LastSent = JsonSerializer.Serialize(sent);
        if (callback != null) {
            callback(new FBResult(LastSent));
        }
    }
}
