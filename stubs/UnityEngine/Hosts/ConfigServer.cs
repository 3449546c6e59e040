// Stand-in for the config server behind Const.SERVER_URL: an HTTP server on loopback that reads the posted gameid,
// platid and versionnumber and answers the switches its data file holds for them (GAME_SERVER_DATA, default
// server-data.json beside this assembly: {"gameid":{"platid":{"versionnumber":{"switch":"status",...}}}}),
// as a JSON string that holds {"status":"1","data":{"switch":{"status":"..."},...}}; an unknown game gets {"status":"0"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;

public static class ConfigServer
{
    static HttpListener listener;
    static string address;

    public static string Start()
    {
        if (listener != null) return address;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add("http://" + address + "/");
        listener.Start();
        listener.BeginGetContext(Serve, listener);
        return address;
    }

    public static void Stop()
    {
        listener?.Close();
        listener = null;
    }

    static void Serve(IAsyncResult ar)
    {
        var from = (HttpListener)ar.AsyncState;
        HttpListenerContext context;
        try { context = from.EndGetContext(ar); from.BeginGetContext(Serve, from); }
        catch (Exception) { return; }
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        var form = HttpUtility.ParseQueryString(body);
        Console.WriteLine("[server] " + context.Request.Url.AbsolutePath + " gameid=" + form["gameid"] + " platid=" + form["platid"] + " versionnumber=" + form["versionnumber"]);
        byte[] reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(form["gameid"], form["platid"], form["versionnumber"]),
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(reply);
        context.Response.Close();
    }

    static string Answer(string game, string plat, string version)
    {
        string path = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetDirectoryName(typeof(ConfigServer).Assembly.Location), "server-data.json");
        var data = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>>(File.ReadAllText(path));
        if (game == null || plat == null || version == null || !data.TryGetValue(game, out var plats) || !plats.TryGetValue(plat, out var versions)
            || !versions.TryGetValue(version, out var switches))
            return "{\"status\":\"0\"}";
        var answer = new Dictionary<string, object> { { "status", "1" }, { "data", new Dictionary<string, object>() } };
        foreach (var s in switches) ((Dictionary<string, object>)answer["data"])[s.Key] = new Dictionary<string, string> { { "status", s.Value } };
        return JsonSerializer.Serialize(answer);
    }
}
