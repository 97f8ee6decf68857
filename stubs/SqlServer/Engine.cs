// Stands in for the SQL Server database engine: databases, catalog, sessions, statement execution on SQLite, errors, backup.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed class ColDef
{
    public string Name, Type, Default, DefName, Computed; public bool Ident, NotNull;   // Computed: the T-SQL expression of a computed column
    [JsonIgnore] public TT T => TT.Parse(Type);
}
sealed class ConDef { public string Name, Kind, Ref, Expr, OnDelete, OnUpdate; public List<string> Cols = new(), RefCols = new(); }
sealed class IdxDef { public string Name, Where; public bool Unique; public List<string> Cols = new(); }
sealed class Obj
{
    public string Name, Kind, Text; public long Id, Seed = 1;   // Kind: U table, V view, P procedure
    public List<ColDef> Cols = new(); public List<ConDef> Cons = new(); public List<IdxDef> Idx = new();
    public ColDef Col(string n) => Cols.FirstOrDefault(c => c.Name.Equals(n, StringComparison.OrdinalIgnoreCase));
    List<OC> oc; [JsonIgnore] public List<OC> OCs => oc ??= Cols.Select(c => new OC(c.Name, c.T)).ToList();
}
sealed class Catalog
{
    public string Version; public Dictionary<string, Obj> Objs = new(StringComparer.OrdinalIgnoreCase);
    public Obj Find(string n) => n != null && Objs.TryGetValue(n, out var o) ? o : null;
}
sealed record Arg(string Name, object Value, TT Type, bool Default = false);

enum DoneKind : byte { Done = 0xFD, Proc = 0xFE, InProc = 0xFF }
interface ISink
{
    void Rows(List<OC> cols, List<object[]> rows);
    void Done(DoneKind k, int cmd, long? count, bool error);
    void Error(SqlError e);
    void Info(int num, string msg);
    void ReturnStatus(int v);
    void Tran(int type, long id);       // 8 begin, 9 commit, 10 rollback
    void Database(string now, string was);
    bool Cancelled { get; }
}

sealed class Server
{
    public const string VersionText = "Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) \n\tCopyright (C) 2019 Microsoft Corporation\n\tDeveloper Edition (64-bit) (SQLite stand-in)";
    /// <summary>
    /// Each SERVERPROPERTY name maps to a fixed SQL literal here rather than to the host's real
    /// settings, and a name that is not listed gives NULL, as an unknown property does in SQL
    /// Server.
    /// </summary>
    public static string Prop(string p) => p.ToLowerInvariant() switch
    {
        "productversion" => "'15.0.2000.5'", "productlevel" => "'RTM'", "edition" => "'Developer Edition (64-bit)'", "engineedition" => "3",
        "servername" or "machinename" or "computernamephysicalnetbios" => Tr.Lit(Environment.MachineName), "collation" => "'SQL_Latin1_General_CP1_CI_AS'",
        "isintegratedsecurityonly" or "isclustered" or "isfulltextinstalled" or "ishadrenabled" or "issingleuser" => "0", _ => "NULL"
    };
    public static readonly JsonSerializerOptions Json = new() { IncludeFields = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
    public readonly string Data;
    readonly ConcurrentDictionary<string, Db> dbs = new(StringComparer.OrdinalIgnoreCase);
    int spid = 50;
    public Server(string data) { Data = Path.GetFullPath(data); Directory.CreateDirectory(Data); }
    public int NextSpid() => Interlocked.Increment(ref spid);
    /// <summary>
    /// Database names here must start with a word character and hold only word characters, hyphens
    /// and spaces, at most 128 in all, whereas SQL Server accepts other characters in delimited
    /// names.
    /// </summary>
    public static bool ValidName(string n) => Regex.IsMatch(n ?? "", @"^[\w][\w\- ]{0,127}$");

    public string FilePath(string db) =>
        Directory.EnumerateFiles(Data, "*.db").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(db, StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(Data, db + ".db");
    /// <summary>
    /// master is the only database that exists without a file, and tempdb, model and msdb, which
    /// SQL Server always has, exist here only once a .db file of that name is in the data folder.
    /// </summary>
    public bool Exists(string db) => ValidName(db) && (File.Exists(FilePath(db)) || db.Equals("master", StringComparison.OrdinalIgnoreCase));
    public Db Get(string name) => dbs.GetOrAdd(name, n => new Db(Path.GetFileNameWithoutExtension(FilePath(n)), FilePath(n)));
    public void Forget(string name) => dbs.TryRemove(name, out _);

    /// <summary>
    /// Backup paths are not written where they point: drive letters, UNC shares and relative paths
    /// all go under the data folder's disk directory, so C:\bak\x.bak becomes
    /// Data/disk/C/bak/x.bak, and only a rooted path without a drive letter is used as given; SQL
    /// Server writes to the path on the server itself.
    /// </summary>
    public string MapPath(string p)
    {
        var m = Regex.Match(p, @"^([A-Za-z]):[\\/]*(.*)$");
        if (m.Success) return Path.Combine(Data, "disk", m.Groups[1].Value.ToUpperInvariant(), m.Groups[2].Value.Replace('\\', '/'));
        if (p.StartsWith(@"\\")) return Path.Combine(Data, "disk", "unc", p.TrimStart('\\').Replace('\\', '/'));
        return Path.IsPathRooted(p) ? p : Path.Combine(Data, "disk", p.Replace('\\', '/'));
    }
}

sealed class Db
{
    public readonly string Name, File;
    Catalog cat; bool ready;
    public Db(string name, string file) { Name = name; File = file; }

    public SqliteConnection Open()
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = File, Pooling = false, DefaultTimeout = 30 }.ToString());
        c.Open();
        Fn.Register(c, () => DateTime.Now);
        Engine.Raw(c, "PRAGMA foreign_keys=ON; PRAGMA trusted_schema=ON; PRAGMA busy_timeout=30000; PRAGMA synchronous=NORMAL");
        if (!ready)
        {
            lock (this)
            {
                if (Engine.Raw(c, "SELECT count(*) FROM sqlite_master WHERE name='_tsql_version'") is 0L)
                    Engine.Raw(c, "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS _tsql_objects(name TEXT PRIMARY KEY COLLATE NOCASE, kind TEXT, def TEXT);" +
                        "CREATE TABLE IF NOT EXISTS _tsql_version(v TEXT); INSERT INTO _tsql_version SELECT '0' WHERE NOT EXISTS (SELECT 1 FROM _tsql_version)");
                ready = true;
            }
        }
        return c;
    }

    public Catalog Load(SqliteConnection c)
    {
        string v = (string)Engine.Raw(c, "SELECT v FROM _tsql_version");
        var cur = cat;
        if (cur != null && cur.Version == v) return cur;
        var nc = new Catalog { Version = v };
        using (var cmd = c.CreateCommand())
        {
            cmd.CommandText = "SELECT rowid, def FROM _tsql_objects";
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var o = JsonSerializer.Deserialize<Obj>(r.GetString(1), Server.Json);
                o.Id = r.GetInt64(0) + 100;
                nc.Objs[o.Name] = o;
            }
        }
        return cat = nc;
    }
}

