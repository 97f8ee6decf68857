// Stands in for the SMS gateway: takes each message (form POST of SMSLabV1Class, GET of SMSv3Class), logs it and answers with the balance left.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

int i = Array.IndexOf(args, "--port");
string port = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("SMS_API_PORT") ?? "8091";
i = Array.IndexOf(args, "--log");
string log = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("SMS_API_LOG") ?? "sms-gateway.log";
// The balance starts at a fixed 1000 credits and is kept only in memory, so every restart refills
// it, unlike an account balance held by a real gateway.
decimal balance = 1000;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"SMS gateway stand-in on http://127.0.0.1:{port}/, messages appended to {log}");
while (true)
{
    var ctx = listener.GetContext();
    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
    var form = HttpUtility.ParseQueryString(body);
    var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
    bool v1 = form["SMSToken"] != null;
    string token = v1 ? form["SMSToken"] : query["token"];
    string numbers = v1 ? form["MobileNumbers"] : query["to"];
    string message = (v1 ? form["Message"] : query["message"]) ?? "";
    string[] to = (numbers ?? "").Split(',', StringSplitOptions.TrimEntries);

    // One credit per 160 characters of plain text, per 70 of Nepali (unicode) text, for each number.
    bool unicode = message.Any(c => c > 127);
    int size = unicode ? 70 : 160, perNumber = Math.Max(1, (message.Length + size - 1) / size);
    string code, status;
    // Any non-empty token is accepted here, whereas a real gateway checks the token against an
    // account.
    if (string.IsNullOrEmpty(token)) { code = "401"; status = "Invalid Token"; }
    else if (to.Any(n => !Regex.IsMatch(n, "^9[0-9]{9}$"))) { code = "400"; status = "Invalid Mobile Number"; }
    else if (message.Trim() == "") { code = "400"; status = "Empty Message"; }
    else if (balance < to.Length * perNumber) { code = "402"; status = "Insufficient Balance"; }
    else { code = "200"; status = "Success"; balance -= to.Length * perNumber; }

    string answer = v1
        ? JsonSerializer.Serialize(new[] { new { StatusCode = code, StatusMessage = status, SMSBalance = balance } })
        : JsonSerializer.Serialize(new
        {
            Response_Code = code, Body = status, Message_Id = Guid.NewGuid().ToString("N"), Message_Count = perNumber.ToString(),
            Total_Numbers = to.Length.ToString(), Balance_Deducted = (code == "200" ? to.Length * perNumber : 0).ToString(),
            Message_Type = unicode ? "unicode" : "text", Current_Balance = balance.ToString()
        });
    File.AppendAllText(log, $"{DateTime.Now:s} {ctx.Request.HttpMethod} to={numbers} message={message.ReplaceLineEndings(" ")} -> {code} {status} balance {balance}\n");
    byte[] reply = Encoding.UTF8.GetBytes(answer);
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(reply);
    ctx.Response.Close();
}
