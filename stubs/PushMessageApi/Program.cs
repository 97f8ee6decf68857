// Stands in for the push-message service (FCM legacy HTTP send): logs each message to a topic and answers with a message id.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

int i = Array.IndexOf(args, "--port");
string port = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("PUSH_API_PORT") ?? "8092";
i = Array.IndexOf(args, "--log");
string log = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("PUSH_API_LOG") ?? "push-messages.log";
long messageId = DateTime.UtcNow.Ticks;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Push-message stand-in on http://127.0.0.1:{port}/fcm/send, messages appended to {log}");
while (true)
{
    var ctx = listener.GetContext();
    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
    JsonNode message = null;
    try { message = JsonNode.Parse(body); } catch (System.Text.Json.JsonException) { }
    string to = (string)message?["to"] ?? "";
    int status = 200;
    string answer;
    // Any non-empty Authorization header passes, and only a /topics/ address is accepted in "to",
    // unlike FCM, which checks the server key and also sends to device tokens.
    if (string.IsNullOrEmpty(ctx.Request.Headers["Authorization"])) { status = 401; answer = "{\"error\":\"Unauthorized\"}"; }
    else if (message == null || !Regex.IsMatch(to, "^/topics/[a-zA-Z0-9-_.~%]+$")) { status = 400; answer = "{\"error\":\"InvalidParameters\"}"; }
    else answer = "{\"message_id\":" + ++messageId + "}";
    File.AppendAllText(log, $"{DateTime.Now:s} {ctx.Request.HttpMethod} {ctx.Request.Url.AbsolutePath} to={to} title={message?["notification"]?["title"]} body={((string)message?["notification"]?["body"])?.ReplaceLineEndings(" ")} -> {status} {answer}\n");
    byte[] reply = Encoding.UTF8.GetBytes(answer);
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(reply);
    ctx.Response.Close();
}