sealed class Session : IDisposable
{
    public readonly Server Srv; public readonly int Spid;
    public string User = "sa", App, LoginDb, DbName;
    public Db Db; public SqliteConnection Conn; public Catalog Cat;
    public int TxDepth, LastError; public long TxId, RowCount; public object ScopeIdentity; public bool NoCount;
    public readonly HashSet<string> IdentInsert = new(StringComparer.OrdinalIgnoreCase);
    static long txIds = DateTime.UtcNow.Ticks;

    public Session(Server srv) { Srv = srv; Spid = srv.NextSpid(); }
    public long NewTx() => TxId = Interlocked.Increment(ref txIds);

    public void Use(string name)
    {
        if (string.Equals(name, DbName, StringComparison.OrdinalIgnoreCase)) return;
        if (!Srv.Exists(name)) throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        if (TxDepth > 0) throw new SqlError(3902, "USE is not allowed inside a transaction in this server.");
        var db = Srv.Get(name); var c = db.Open();
        Conn?.Dispose();
        Conn = c; Db = db; DbName = db.Name;
        Refresh();
    }
    public void Refresh() => Cat = Db.Load(Conn);
    public void Dispose() => Conn?.Dispose();
}

sealed class Ret : Exception { public int Value; public Ret(int v) { Value = v; } }
sealed class Brk : Exception { }
sealed class Cont : Exception { }

sealed class Engine
{
    readonly Session s; readonly ISink o; bool rpc; int depth;
    static readonly ConcurrentDictionary<string, ProcedureStatementBody> procs = new();
    public Engine(Session s, ISink o) { this.s = s; this.o = o; }
    DoneKind Kind => depth > 0 || rpc ? DoneKind.InProc : DoneKind.Done;
    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static string Qt(string x) => Tr.Qt(x);

    // ---------- parsing ----------
    public static TSqlScript Parse(string sql)
    {
        var f = new TSql160Parser(true).Parse(new StringReader(sql), out var errs);
        // Every syntax error becomes error 102 with ScriptDom's message text, whereas SQL Server
        // chooses among several numbers, such as 156, and words the message itself.
        if (errs.Count > 0) throw new SqlError(102, errs[0].Message, 15) { Line = errs[0].Line };
        return (TSqlScript)f;
    }
    public static ScalarExpression ParseExpr(string t)
    {
        var e = new TSql160Parser(true).ParseExpression(new StringReader(t), out var errs);
        return errs.Count > 0 ? throw new SqlError(102, errs[0].Message, 15) : e;
    }
    public static BooleanExpression ParseBool(string t)
    {
        var e = new TSql160Parser(true).ParseBooleanExpression(new StringReader(t), out var errs);
        return errs.Count > 0 ? throw new SqlError(102, errs[0].Message, 15) : e;
    }

    // ---------- raw SQLite access ----------
    public static object Raw(SqliteConnection c, string sql, params object[] args)
    {
        using var cmd = c.CreateCommand();
        cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
        var v = cmd.ExecuteScalar();
        return v is DBNull ? null : v;
    }
    object Raw(string sql, params object[] args) => Raw(s.Conn, sql, args);

    SqliteCommand Cmd(string sql, Tr tr, Frame f)
    {
        var cmd = s.Conn.CreateCommand();
        cmd.CommandText = sql;
        if (tr != null) foreach (var (p, v) in tr.Used) cmd.Parameters.AddWithValue(p, f[v].V ?? DBNull.Value);
        return cmd;
    }
    long Exec(string sql, Tr tr, Frame f) { using var c = Cmd(sql, tr, f); return c.ExecuteNonQuery(); }
    object Scalar(string sql, Tr tr, Frame f) { using var c = Cmd(sql, tr, f); var v = c.ExecuteScalar(); return v is DBNull ? null : v; }
    List<object[]> Fetch(string sql, Tr tr, Frame f)
    {
        using var cmd = Cmd(sql, tr, f);
        using var r = cmd.ExecuteReader();
        var list = new List<object[]>();
        while (r.Read())
        {
            var a = new object[r.FieldCount];
            r.GetValues(a);
            for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null;
            list.Add(a);
            if ((list.Count & 1023) == 0 && o.Cancelled) break;
        }
        return list;
    }

    SqlError Map(SqliteException x)
    {
        if (Fn.Last != null) { var e = Fn.Last; Fn.Last = null; return e; }
        // Waiting on a lock ends after SQLite's 30-second busy timeout with error 1222, whereas
        // SQL Server by default waits with no limit and ends deadlocks with error 1205.
        if (x.SqliteErrorCode is 5 or 6) return new SqlError(1222, "Lock request time out period exceeded.");
        // Other SQLite failures surface as error 50000 with SQLite's own wording rather than a SQL
        // Server error number.
        return new SqlError(50000, x.Message.Replace("SQLite Error " + x.SqliteErrorCode + ": ", ""));
    }

    // ---------- requests ----------
    public void Batch(string sql)
    {
        rpc = false;
        try
        {
            s.Refresh();
            // ScriptDom splits the text at GO lines, and each part runs in turn with its own
            // variables, whereas SQL Server receives GO as ordinary text and fails with a syntax
            // error.
            foreach (var b in Parse(sql).Batches) Run(b.Statements, new Frame());
        }
        catch (SqlError e) { Fail(e); }
        catch (SqliteException x) { Fail(Map(x)); }
        catch (Ret) { }
        catch (Exception e) when (e is not IOException) { Fail(new SqlError(50000, "Internal error: " + e.Message)); }
    }

    public void Rpc(string name, List<Arg> args)
    {
        rpc = true;
        try { s.Refresh(); Call(name, args); }
        catch (SqlError e) { s.LastError = e.Num; o.Error(e); o.Done(DoneKind.Proc, 0xE0, null, true); }
        catch (SqliteException x) { o.Error(Map(x)); o.Done(DoneKind.Proc, 0xE0, null, true); }
        catch (Exception e) when (e is not IOException) { o.Error(new SqlError(50000, "Internal error: " + e.Message)); o.Done(DoneKind.Proc, 0xE0, null, true); }
    }

    void Fail(SqlError e) { s.LastError = e.Num; o.Error(e); o.Done(Kind, 0, null, true); }

