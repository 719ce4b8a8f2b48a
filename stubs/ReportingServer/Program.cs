// A small stand-in of the game-reporting server, written for this project (not the real service).
// It answers the POSTs made by src/script_apiHandler.cs:
//   /open_game_session  -> prints the JSON body, answers a new session id as plain text (1, 2, 3, ...)
//   /submit_purchases, /close_game_session -> keeps and prints the JSON body, answers "ok"
// Bodies that are not valid JSON get 400; other paths or methods get 404.
// Start: dotnet run --project stubs/ReportingServer -- http://127.0.0.1:5080/
using System.Net;
using System.Text;
using System.Text.Json;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: ReportingServer <base address>, e.g. http://127.0.0.1:5080/");
    return 1;
}
string prefix = args[0].EndsWith("/") ? args[0] : args[0] + "/";
var received = new Dictionary<string, List<string>>();
received["/submit_purchases"] = new List<string>();
received["/close_game_session"] = new List<string>();
int lastSessionId = 0;

var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("Reporting server stand-in listening on " + prefix);

while (true)
{
    var context = listener.GetContext();
    try
    {
        string path = context.Request.Url.AbsolutePath;
        if (context.Request.HttpMethod != "POST" || (path != "/open_game_session" && !received.ContainsKey(path)))
        {
            Reply(context, 404, "not found");
            continue;
        }
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        try { JsonDocument.Parse(body).Dispose(); }
        catch (JsonException) { Reply(context, 400, "invalid JSON"); continue; }

        if (path == "/open_game_session")
        {
            lastSessionId++;
            Console.WriteLine(path + ": " + body + " -> session " + lastSessionId);
            Reply(context, 200, lastSessionId.ToString());
            continue;
        }
        received[path].Add(body);
        Console.WriteLine(path + ": " + body);
        Reply(context, 200, "ok");
    }
    catch (Exception e)
    {
        Console.Error.WriteLine("error handling request: " + e.Message);
        try { context.Response.Abort(); } catch { }
    }
}

static void Reply(HttpListenerContext context, int status, string text)
{
    byte[] bytes = Encoding.UTF8.GetBytes(text);
    context.Response.StatusCode = status;
    context.Response.ContentType = "text/plain";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    context.Response.Close();
}
