/*
 * Starts the program once for a test collection. It finds the directory holding the start script,
 * picks free loopback ports for each service, and runs start in its own session with those ports
 * and a fresh temporary DATA_DIR. Once the web root appears, it copies the test sign-in page into
 * it and waits until a static script is served. Tests then reach the program through BaseUrl with
 * a Browser, and the database through ConnectionString with Scalar and Execute. Dispose ends the
 * whole process group and deletes the data directory.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.SqlClient;
using Xunit;

namespace IxtaBex.Tests;

// Runs the program as ./start does, on free ports with a fresh database, and signs users in behind
// the licence check through TestSignIn.aspx, which it places in the run's web root.
public sealed class ProgramFixture : IDisposable
{
    public string BaseUrl { get; }
    public string DataDir { get; }
    public string ConnectionString { get; }
    public string MeterApiUrl { get; }
    public string SmsApiUrl { get; }
    private readonly Process start;

    public ProgramFixture()
    {
        // Walks up from the test binaries until it reaches a directory that holds the start
        // script.
        string top = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(top, "start"))) top = Path.GetDirectoryName(top);
        // The eight-hex-digit suffix gives each fixture its own data directory, so runs never
        // share a database or web root.
        DataDir = Path.Combine(Path.GetTempPath(), "ixtabex-test-" + Guid.NewGuid().ToString("N")[..8]);
        // FreePort releases each port before start binds it.
        int http = FreePort(), sql = FreePort(), fastcgi = FreePort(), meterApi = FreePort(), smsApi = FreePort(), pushApi = FreePort();
        MeterApiUrl = $"http://127.0.0.1:{meterApi}/PostReading";
        SmsApiUrl = $"http://127.0.0.1:{smsApi}/api/sms";
        BaseUrl = "http://127.0.0.1:" + http;
        ConnectionString = $"Data Source=127.0.0.1,{sql};Initial Catalog=IXVOTIA;User ID=sa;Password=IxtaBex;Encrypt=False";

        // setsid puts start at the head of a new process group whose id is its pid, which lets
        // Dispose signal start and all its children at once.
        var psi = new ProcessStartInfo("setsid", Path.Combine(top, "start")) { WorkingDirectory = top, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.Environment["HTTP_PORT"] = http.ToString();
        psi.Environment["SQL_PORT"] = sql.ToString();
        psi.Environment["FASTCGI_PORT"] = fastcgi.ToString();
        psi.Environment["METER_API_PORT"] = meterApi.ToString();
        psi.Environment["SMS_API_PORT"] = smsApi.ToString();
        psi.Environment["PUSH_API_PORT"] = pushApi.ToString();
        psi.Environment["DATA_DIR"] = DataDir;
        psi.Environment["NO_BUILD"] = "1";
        start = Process.Start(psi);
        // Reading both redirected streams asynchronously keeps the pipes drained, so a full pipe
        // cannot block the child processes.
        start.BeginOutputReadLine();
        start.BeginErrorReadLine();

        string webroot = Path.Combine(DataDir, "webroot");
        // One three-minute deadline covers both the wait for the web root and the wait for the
        // server.
        var until = DateTime.Now.AddMinutes(3);
        while (!Directory.Exists(webroot) && DateTime.Now < until) Thread.Sleep(200);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "TestSignIn.aspx"), Path.Combine(webroot, "TestSignIn.aspx"), true);
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        while (true)
        {
            try
            {
                // A 200 on the script file means the web server is serving. Connection failures
                // surface from .Result as AggregateException and are retried.
                if ((int)client.GetAsync(BaseUrl + "/Resources/Scripts/IxtaBex.js").Result.StatusCode == 200) break;
            }
            catch (AggregateException) { }
            // Gives up once the deadline passes or start has exited.
            if (DateTime.Now > until || start.HasExited) throw new InvalidOperationException("./start did not serve the program");
            Thread.Sleep(500);
        }
    }

    // A browser signed in as the given user, through the test-only page.
    public Browser SignIn(int userId = 1, int roleId = 1, string next = "/Sites/Default.aspx")
    {
        // Each call makes a new Browser, so every test gets its own session.
        var browser = new Browser(BaseUrl);
        browser.Get($"/TestSignIn.aspx?UserId={userId}&RoleId={roleId}&Next={Uri.EscapeDataString(next)}");
        return browser;
    }

    public object Scalar(string sql, params (string Name, object Value)[] parameters)
    {
        using var con = new SqlConnection(ConnectionString);
        con.Open();
        using var cmd = new SqlCommand(sql, con);
        foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Name, p.Value);
        return cmd.ExecuteScalar();
    }

    // A customer at the end of the code list and of the route (running tap, ward 3); `set` updates
    // further columns.
    public int SeedCustomer(string name, string set = "", params (string Name, object Value)[] values)
    {
        // The new customer takes the highest CustomerCode and MeterReadingSN plus one, so it sorts
        // last. SCOPE_IDENTITY returns the new id, which Convert turns into an int.
        int id = Convert.ToInt32(Scalar(
            @"INSERT INTO CustomersInfo(CustomerCode, MeterReadingSN, CustomerName, TapStatusId, WardNumber, AreaNumber, ToleName,
                VDC_MunicipalityName, GenderId, TapTypeId, TapUsageId, PipeSizeId, CategoryId)
              SELECT ISNULL(MAX(CustomerCode), 0) + 1, ISNULL(MAX(MeterReadingSN), 0) + 1, @Name, 1, 3, 1, N'टोल', N'नगर', 1, 1, 1, 1, 1
              FROM CustomersInfo; SELECT SCOPE_IDENTITY();", ("@Name", name)));
        // The set text is spliced into the statement, while its values are bound as parameters
        // along with @Id.
        if (set != "") Execute($"UPDATE CustomersInfo SET {set} WHERE CustomerId=@Id;", values.Append(("@Id", id)).ToArray());
        return id;
    }

    // Runs the statements (ExecuteScalar runs a whole batch, as ExecuteNonQuery does).
    public void Execute(string sql, params (string Name, object Value)[] parameters) => Scalar(sql, parameters);

    public void Dispose()
    {
        // The minus sign before the pid makes kill signal the whole process group started by
        // setsid.
        Process.Start("sh", $"-c \"kill -TERM -{start.Id}\"").WaitForExit();
        start.WaitForExit(20000);
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port, which is read back before the listener
        // stops.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// All classes marked [Collection("Program")] share one ProgramFixture instance, and xUnit does not
/// run them in parallel.
/// </summary>
[CollectionDefinition("Program")]
public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
