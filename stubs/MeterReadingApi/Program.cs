// Stands in for the remote meter-reading API: records each posted reading and answers "success" ("error" without a customer code).
using System.Net;
using System.Text;
using System.Web;

int i = Array.IndexOf(args, "--port");
string port = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("METER_API_PORT") ?? "8090";
i = Array.IndexOf(args, "--log");
string log = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("METER_API_LOG") ?? "meter-readings.log";

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Meter-reading API stand-in on http://127.0.0.1:{port}/, requests appended to {log}");
while (true)
{
    var ctx = listener.GetContext();
    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
    var form = HttpUtility.ParseQueryString(body);
    string answer = string.IsNullOrWhiteSpace(form["CustomerCode"]) ? "error" : "success";
    File.AppendAllText(log, $"{DateTime.Now:s} {ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} {body} -> {answer}\n");
    byte[] reply = Encoding.UTF8.GetBytes(answer);
    ctx.Response.ContentType = "text/plain; charset=utf-8";
    ctx.Response.OutputStream.Write(reply);
    ctx.Response.Close();
}