    // ---------- transactions ----------
    public void Begin()
    {
        if (s.TxDepth++ > 0) return;
        // BEGIN IMMEDIATE takes SQLite's write lock on the whole database at once, so a second
        // session's BEGIN TRANSACTION waits until the first ends or the busy timeout passes; SQL
        // Server takes row and page locks only as data is touched.
        try { Raw("BEGIN IMMEDIATE"); }
        catch (SqliteException x) { s.TxDepth = 0; throw Map(x); }
        o.Tran(8, s.NewTx());
    }
    public void Commit()
    {
        if (s.TxDepth == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--s.TxDepth > 0) return;
        Raw("COMMIT");
        o.Tran(9, s.TxId);
    }
    public void Rollback()
    {
        if (s.TxDepth == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        s.TxDepth = 0;
        try { Raw("ROLLBACK"); } catch (SqliteException) { }
        s.Refresh();
        o.Tran(10, s.TxId);
    }
    public void Reset(bool keepTran)
    {
        if (s.TxDepth > 0 && !keepTran) { s.TxDepth = 0; try { Raw("ROLLBACK"); } catch (SqliteException) { } }
        s.ScopeIdentity = null; s.NoCount = false; s.IdentInsert.Clear(); s.RowCount = 0; s.LastError = 0;
        if (!Eq(s.DbName, s.LoginDb) && s.TxDepth == 0) s.Use(s.LoginDb);
    }

    // ---------- statements ----------
    static int CmdOf(TSqlStatement st) => st switch { SelectStatement => 0xC1, InsertStatement => 0xC3, DeleteStatement => 0xC4, UpdateStatement => 0xC5, _ => 0 };

    void Run(IList<TSqlStatement> sts, Frame f)
    {
        foreach (var st in sts)
        {
            if (o.Cancelled) return;
            try
            {
                Fn.Last = null;
                try { Stmt(st, f); }
                catch (SqliteException x) { throw Map(x); }
            }
            catch (SqlError e) when (e.StmtOnly)
            {
                if (e.Line == 0) e.Line = st.StartLine;
                s.LastError = e.Num;
                o.Error(e);
                o.Info(3621, "The statement has been terminated.");
                o.Done(Kind, CmdOf(st), null, true);
            }
            catch (SqlError e) { if (e.Line == 0) e.Line = st.StartLine; throw; }
        }
    }

    void Stmt(TSqlStatement st, Frame f)
    {
        switch (st)
        {
            case SelectStatement x: Select(x, f); return;
            case InsertStatement x: Dml(tr => tr.Insert(x.InsertSpecification, x.WithCtesAndXmlNamespaces), f); return;
            // WITH common table expressions are refused here on UPDATE and DELETE, although SQL
            // Server accepts them on both.
            case UpdateStatement x: if (x.WithCtesAndXmlNamespaces != null) throw Tr.NotSup(x); Dml(tr => tr.Update(x.UpdateSpecification), f); return;
            case DeleteStatement x: if (x.WithCtesAndXmlNamespaces != null) throw Tr.NotSup(x); Dml(tr => tr.Delete(x.DeleteSpecification), f); return;
            case DeclareVariableStatement x:
                foreach (var d in x.Declarations)
                {
                    var t = Tr.Type(d.DataType, 1);
                    f[d.VariableName.Value] = new Var(t, d.Value == null ? null : Cv.To(Eval(d.Value, f, out var vt), t, vt));
                }
                return;
            case SetVariableStatement x:
            {
                if (!f.TryGetValue(x.Variable.Name, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{x.Variable.Name}\".", 15);
                // Compound assignments such as SET @x += 1 are refused here, although SQL Server
                // supports them.
                if (x.AssignmentKind != AssignmentKind.Equals || x.Expression == null) throw Tr.NotSup(x);
                v.V = Cv.To(Eval(x.Expression, f, out var et), v.T, et);
                return;
            }
            case IfStatement x:
                if (Cond(x.Predicate, f)) Run(new[] { x.ThenStatement }, f);
                else if (x.ElseStatement != null) Run(new[] { x.ElseStatement }, f);
                return;
            case WhileStatement x:
                while (Cond(x.Predicate, f))
                {
                    try { Run(new[] { x.Statement }, f); }
                    catch (Brk) { break; }
                    catch (Cont) { }
                }
                return;
            case BeginEndBlockStatement x: Run(x.StatementList.Statements, f); return;
            case ReturnStatement x: throw new Ret(x.Expression == null ? 0 : Convert.ToInt32(Eval(x.Expression, f, out _) ?? 0));
            case BreakStatement: throw new Brk();
            case ContinueStatement: throw new Cont();
            case PrintStatement x: o.Info(0, Cv.Str(Eval(x.Expression, f, out var pt), pt) ?? ""); return;
            case RaiseErrorStatement x:
            {
                string msg = Cv.Str(Eval(x.FirstParameter, f, out var mt), mt) ?? "";
                int sev = Convert.ToInt32(Eval(x.SecondParameter, f, out _));
                // Further RAISERROR arguments are not substituted into the message, the state is
                // not used and severity is capped at 18, whereas SQL Server formats %s and %d
                // placeholders from the arguments.
                if (sev <= 10) { o.Info(50000, msg); return; }
                throw new SqlError(50000, msg, (byte)Math.Min(sev, 18));
            }
            case ThrowStatement x:
                throw new SqlError(Convert.ToInt32(Eval(x.ErrorNumber, f, out _)), Convert.ToString(Eval(x.Message, f, out _)), 16) { State = (byte)Convert.ToInt32(Eval(x.State, f, out _)) };
            case TryCatchStatement x:
                try { Run(x.TryStatements.Statements, f); }
                catch (SqlError) { Run(x.CatchStatements.Statements, f); }
                return;
            case ExecuteStatement x: ExecStmt(x, f); return;
            case SetIdentityInsertStatement x:
            {
                var t = new Tr(s, f).Find(x.Table, true);
                if (!t.Cols.Any(c => c.Ident)) throw new SqlError(8106, $"Table '{t.Name}' does not have the identity property. Cannot perform SET operation.");
                if (x.IsOn) s.IdentInsert.Add(t.Name); else s.IdentInsert.Remove(t.Name);
                break;
            }
            // Of the ON/OFF options in this statement only NOCOUNT has an effect, and the other
            // options, such as ANSI_NULLS, are accepted without effect.
            case PredicateSetStatement x: if ((x.Options & SetOptions.NoCount) != 0) s.NoCount = x.IsOn; break;
            // SET ROWCOUNT, TEXTSIZE, the isolation level and the other SET statements in this
            // list are accepted and ignored, so for example SET ROWCOUNT does not limit rows as it
            // does in SQL Server.
            case SetOnOffStatement or SetTransactionIsolationLevelStatement or SetTextSizeStatement or SetRowCountStatement or SetCommandStatement or SetErrorLevelStatement: break;
            case BeginTransactionStatement: Begin(); break;
            case CommitTransactionStatement: Commit(); break;
            case RollbackTransactionStatement: Rollback(); break;
            // SAVE TRANSACTION does nothing here, and a ROLLBACK that names a savepoint still
            // rolls back the whole transaction, unlike SQL Server.
            case SaveTransactionStatement: break;
            case UseStatement x:
            {
                string was = s.DbName;
                s.Use(x.DatabaseName.Value);
                o.Database(s.DbName, was);
                o.Info(5701, $"Changed database context to '{s.DbName}'.");
                break;
            }
            case CreateDatabaseStatement x:
            {
                string n = x.DatabaseName.Value;
                if (!Server.ValidName(n)) throw Tr.NotSup(x);
                if (File.Exists(s.Srv.FilePath(n))) throw new SqlError(1801, $"Database '{n}' already exists. Choose a different database name.");
                s.Srv.Get(n).Open().Dispose();
                break;
            }
            case BackupDatabaseStatement x: Backup(x, f); break;
            case CreateTableStatement x: CreateTable(x); break;
            case CreateIndexStatement x: CreateIndex(x); break;
            case ViewStatementBody x: View(x); break;
            case ProcedureStatementBody x: CreateProc(x); break;
            case AlterTableAddTableElementStatement x: AlterAdd(x); break;
            // ALTER TABLE ... CHECK or NOCHECK CONSTRAINT is accepted without effect, whereas SQL
            // Server enables or disables the constraint.
            case AlterTableConstraintModificationStatement: break;
            case DropObjectsStatement x: Drop(x); break;
            case TruncateTableStatement x: Truncate(x); break;
            default: throw Tr.NotSup(st);
        }
        o.Done(Kind, CmdOf(st), null, false);
    }

    void Select(SelectStatement sel, Frame f)
    {
        var tr = new Tr(s, f);
        var q = tr.Select(sel);
        var rows = Fetch(q.S, tr, f);
        if (q.Percent != null)
        {
            double pct = Convert.ToDouble(Eval(q.Percent, f, out _) ?? 0.0, Cv.Inv);
            if (pct < 0 || pct > 100) throw new SqlError(1031, "Percent values must be between 0 and 100.");
            int n = (int)Math.Ceiling(rows.Count * pct / 100.0 - 1e-9);
            if (rows.Count > n) rows.RemoveRange(n, rows.Count - n);
        }
        s.RowCount = rows.Count;
        if (q.Assign != null)
        {
            foreach (var r in rows)
                for (int i = 0; i < q.Assign.Count; i++) { var v = f[q.Assign[i]]; v.V = Cv.To(r[i], v.T, q.Cols[i].T); }
            return;
        }
        o.Rows(q.Cols, rows);
        o.Done(Kind, 0xC1, s.NoCount ? null : rows.Count, false);
    }

    void Dml(Func<Tr, Plan> mk, Frame f)
    {
        var tr = new Tr(s, f);
        var p = mk(tr);
        long n;
        try { n = Exec(p.Sql, tr, f); }
        catch (SqliteException x) when (Fn.Last == null && x.SqliteErrorCode == 19) { throw Constraint(x, p, tr, f); }
        if (p.Kind == "INSERT" && n > 0 && p.Obj.Cols.Any(c => c.Ident)) s.ScopeIdentity = Raw("SELECT last_insert_rowid()");
        s.RowCount = n;
        o.Done(Kind, p.Cmd, s.NoCount ? null : n, false);
    }

    object Eval(ScalarExpression e, Frame f, out TT t)
    {
        switch (e)
        {
            case StringLiteral sl: t = new TT(sl.IsNational ? K.NVarChar : K.VarChar, Math.Max(1, sl.Value.Length)); return sl.Value;
            case IntegerLiteral il when long.TryParse(il.Value, out var l): t = TT.Int; return l;
            case NullLiteral: t = TT.Null; return null;
            case VariableReference v when f.TryGetValue(v.Name, out var vr): t = vr.T; return vr.V;
        }
        var tr = new Tr(s, f);
        var x = tr.X(e, new Scope(null));
        t = x.T;
        return Scalar("SELECT " + x.S, tr, f);
    }

    bool Cond(BooleanExpression b, Frame f)
    {
        var tr = new Tr(s, f);
        return Convert.ToInt64(Scalar($"SELECT CASE WHEN {tr.B(b, new Scope(null))} THEN 1 ELSE 0 END", tr, f)) == 1;
    }

    // ---------- procedures ----------
    void ExecStmt(ExecuteStatement x, Frame f)
    {
        var spec = x.ExecuteSpecification;
        if (spec.ExecutableEntity is ExecutableStringList sl)
        {
            string sql = string.Concat(sl.Strings.Select(v => Convert.ToString(Eval(v, f, out _))));
            depth++;
            try { foreach (var b in Parse(sql).Batches) Run(b.Statements, new Frame()); }
            finally { depth--; }
            return;
        }
        var pr = spec.ExecutableEntity as ExecutableProcedureReference;
        var name = pr?.ProcedureReference.ProcedureReference?.Name ?? throw Tr.NotSup(x);
        var args = pr.Parameters.Select(p => p.ParameterValue is DefaultLiteral
            ? new Arg(p.Variable?.Name, null, TT.Null, true)
            : new Arg(p.Variable?.Name, Eval(p.ParameterValue, f, out var t), t)).ToList();
        int rc = Call(name.BaseIdentifier.Value, args);
        // Only the return status goes back to the caller, and OUTPUT parameters are never copied
        // back into the caller's variables, whereas SQL Server writes them back.
        if (spec.Variable != null && f.TryGetValue(spec.Variable.Name, out var rv)) rv.V = (long)rc;
    }

    public int Call(string name, List<Arg> args)
    {
        var frame = new Frame();
        IEnumerable<TSqlStatement> body;
        string proc = "";
        if (Eq(name, "sp_executesql") && args.Count > 0)
        {
            if (args.Count > 1 && args[1].Value is string decl)
                foreach (Match m in Regex.Matches(decl, @"(@[\w@#$]+)\s+(\w+(?:\s*\([^)]*\))?)"))
                    frame[m.Groups[1].Value] = new Var(TT.Parse(m.Groups[2].Value), null);
            var keys = frame.Keys.ToList();
            for (int i = 2; i < args.Count; i++)
            {
                string pn = args[i].Name?.TrimEnd() ?? (i - 2 < keys.Count ? keys[i - 2] : null);   // SQL Server ignores trailing spaces in names
                if (pn == null) continue;
                if (!frame.TryGetValue(pn, out var v)) frame[pn] = v = new Var(args[i].Type, null);
                v.V = Cv.To(args[i].Value, v.T, args[i].Type);
            }
            body = Parse(Convert.ToString(args[0].Value)).Batches.SelectMany(b => b.Statements).ToList();
        }
        else
        {
            var obj = s.Cat.Find(name);
            if (obj == null || obj.Kind != "P") throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
            var def = procs.GetOrAdd(obj.Text, t => (ProcedureStatementBody)Parse(t).Batches[0].Statements[0]);
            if (args.Count(a => a.Name == null) > def.Parameters.Count) throw new SqlError(8144, $"Procedure or function {obj.Name} has too many arguments specified.");
            for (int i = 0; i < def.Parameters.Count; i++)
            {
                var pp = def.Parameters[i];
                var t = Tr.Type(pp.DataType, 1);
                string pn = pp.VariableName.Value;
                var a = args.FirstOrDefault(x => x.Name != null && Eq(x.Name, pn)) ?? (i < args.Count && args[i].Name == null ? args[i] : null);
                object v;
                if (a != null && !a.Default) v = Cv.To(a.Value, t, a.Type);
                else if (pp.Value != null) v = Cv.To(Eval(pp.Value, new Frame(), out var dt), t, dt);
                else throw new SqlError(201, $"Procedure or function '{obj.Name}' expects parameter '{pn}', which was not supplied.");
                frame[pn] = new Var(t, v);
            }
            body = def.StatementList?.Statements ?? new List<TSqlStatement>();
            proc = obj.Name;
        }
        depth++;
        int rc = 0;
        try { Run(body.ToList(), frame); }
        catch (Ret r) { rc = r.Value; }
        catch (SqlError e) { if (e.Proc == "") e.Proc = proc; throw; }
        finally { depth--; }
        o.ReturnStatus(rc);
        o.Done(DoneKind.Proc, 0xE0, null, false);
        return rc;
    }

    // ---------- errors of data modification ----------
    SqlError Constraint(SqliteException x, Plan p, Tr tr, Frame f)
    {
        var t = p.Obj;
        string detail = Regex.Match(x.Message, "'(.*)'").Groups[1].Value;
        switch (x.SqliteExtendedErrorCode)
        {
            case 2067 or 1555:
            {
                List<string> cols = null; IdxDef ix = null;
                var m = Regex.Match(detail, @"index '(.+)'$");
                if (m.Success) ix = t.Idx.FirstOrDefault(i => Eq(t.Name + "." + i.Name, m.Groups[1].Value));
                else cols = detail[(detail.IndexOf(':') + 1)..].Split(',').Select(c => c.Trim().Split('.')[^1]).ToList();
                ix ??= t.Idx.FirstOrDefault(i => i.Unique && i.Cols.Count == cols?.Count && i.Cols.All(c => cols.Contains(c, StringComparer.OrdinalIgnoreCase)));
                string name = ix?.Name;
                var con = t.Cons.FirstOrDefault(c => c.Kind is "PK" or "UQ" && (Eq(c.Name, name) || name == null && cols != null && c.Cols.SequenceEqual(cols, StringComparer.OrdinalIgnoreCase)));
                var keys = ix?.Cols ?? con?.Cols ?? cols ?? new List<string>();
                string dup = Dup(p, keys, tr, f);
                if (con != null)
                    return new SqlError(2627, $"Violation of {(con.Kind == "PK" ? "PRIMARY KEY" : "UNIQUE KEY")} constraint '{con.Name}'. Cannot insert duplicate key in object 'dbo.{t.Name}'. The duplicate key value is ({dup}).", 14, true);
                return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{t.Name}' with unique index '{name ?? string.Join("_", keys)}'. The duplicate key value is ({dup}).", 14, true);
            }
            case 1299:
                return new SqlError(515, $"Cannot insert the value NULL into column '{detail.Split('.')[^1]}', table '{s.DbName}.dbo.{t.Name}'; column does not allow nulls. {p.Kind} fails.", 16, true);
            case 275:
            {
                string name = detail.Replace("CHECK constraint failed: ", "");
                var con = t.Cons.FirstOrDefault(c => Eq(c.Name, name));
                return new SqlError(547, $"The {p.Kind} statement conflicted with the CHECK constraint \"{name}\". The conflict occurred in database \"{s.DbName}\", table \"dbo.{t.Name}\"{(con?.Cols.Count == 1 ? $", column '{con.Cols[0]}'" : "")}.", 16, true);
            }
            case 787: return Fk(p, tr, f);
        }
        return new SqlError(50000, detail, 16, true);
    }

    string Dup(Plan p, List<string> keys, Tr tr, Frame f)
    {
        // When the duplicate row cannot be found again, the message shows an empty key value,
        // whereas SQL Server always names the value.
        if (p.Source == null || keys.Count == 0) return "";
        try
        {
            var idx = keys.Select(k => p.SrcCols.FindIndex(c => Eq(c.Name, k))).ToList();
            if (idx.Any(i => i < 0)) return "";
            var types = keys.Select(k => p.Obj.Col(k).T).ToList();
            string where = string.Join(" AND ", keys.Select((k, j) => $"{Qt(k)} IS @k{j}")) + (p.Kind == "UPDATE" ? " AND rowid <> @rid" : "");
            var seen = new HashSet<string>();
            foreach (var r in Fetch(p.Source, tr, f))
            {
                string show = string.Join(", ", idx.Select((i, j) => Cv.Show(r[i], types[j])));
                if (!seen.Add(show.ToUpperInvariant().TrimEnd())) return show;
                using var cmd = s.Conn.CreateCommand();
                cmd.CommandText = $"SELECT 1 FROM {Qt(p.Obj.Name)} WHERE {where} LIMIT 1";
                for (int j = 0; j < idx.Count; j++) cmd.Parameters.AddWithValue("@k" + j, r[idx[j]] ?? DBNull.Value);
                if (p.Kind == "UPDATE") cmd.Parameters.AddWithValue("@rid", r[^1]);
                if (cmd.ExecuteScalar() != null) return show;
            }
        }
        catch (Exception) { }
        return "";
    }

    SqlError Fk(Plan p, Tr tr, Frame f)
    {
        var t = p.Obj;
        Raw("SAVEPOINT _fk");
        try
        {
            Raw("PRAGMA defer_foreign_keys=ON");
            Exec(p.Sql, tr, f);
            var tables = new List<string>();
            if (p.Kind != "DELETE") tables.Add(t.Name);
            if (p.Kind != "INSERT") tables.AddRange(s.Cat.Objs.Values.Where(x => x.Cons.Any(c => c.Kind == "FK" && Eq(c.Ref, t.Name))).Select(x => x.Name));
            foreach (var tn in tables.Distinct(StringComparer.OrdinalIgnoreCase))
                foreach (var row in Fetch($"PRAGMA foreign_key_check({Qt(tn)})", null, null))
                {
                    string child = (string)row[0], parent = (string)row[2];
                    var from = Fetch($"PRAGMA foreign_key_list({Qt(child)})", null, null).Where(r => Equals(r[0], row[3])).Select(r => (string)r[3]).ToList();
                    var con = s.Cat.Find(child)?.Cons.FirstOrDefault(c => c.Kind == "FK" && Eq(c.Ref, parent) && c.Cols.SequenceEqual(from, StringComparer.OrdinalIgnoreCase));
                    if (con == null) continue;
                    if (Eq(child, t.Name) && p.Kind != "DELETE")
                        return new SqlError(547, $"The {p.Kind} statement conflicted with the FOREIGN KEY constraint \"{con.Name}\". The conflict occurred in database \"{s.DbName}\", table \"dbo.{con.Ref}\"{(con.RefCols.Count == 1 ? $", column '{con.RefCols[0]}'" : "")}.", 16, true);
                    return new SqlError(547, $"The {p.Kind} statement conflicted with the REFERENCE constraint \"{con.Name}\". The conflict occurred in database \"{s.DbName}\", table \"dbo.{child}\"{(con.Cols.Count == 1 ? $", column '{con.Cols[0]}'" : "")}.", 16, true);
                }
        }
        catch (SqliteException) { }
        finally
        {
            Raw("ROLLBACK TO _fk"); Raw("RELEASE _fk");
            try { Raw("PRAGMA defer_foreign_keys=OFF"); } catch (SqliteException) { }
        }
        // When no conflicting row matches a declared constraint, this general message names no
        // constraint, whereas SQL Server always names the constraint that failed.
        return new SqlError(547, $"The {p.Kind} statement conflicted with a FOREIGN KEY constraint in database \"{s.DbName}\", table \"dbo.{t.Name}\".", 16, true);
    }

    // ---------- DDL ----------
    void Save(Obj x)
    {
        Raw("INSERT OR REPLACE INTO _tsql_objects(name, kind, def) VALUES (@p0, @p1, @p2)", x.Name, x.Kind, JsonSerializer.Serialize(x, Server.Json));
        Bump();
    }
    void Remove(string name) { Raw("DELETE FROM _tsql_objects WHERE name = @p0", name); Bump(); }
    void Bump() { Raw("UPDATE _tsql_version SET v = @p0", Guid.NewGuid().ToString("N")); s.Refresh(); }
    static Obj Clone(Obj x) => JsonSerializer.Deserialize<Obj>(JsonSerializer.Serialize(x, Server.Json), Server.Json);
    static string Hash() => Guid.NewGuid().ToString("N")[..16].ToUpperInvariant();
    Obj Table(SchemaObjectName n) => new Tr(s, null).Find(n, true);
    void NameFree(string n)
    {
        if (s.Cat.Find(n) != null || s.Cat.Objs.Values.Any(x => x.Cons.Any(c => Eq(c.Name, n))))
            throw new SqlError(2714, $"There is already an object named '{n}' in the database.");
    }

    string TableSql(Obj t)
    {
        var tr = new Tr(s, null); var parts = new List<string>();
        foreach (var c in t.Cols)
        {
            string d = Qt(c.Name) + " ";
            // An identity column always becomes SQLite's INTEGER PRIMARY KEY AUTOINCREMENT, so it
            // keys the row even without a PRIMARY KEY constraint, and only the IDENTITY seed is
            // read, never the increment, which SQL Server steps by.
            if (c.Ident) d += "INTEGER PRIMARY KEY AUTOINCREMENT";
            else if (c.Computed != null) d += c.T.Affinity + " GENERATED ALWAYS AS (" + tr.TableExpr(t, Engine.ParseExpr(c.Computed)).S + ") VIRTUAL";
            else
            {
                d += c.T.Affinity + (c.T.IsStr ? " COLLATE TSQL" : "") + (c.NotNull ? " NOT NULL" : "");
                if (c.Default != null) d += " DEFAULT (" + tr.DefaultSql(c, true) + ")";
            }
            parts.Add(d);
        }
        foreach (var k in t.Cons)
        {
            if (k.Kind == "CK") parts.Add($"CONSTRAINT {Qt(k.Name)} CHECK ({tr.TableBool(t, ParseBool(k.Expr))})");
            if (k.Kind == "FK")
                parts.Add($"CONSTRAINT {Qt(k.Name)} FOREIGN KEY ({string.Join(", ", k.Cols.Select(Qt))}) REFERENCES {Qt(k.Ref)} ({string.Join(", ", k.RefCols.Select(Qt))})" +
                          (k.OnDelete != null ? " ON DELETE " + k.OnDelete : "") + (k.OnUpdate != null ? " ON UPDATE " + k.OnUpdate : ""));
        }
        return $"CREATE TABLE {Qt(t.Name)} ({string.Join(", ", parts)})";
    }

    string IndexSql(Obj t, IdxDef ix)
    {
        bool nulls = ix.Unique && ix.Where == null && ix.Cols.Any(c => !t.Col(c).NotNull);
        var cols = ix.Cols.Select(c => nulls ? $"ifnull({Qt(c)},X'00'){(t.Col(c).T.IsStr ? " COLLATE TSQL" : "")}" : Qt(c));
        string where = ix.Where == null ? "" : " WHERE " + new Tr(s, null).TableBool(t, ParseBool(ix.Where));
        return $"CREATE {(ix.Unique ? "UNIQUE " : "")}INDEX {Qt(t.Name + "." + ix.Name)} ON {Qt(t.Name)} ({string.Join(", ", cols)}){where}";
    }

    static string ColName(Obj t, ColumnReferenceExpression c)
    {
        string n = c.MultiPartIdentifier.Identifiers[^1].Value;
        return t.Col(n)?.Name ?? throw new SqlError(1911, $"Column name '{n}' does not exist in the target table or view.");
    }

    static string Act(DeleteUpdateAction a) => a switch
    {
        DeleteUpdateAction.Cascade => "CASCADE", DeleteUpdateAction.SetNull => "SET NULL", DeleteUpdateAction.SetDefault => "SET DEFAULT", _ => null
    };

    void AddColumn(Obj t, ColumnDefinition cd)
    {
        var c = new ColDef { Name = cd.ColumnIdentifier.Value };
        if (cd.ComputedColumnExpression != null)
        {
            c.Computed = Tr.Text(cd.ComputedColumnExpression);
            c.Type = new Tr(s, null).TableExpr(t, cd.ComputedColumnExpression).T.ToString();
        }
        else c.Type = Tr.Type(cd.DataType, 1).ToString();
        if (t.Col(c.Name) != null) throw new SqlError(2705, $"Column names in each table must be unique. Column name '{c.Name}' in table '{t.Name}' is specified more than once.");
        if (cd.IdentityOptions != null)
        {
            if (t.Cols.Any(x => x.Ident)) throw new SqlError(2744, $"Multiple identity columns specified for table '{t.Name}'. Only one identity column per table is allowed.");
            c.Ident = c.NotNull = true;
            if (cd.IdentityOptions.IdentitySeed != null) t.Seed = long.Parse(Tr.Text(cd.IdentityOptions.IdentitySeed).Replace(" ", ""), Cv.Inv);
        }
        if (cd.DefaultConstraint != null) { c.Default = Tr.Text(cd.DefaultConstraint.Expression); c.DefName = cd.DefaultConstraint.ConstraintIdentifier?.Value; }
        t.Cols.Add(c);
        foreach (var k in cd.Constraints) AddCons(t, k, c);
    }

    void AddCons(Obj t, ConstraintDefinition k, ColDef col)
    {
        string cn = k.ConstraintIdentifier?.Value;
        if (cn != null && k is not NullableConstraintDefinition) { NameFree(cn); if (t.Cons.Any(c => Eq(c.Name, cn))) throw new SqlError(2714, $"There is already an object named '{cn}' in the database."); }
        switch (k)
        {
            case NullableConstraintDefinition n: col.NotNull = !n.Nullable; break;
            case DefaultConstraintDefinition d:
            {
                var c = col ?? t.Col(d.Column?.Value) ?? throw Tr.NotSup(d);
                c.Default = Tr.Text(d.Expression); c.DefName = cn;
                break;
            }
            case UniqueConstraintDefinition u:
            {
                var cols = u.Columns.Count > 0 ? u.Columns.Select(x => ColName(t, x.Column)).ToList() : new List<string> { col.Name };
                string kind = u.IsPrimaryKey ? "PK" : "UQ";
                if (u.IsPrimaryKey && t.Cons.Any(x => x.Kind == "PK")) throw new SqlError(8110, $"Cannot add multiple PRIMARY KEY constraints to table '{t.Name}'.");
                cn ??= $"{kind}__{t.Name}__{Hash()}";
                t.Cons.Add(new ConDef { Name = cn, Kind = kind, Cols = cols });
                if (u.IsPrimaryKey) foreach (var x in cols) t.Col(x).NotNull = true;
                if (!(u.IsPrimaryKey && cols.Count == 1 && t.Col(cols[0]).Ident)) t.Idx.Add(new IdxDef { Name = cn, Unique = true, Cols = cols });
                break;
            }
            case ForeignKeyConstraintDefinition fk:
            {
                var cols = fk.Columns.Count > 0 ? fk.Columns.Select(x => t.Col(x.Value)?.Name ?? throw new SqlError(1769, $"Foreign key references invalid column '{x.Value}' in referencing table '{t.Name}'.")).ToList() : new List<string> { col.Name };
                string rt = fk.ReferenceTableName.BaseIdentifier.Value;
                var ro = Eq(rt, t.Name) ? t : s.Cat.Find(rt);
                if (ro == null || ro.Kind != "U") throw new SqlError(1767, $"Foreign key '{cn}' references invalid table '{rt}'.");
                var rcols = fk.ReferencedTableColumns.Count > 0 ? fk.ReferencedTableColumns.Select(x => ro.Col(x.Value)?.Name ?? throw new SqlError(1770, $"Foreign key '{cn}' references invalid column '{x.Value}' in referenced table '{rt}'.")).ToList()
                    : ro.Cons.FirstOrDefault(x => x.Kind == "PK")?.Cols ?? throw new SqlError(1773, $"Foreign key '{cn}' has implicit reference to object '{rt}' on which there is no primary key defined.");
                t.Cons.Add(new ConDef { Name = cn ?? $"FK__{t.Name}__{cols[0]}__{Hash()}", Kind = "FK", Cols = cols, Ref = ro.Name, RefCols = rcols, OnDelete = Act(fk.DeleteAction), OnUpdate = Act(fk.UpdateAction) });
                break;
            }
            case CheckConstraintDefinition ck:
                t.Cons.Add(new ConDef { Name = cn ?? $"CK__{t.Name}__{col?.Name}__{Hash()}", Kind = "CK", Expr = Tr.Text(ck.CheckCondition), Cols = col == null ? new() : new() { col.Name } });
                break;
            default: throw Tr.NotSup(k);
        }
    }

    void CreateTable(CreateTableStatement ct)
    {
        if (ct.SelectStatement != null || ct.AsNode || ct.AsEdge || ct.Definition == null) throw Tr.NotSup(ct);
        string name = ct.SchemaObjectName.BaseIdentifier.Value;
        // Temporary #tables are refused here, whereas SQL Server creates them in tempdb.
        if (name.StartsWith('#')) throw Tr.NotSup(ct);
        NameFree(name);
        var t = new Obj { Name = name, Kind = "U" };
        foreach (var cd in ct.Definition.ColumnDefinitions) AddColumn(t, cd);
        foreach (var tc in ct.Definition.TableConstraints) AddCons(t, tc, null);
        foreach (var ix in ct.Definition.Indexes)
            t.Idx.Add(new IdxDef { Name = ix.Name.Value, Unique = ix.Unique, Cols = ix.Columns.Select(c => ColName(t, c.Column)).ToList() });
        Raw(TableSql(t));
        foreach (var ix in t.Idx) Raw(IndexSql(t, ix));
        if (t.Seed != 1) Raw("INSERT INTO sqlite_sequence(name, seq) VALUES (@p0, @p1)", t.Name, t.Seed - 1);
        Save(t);
    }

    void CreateIndex(CreateIndexStatement ci)
    {
        var t = Clone(Table(ci.OnName));
        if (t.Idx.Any(i => Eq(i.Name, ci.Name.Value)))
            throw new SqlError(1913, $"The operation failed because an index or statistics with name '{ci.Name.Value}' already exists on table 'dbo.{t.Name}'.");
        var ix = new IdxDef { Name = ci.Name.Value, Unique = ci.Unique, Cols = ci.Columns.Select(c => ColName(t, c.Column)).ToList(), Where = ci.FilterPredicate == null ? null : Tr.Text(ci.FilterPredicate) };
        t.Idx.Add(ix);
        try { Raw(IndexSql(t, ix)); }
        catch (SqliteException x) when (x.SqliteErrorCode == 19)
        {
            throw new SqlError(1505, $"The CREATE UNIQUE INDEX statement terminated because a duplicate key was found for the object name 'dbo.{t.Name}' and the index name '{ix.Name}'.");
        }
        Save(t);
    }

    void View(ViewStatementBody v)
    {
        string name = v.SchemaObjectName.BaseIdentifier.Value;
        var old = s.Cat.Find(name);
        // ALTER VIEW of a view that does not exist creates the view here, whereas SQL Server fails
        // with error 208, as CreateProc does for procedures.
        bool replace = v is AlterViewStatement or CreateOrAlterViewStatement;
        if (old != null && (!replace || old.Kind != "V")) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
        var tr = new Tr(s, new Frame());
        var q = tr.Select(v.SelectStatement);
        var names = v.Columns.Count > 0 ? v.Columns.Select(c => c.Value).ToList() : q.Cols.Select(c => c.Name).ToList();
        if (names.Count != q.Cols.Count) throw new SqlError(8159, $"'{name}' has fewer columns than were specified in the column list.");
        int bad = names.FindIndex(n => n == "");
        if (bad >= 0) throw new SqlError(4511, $"Create View or Function failed because no column name was specified for column {bad + 1}.");
        var dupn = names.GroupBy(n => n, StringComparer.OrdinalIgnoreCase).FirstOrDefault(g => g.Count() > 1);
        if (dupn != null) throw new SqlError(4506, $"Column names in each view or function must be unique. Column name '{dupn.Key}' in view or function '{name}' is specified more than once.");
        if (old != null) Raw($"DROP VIEW IF EXISTS {Qt(name)}");
        Raw($"CREATE VIEW {Qt(name)} ({string.Join(", ", names.Select(Qt))}) AS {q.S}");
        Save(new Obj { Name = name, Kind = "V", Text = Tr.Text(v), Cols = names.Select((n, i) => new ColDef { Name = n, Type = q.Cols[i].T.ToString() }).ToList() });
    }

    void CreateProc(ProcedureStatementBody p)
    {
        string name = p.ProcedureReference.Name.BaseIdentifier.Value;
        var old = s.Cat.Find(name);
        bool replace = p is AlterProcedureStatement or CreateOrAlterProcedureStatement;
        if (old != null && (!replace || old.Kind != "P")) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
        if (old == null && p is AlterProcedureStatement) throw new SqlError(208, $"Invalid object name '{name}'.");
        Save(new Obj { Name = name, Kind = "P", Text = Tr.Text(p) });
    }

    // a table's DDL changed without touching its rows: rewrite the stored CREATE TABLE text
    void Rewrite(Obj t)
    {
        long v = (long)Raw("PRAGMA schema_version");
        Raw("PRAGMA writable_schema=ON");
        try { Raw("UPDATE sqlite_schema SET sql=@p0 WHERE type='table' AND name=@p1", TableSql(t), t.Name); Raw($"PRAGMA schema_version={v + 1}"); }
        finally { Raw("PRAGMA writable_schema=OFF"); }
    }

    void AlterAdd(AlterTableAddTableElementStatement a)
    {
        var t = Clone(Table(a.SchemaObjectName));
        int nc = t.Cols.Count, ni = t.Idx.Count;
        // Identity and computed columns cannot be added with ALTER TABLE here, although SQL Server
        // allows both.
        foreach (var cd in a.Definition.ColumnDefinitions) { if (cd.IdentityOptions != null || cd.ComputedColumnExpression != null) throw Tr.NotSup(cd); AddColumn(t, cd); }
        foreach (var tc in a.Definition.TableConstraints) AddCons(t, tc, null);
        var tr = new Tr(s, null);
        foreach (var c in t.Cols.Skip(nc))
        {
            Raw($"ALTER TABLE {Qt(t.Name)} ADD COLUMN {Qt(c.Name)} {c.T.Affinity}{(c.T.IsStr ? " COLLATE TSQL" : "")}");
            if (c.Default != null && c.NotNull) Raw($"UPDATE {Qt(t.Name)} SET {Qt(c.Name)} = {tr.DefaultSql(c, true)}");
        }
        Rewrite(t);
        foreach (var ix in t.Idx.Skip(ni)) Raw(IndexSql(t, ix));
        Save(t);
    }

    void Drop(DropObjectsStatement d)
    {
        foreach (var n in d.Objects)
        {
            var x = s.Cat.Find(n.BaseIdentifier.Value);
            string kind = d is DropTableStatement ? "U" : d is DropViewStatement ? "V" : d is DropProcedureStatement ? "P" : throw Tr.NotSup(d);
            string word = kind == "U" ? "table" : kind == "V" ? "view" : "procedure";
            if (x == null || x.Kind != kind)
            {
                if (d.IsIfExists) continue;
                throw new SqlError(3701, $"Cannot drop the {word} '{n.BaseIdentifier.Value}', because it does not exist or you do not have permission.");
            }
            if (kind == "U")
            {
                var refBy = s.Cat.Objs.Values.FirstOrDefault(o2 => !Eq(o2.Name, x.Name) && o2.Cons.Any(c => c.Kind == "FK" && Eq(c.Ref, x.Name)));
                if (refBy != null) throw new SqlError(3726, $"Could not drop object 'dbo.{x.Name}' because it is referenced by a FOREIGN KEY constraint.");
                Raw($"DROP TABLE {Qt(x.Name)}");
            }
            if (kind == "V") Raw($"DROP VIEW {Qt(x.Name)}");
            Remove(x.Name);
        }
    }

    void Truncate(TruncateTableStatement x)
    {
        var t = Table(x.TableName);
        if (s.Cat.Objs.Values.Any(o2 => !Eq(o2.Name, t.Name) && o2.Cons.Any(c => c.Kind == "FK" && Eq(c.Ref, t.Name))))
            throw new SqlError(4712, $"Cannot truncate table 'dbo.{t.Name}' because it is being referenced by a FOREIGN KEY constraint.");
        Raw($"DELETE FROM {Qt(t.Name)}");
        if (t.Cols.Any(c => c.Ident))
            Raw("UPDATE sqlite_sequence SET seq = @p0 WHERE name = @p1", t.Seed - 1, t.Name);
    }

    void Backup(BackupDatabaseStatement b, Frame f)
    {
        string db = b.DatabaseName.Identifier?.Value ?? Convert.ToString(Eval(b.DatabaseName.ValueExpression, f, out _));
        // Only the first device is written, whereas SQL Server stripes a backup over every device
        // listed.
        var dev = b.Devices.FirstOrDefault() ?? throw Tr.NotSup(b);
        if (dev.DeviceType is not (DeviceType.Disk or DeviceType.None) || dev.PhysicalDevice == null) throw Tr.NotSup(dev);
        string path = Convert.ToString(Eval(dev.PhysicalDevice, f, out _));
        if (s.TxDepth > 0) throw new SqlError(3021, "Cannot perform a backup or restore operation within a transaction.");
        if (!s.Srv.Exists(db)) throw new SqlError(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
        string full = s.Srv.MapPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        // An existing file is always replaced, whereas SQL Server by default (NOINIT) appends a
        // new backup set to it.
        if (File.Exists(full)) File.Delete(full);
        var other = Eq(db, s.DbName) ? null : s.Srv.Get(db).Open();
        try
        {
            var c = other ?? s.Conn;
            // The backup is a SQLite copy of the database made by VACUUM INTO, not a SQL Server
            // backup set, so it opens as a SQLite file and cannot be restored by SQL Server.
            Raw(c, "VACUUM INTO @p0", full);
            long pages = (long)Raw(c, "PRAGMA page_count");
            o.Info(4035, $"Processed {pages} pages for database '{db}', file '{db}' on file 1.");
            // The elapsed time is always reported as 0.010 seconds over 4096-byte pages, so 250
            // pages give 250 * 4096 / 10485.76 = 97.656 MB/sec, whereas SQL Server reports the
            // measured time over 8 KB pages.
            o.Info(3014, $"BACKUP DATABASE successfully processed {pages} pages in 0.010 seconds ({pages * 4096 / 10485.76:0.000} MB/sec).");
        }
        finally { other?.Dispose(); }
    }
}
