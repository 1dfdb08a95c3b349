// Stand-in for the game's server: an in-memory HTTP server on 127.0.0.1 for the profile store
// (/login, /updateuserdata), the library login (/login/) and the top scores (/top).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
    /// <summary>The app's key the client appends to the e-mail before hashing it.</summary>
    public const string ApplicationPrivateKey = "APPLICATION_PRIVATE_KEY";

    private static readonly object _lock = new object();
    private static readonly Dictionary<string, JsonObject> _users = new Dictionary<string, JsonObject>();
    private static readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
    private static HttpListener _listener;

    /// <summary>Base URL, e.g. http://127.0.0.1:5123; null while stopped.</summary>
    public static string url { get; private set; }

    public static string Start()
    {
        lock (_lock)
        {
            if (_listener != null)
                return url;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            HttpListener listener = _listener;
            new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServer" }.Start();
            return url;
        }
    }

    public static void Stop()
    {
        lock (_lock)
        {
            if (_listener != null)
                _listener.Close();
            _listener = null;
            url = null;
        }
    }

    /// <summary>Forgets every kept profile and session.</summary>
    public static void Reset()
    {
        lock (_lock)
        {
            _users.Clear();
            _sessions.Clear();
        }
    }

    private static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        int status = 200;
        string answer;
        try
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            NameValueCollection form = System.Web.HttpUtility.ParseQueryString(body);
            lock (_lock)
                answer = Answer(context.Request.Url.AbsolutePath, form);
            if (answer == null)
            {
                status = 404;
                answer = "{\"error\":\"not found\"}";
            }
        }
        catch (Exception e)
        {
            status = 500;
            answer = new JsonObject { ["error"] = e.Message }.ToJsonString();
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static string Answer(string path, NameValueCollection form)
    {
        string email = form["email"] ?? "";
        switch (path)
        {
            case "/login":
                string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(email + ApplicationPrivateKey)));
                if (form["hash"] != hash)
                    return "{\"error\":\"bad hash\"}";
                JsonObject reply = new JsonObject { ["session_id"] = _sessions[email] = NewSessionId() };
                JsonObject user;
                if (_users.TryGetValue(email, out user))
                    foreach (KeyValuePair<string, JsonNode> pair in user)
                        reply[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
                return reply.ToJsonString();
            case "/updateuserdata":
                string session;
                if (!_sessions.TryGetValue(email, out session) || form["sessionid"] != session)
                    return "{\"error\":\"bad session\"}";
                _users[email] = JsonNode.Parse(form["user"] ?? "").AsObject();
                return "{\"result\":\"ok\"}";
            case "/login/":
                return new JsonObject { ["result"] = "ok", ["session_id"] = NewSessionId() }.ToJsonString();
            case "/top":
                JsonArray scores = new JsonArray();
                foreach (KeyValuePair<string, int> entry in _users
                    .Where(u => u.Value["Statistics"]?["HighScore"] != null)
                    .Select(u => new KeyValuePair<string, int>(u.Key, (int)u.Value["Statistics"]["HighScore"]))
                    .OrderByDescending(e => e.Value))
                    scores.Add(new JsonObject { ["email"] = entry.Key, ["score"] = entry.Value });
                return new JsonObject { ["scores"] = scores }.ToJsonString();
            default:
                return null;
        }
    }

    private static string NewSessionId()
    {
        return Guid.NewGuid().ToString("N");
    }
}
