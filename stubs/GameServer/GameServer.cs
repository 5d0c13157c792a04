// Stand-in for the game's server behind the URLs in src/Cross/WebService/Service.cs: an HttpListener
// on 127.0.0.1 that keeps its users and records in memory. A request is answered by the last part of
// its path; each one is printed with its reply and kept in Records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer {
    public sealed class GameServer : IDisposable {
        private static readonly Dictionary<string, string[]> Fields = new Dictionary<string, string[]> {
            { "register", new[] { "deviceId", "countryCode", "userName", "appVer", "model" } },
            { "login", new[] { "deviceId", "appVer" } },
            { "updateUserName", new[] { "deviceId", "userName" } },
            { "addStageHistoryPlay", new[] { "stageId", "stageVer", "playTime", "resultType", "int01", "int02", "int03", "int04", "int05" } },
            { "updateStageHistoryContinue", new[] { "stageId", "stageVer" } },
            { "updateUserDailyHistory", new[] { "deviceId" } },
        };

        public sealed class User {
            public string deviceId;
            public string countryCode;
            public string userName;
            public string resisteredId;
            public string appVer;
            public string model;
        }

        public sealed class Record {
            public string Name;
            public Dictionary<string, string> Form;
            public int Status;
            public string Reply;
        }

        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly List<Record> Records = new List<Record>();

        public GameServer(int port) {
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
        }

        public string Address { get; private set; }

        public void Start() {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() {
            listener.Close();
        }

        /// The records of one kind of request, oldest first.
        public Record[] Find(string name) {
            lock (Records) {
                return Records.Where(r => r.Name == name).ToArray();
            }
        }

        private void Serve() {
            while (true) {
                HttpListenerContext context;
                try {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context) {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
                string[] kv = pair.Split('=', 2);
                form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : string.Empty;
            }
            var record = new Record { Name = context.Request.Url.AbsolutePath.Split('/').Last(), Form = form };
            lock (Records) {
                Answer(record);
                Records.Add(record);
            }
            Console.WriteLine(record.Name + " " + JsonSerializer.Serialize(form) + " -> " + record.Status + " " + record.Reply);
            byte[] reply = Encoding.UTF8.GetBytes(record.Reply);
            context.Response.StatusCode = record.Status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        private static string Decode(string text) {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private void Answer(Record record) {
            Dictionary<string, string> form = record.Form;
            string[] fields;
            if (!Fields.TryGetValue(record.Name, out fields)) {
                Reply(record, 404, new { error = "unknown request " + record.Name });
                return;
            }
            string missing = fields.FirstOrDefault(f => !form.ContainsKey(f));
            if (missing != null) {
                Reply(record, 400, new { error = "missing " + missing });
                return;
            }
            User user = null;
            if (record.Name == "register") {
                if (!Users.TryGetValue(form["deviceId"], out user)) {
                    user = new User { resisteredId = (Users.Count + 1).ToString() };
                    Users[form["deviceId"]] = user;
                }
                user.deviceId = form["deviceId"];
                user.countryCode = form["countryCode"];
                user.userName = form["userName"];
                user.appVer = form["appVer"];
                user.model = form["model"];
            }
            else if (form.ContainsKey("deviceId") && !Users.TryGetValue(form["deviceId"], out user)) {
                Reply(record, 404, new { error = "unknown device " + form["deviceId"] });
                return;
            }
            if (record.Name == "updateUserName") {
                user.userName = form["userName"];
            }
            if (user != null && record.Name != "updateUserDailyHistory") {
                Reply(record, 200, new { user.deviceId, user.countryCode, user.userName, user.resisteredId });
            }
            else {
                Reply(record, 200, form);
            }
        }

        private static void Reply(Record record, int status, object reply) {
            record.Status = status;
            record.Reply = JsonSerializer.Serialize(reply);
        }
    }
}
