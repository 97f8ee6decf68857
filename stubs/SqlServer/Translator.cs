// Stands in for SQL Server's query compiler: turns T-SQL (ScriptDom trees) into SQLite SQL with SQL Server's result types.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed record E(string S, TT T);
sealed class OC
{
    public string Name, Sql; public TT T;
    public OC(string name, TT t, string sql = null) { Name = name; T = t; Sql = sql ?? name; }
}
sealed class Q { public string S; public List<OC> Cols; public ScalarExpression Percent; public List<string> Assign; }
sealed class Src { public string Alias, Emit; public List<OC> Cols; }
sealed class Scope { public List<Src> Srcs = new(); public Scope Up; public Scope(Scope up) { Up = up; } }
sealed class Var { public TT T; public object V; public Var(TT t, object v) { T = t; V = v; } }
sealed class Frame : Dictionary<string, Var> { public Frame() : base(StringComparer.OrdinalIgnoreCase) { } }

// a data-modification statement ready to run
sealed class Plan
{
    public string Kind, Sql, Source, Where, Alias; public int Cmd; public Obj Obj; public List<ColDef> SrcCols;
}

sealed class Tr
{
    readonly Session ss; readonly Catalog cat; readonly Frame fr;
    readonly Dictionary<string, List<OC>> ctes = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, string> Used = new();   // SQLite parameter -> variable name

    public Tr(Session s, Frame f) { ss = s; cat = s.Cat; fr = f ?? new Frame(); }

    public static string Qt(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
    public static string Text(TSqlFragment f) => f == null ? "" : string.Concat(Enumerable.Range(f.FirstTokenIndex, f.LastTokenIndex - f.FirstTokenIndex + 1).Select(i => f.ScriptTokenStream[i].Text));
    public static SqlError NotSup(TSqlFragment f) => new(50000, "The SQL Server stand-in does not support: " + Text(f)) { Line = f?.StartLine ?? 0 };
    static string Name(MultiPartIdentifier n) => string.Join(".", n.Identifiers.Select(i => i.Value));
    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public static TT Type(DataTypeReference dt, int dflt)
    {
        string name = dt is SqlDataTypeReference sd && dt.Name == null ? sd.SqlDataTypeOption.ToString() : dt.Name.BaseIdentifier.Value;
        int? a = null, b = null;
        if (dt is ParameterizedDataTypeReference p && p.Parameters.Count > 0)
        {
            a = p.Parameters[0] is MaxLiteral ? -1 : int.Parse(p.Parameters[0].Value);
            if (p.Parameters.Count > 1) b = int.Parse(p.Parameters[1].Value);
        }
        return TT.Of(name, a, b, dflt) ?? throw new SqlError(2715, $"Column, parameter, or variable #1: Cannot find data type {name}.");
    }

    public Obj Find(SchemaObjectName n, bool table = false)
    {
        var o = cat.Find(n.BaseIdentifier.Value);
        // Only the last part of a multi-part name is looked up, so schema and database qualifiers
        // are ignored. SQL Server resolves each part.
        if (o == null || o.Kind == "P" || table && o.Kind != "U") throw new SqlError(208, $"Invalid object name '{Name(n)}'.");
        return o;
    }

    // ---------- types ----------
    static string Canon(TT t) => t.IsStr ? "s" : t.IsBin ? "b" : t.IsNum || t.K == K.Bit ? "n" : t.K is K.DateTime or K.SmallDateTime ? "dt" : t.K is K.DateTime2 or K.DateTimeOffset ? "dt2" : t.K.ToString();

    public static TT Merge(TT a, TT b)
    {
        if (a.IsNull) return b;
        if (b.IsNull) return a;
        if (a.Rank != b.Rank) return a.Rank > b.Rank ? a : b;
        if (a.K == K.Decimal)
        {
            int s = Math.Max(a.S, b.S);
            return TT.Dec(Math.Max(a.P - a.S, b.P - b.S) + s, s);
        }
        if (a.IsStr || a.IsBin) return a.Len < 0 || b.Len < 0 ? a with { Len = -1 } : a.Len >= b.Len ? a : b;
        return a;
    }
    static TT Hi(IEnumerable<E> xs) => xs.Aggregate(TT.Null, (t, x) => Merge(t, x.T));

    public E Coerce(E e, TT t)
    {
        if (e.T.IsNull || t.IsNull || t.K == K.Variant || e.T.K == K.Variant || Canon(e.T) == Canon(t)) return e;
        return new E($"tsql_cast({e.S},'{t}',NULL,'{e.T}')", t);
    }

    // conversion on assignment to a column of type t
    public E Store(E e, TT t)
    {
        var s = e.T;
        if (s.IsNull) return e;
        bool ok = s.K == t.K && (t.Len < 0 || !(t.IsStr || t.IsBin) || s.Len > 0 && s.Len <= t.Len) && (t.K != K.Decimal || s.S == t.S && s.P <= t.P)
            || t.IsInt && s.IsInt && s.Rank <= t.Rank
            || t.IsStr && s.IsStr && (t.Len < 0 || s.Len > 0 && s.Len <= t.Len)
            || t.K == K.Float && (s.IsInt || s.K is K.Real)
            || t.K == K.Decimal && s.IsInt && s.PS.p <= t.P - t.S;
        return ok ? e : new E($"tsql_cast({e.S},'{t}',NULL,'{s}',1)", t);
    }

    string AsStr(E e) => e.T.IsStr || e.T.IsNull || e.T.K == K.Variant ? e.S : $"tsql_cast({e.S},'nvarchar(4000)',NULL,'{e.T}')";

    static TT Arith(TT a, TT b, BinaryExpressionType op)
    {
        if (a.IsNull) a = b;
        if (b.IsNull) b = a;
        if (a.K == K.Variant || b.K == K.Variant) return TT.Variant;
        if (a.K is K.Float or K.Real || b.K is K.Float or K.Real) return TT.Float;
        if (!(a.IsNum || a.K == K.Bit)) a = b.IsNum ? b : TT.Int;
        if (!(b.IsNum || b.K == K.Bit)) b = a;
        if (a.K is K.Decimal or K.Money || b.K is K.Decimal or K.Money)
        {
            var (p1, s1) = a.PS; var (p2, s2) = b.PS; int p, s;
            switch (op)
            {
                case BinaryExpressionType.Multiply: p = p1 + p2 + 1; s = s1 + s2; break;
                case BinaryExpressionType.Divide: s = Math.Max(6, s1 + p2 + 1); p = p1 - s1 + s2 + s; break;
                default: s = Math.Max(s1, s2); p = Math.Max(p1 - s1, p2 - s2) + s + 1; break;
            }
            if (p > 38) { s = Math.Max(Math.Min(s, 6), s - (p - 38)); p = 38; }
            return TT.Dec(p, s);
        }
        return a.K == K.BigInt || b.K == K.BigInt ? TT.BigInt : TT.Int;
    }

    // ---------- scalar expressions ----------
    public E X(ScalarExpression e, Scope sc)
    {
        switch (e)
        {
            case null: return new E("NULL", TT.Null);
            case IntegerLiteral i:
            {
                var v = decimal.Parse(i.Value, Cv.Inv);
                return new E(i.Value, v is >= int.MinValue and <= int.MaxValue ? TT.Int : v is >= long.MinValue and <= long.MaxValue ? TT.BigInt : TT.Dec(i.Value.Length, 0));
            }
            case NumericLiteral n:
            {
                int dot = n.Value.IndexOf('.'), s = dot < 0 ? 0 : n.Value.Length - dot - 1;
                return new E(n.Value, TT.Dec(Math.Max(n.Value.Replace(".", "").TrimStart('0').Length, s), s));
            }
            case RealLiteral r: return new E(r.Value, TT.Float);
            case MoneyLiteral m: return new E(m.Value.TrimStart('$'), new TT(K.Money));
            case StringLiteral s: return new E(Lit(s.Value), new TT(s.IsNational ? K.NVarChar : K.VarChar, Math.Max(1, s.Value.Length)));
            case BinaryLiteral b:
            {
                string hex = b.Value.Length > 2 ? b.Value[2..] : "";
                if (hex.Length % 2 == 1) hex = "0" + hex;
                return new E("X'" + hex + "'", new TT(K.VarBinary, Math.Max(1, hex.Length / 2)));
            }
            case NullLiteral: return new E("NULL", TT.Null);
            case VariableReference v: return Var(v.Name);
            case GlobalVariableExpression g: return Global(g.Name);
            case ColumnReferenceExpression c: return Col(c, sc);
            case ParenthesisExpression p: { var x = X(p.Expression, sc); return new E("(" + x.S + ")", x.T); }
            case UnaryExpression u:
            {
                var x = X(u.Expression, sc);
                if (x.T.IsStr) x = Coerce(x, TT.Int);
                return u.UnaryExpressionType switch
                {
                    UnaryExpressionType.Negative => new E("(-(" + x.S + "))", x.T),
                    UnaryExpressionType.BitwiseNot => new E("(~(" + x.S + "))", x.T),
                    _ => x
                };
            }
            case BinaryExpression b: return Bin(b, sc);
            case ScalarSubquery q: { var r = Query(q.QueryExpression, sc); return new E("(" + r.S + ")", r.Cols[0].T); }
            case CastCall c: return Cast(X(c.Parameter, sc), c.DataType, null, sc);
            case ConvertCall c: return Cast(X(c.Parameter, sc), c.DataType, c.Style, sc);
            case SearchedCaseExpression c:
                return Case(c.WhenClauses.Select(w => (B(w.WhenExpression, sc), X(w.ThenExpression, sc))).ToList(), c.ElseExpression, sc);
            case SimpleCaseExpression c:
            {
                var inp = X(c.InputExpression, sc);
                return Case(c.WhenClauses.Select(w => (Cmp(inp, X(w.WhenExpression, sc), "="), X(w.ThenExpression, sc))).ToList(), c.ElseExpression, sc);
            }
            case CoalesceExpression c:
            {
                var xs = c.Expressions.Select(x => X(x, sc)).ToList(); var t = Hi(xs);
                return new E("coalesce(" + string.Join(",", xs.Select(x => Coerce(x, t).S)) + ")", t);
            }
            case NullIfExpression n: { var a = X(n.FirstExpression, sc); var b = Coerce(X(n.SecondExpression, sc), a.T); return new E($"nullif({a.S},{b.S})", a.T); }
            case IIfCall i: return Case(new() { (B(i.Predicate, sc), X(i.ThenExpression, sc)) }, i.ElseExpression, sc);
            case ParameterlessCall p:
                // Every parameterless call other than CURRENT_TIMESTAMP gives the fixed 'dbo'
                // here. SQL Server's SYSTEM_USER gives the login name instead.
                return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? new E("tsql_now()", TT.DateTime) : new E("'dbo'", TT.Sysname);
            case LeftFunctionCall l: return Fn("LEFT", l.Parameters, null, sc);
            case RightFunctionCall r: return Fn("RIGHT", r.Parameters, null, sc);
            case FunctionCall f: return f.OverClause != null ? Window(f, sc) : Fn(f.FunctionName.Value.ToUpperInvariant(), f.Parameters, f, sc);
        }
        throw NotSup(e);
    }

    E Case(List<(string when, E then)> ws, ScalarExpression els, Scope sc)
    {
        var el = els == null ? null : X(els, sc);
        var t = Hi(ws.Select(w => w.then).Append(el ?? new E("NULL", TT.Null)));
        var sb = new StringBuilder("(CASE");
        foreach (var (w, th) in ws) sb.Append(" WHEN ").Append(w).Append(" THEN ").Append(Coerce(th, t).S);
        if (el != null) sb.Append(" ELSE ").Append(Coerce(el, t).S);
        return new E(sb.Append(" END)").ToString(), t);
    }

    E Var(string name)
    {
        if (!fr.TryGetValue(name, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
        string p = Used.FirstOrDefault(kv => Eq(kv.Value, name)).Key;
        if (p == null) { p = "@v" + Used.Count; Used[p] = name; }
        return new E(p, v.T);
    }

    E Ident() => new E(ss.ScopeIdentity == null ? "NULL" : Convert.ToString(ss.ScopeIdentity, Cv.Inv), TT.Ident);

    E Global(string n) => n.ToUpperInvariant() switch
    {
        "@@IDENTITY" => Ident(),
        "@@ROWCOUNT" => new E(ss.RowCount.ToString(), TT.Int),
        "@@TRANCOUNT" => new E(ss.TxDepth.ToString(), TT.Int),
        "@@ERROR" => new E(ss.LastError.ToString(), TT.Int),
        "@@SPID" => new E(ss.Spid.ToString(), new TT(K.SmallInt)),
        "@@VERSION" => new E(Lit(Server.VersionText), TT.NVar(300)),
        "@@SERVERNAME" => new E(Lit(Environment.MachineName), TT.Sysname),
        "@@LANGUAGE" => new E("'us_english'", TT.Sysname),
        _ => throw new SqlError(137, $"Must declare the scalar variable \"{n}\".", 15)
    };

    E Col(ColumnReferenceExpression c, Scope sc)
    {
        if (c.ColumnType != ColumnType.Regular || c.MultiPartIdentifier == null) throw NotSup(c);
        var ids = c.MultiPartIdentifier.Identifiers;
        string name = ids[^1].Value, qual = ids.Count > 1 ? ids[^2].Value : null;
        for (var s = sc; s != null; s = s.Up)
        {
            Src hit = null; OC col = null; bool qualSeen = false;
            foreach (var src in s.Srcs)
            {
                if (qual != null && !Eq(src.Alias, qual)) continue;
                qualSeen = true;
                var cc = src.Cols.FirstOrDefault(x => Eq(x.Name, name));
                if (cc == null) continue;
                if (hit != null) throw new SqlError(209, $"Ambiguous column name '{name}'.");
                hit = src; col = cc;
            }
            if (hit != null) return new E((hit.Emit == "" ? "" : Qt(hit.Emit) + ".") + Qt(col.Sql), col.T);
            if (qual != null && qualSeen) throw new SqlError(207, $"Invalid column name '{name}'.");
        }
        if (qual != null) throw new SqlError(4104, $"The multi-part identifier \"{Name(c.MultiPartIdentifier)}\" could not be bound.");
        throw new SqlError(207, $"Invalid column name '{name}'.");
    }

    E Bin(BinaryExpression b, Scope sc)
    {
        var a = X(b.FirstExpression, sc); var c = X(b.SecondExpression, sc);
        var op = b.BinaryExpressionType;
        bool StrLike(TT t) => t.IsStr || t.IsNull || t.K == K.Variant;
        if (op == BinaryExpressionType.Add && StrLike(a.T) && StrLike(c.T) && (a.T.IsStr || c.T.IsStr) || op == BinaryExpressionType.Add && a.T.IsBin && c.T.IsBin)
        {
            var t = new TT(a.T.IsUni || c.T.IsUni ? K.NVarChar : a.T.IsBin ? K.VarBinary : K.VarChar, a.T.Len < 0 || c.T.Len < 0 ? -1 : Math.Min(8000, Math.Max(1, a.T.Len + c.T.Len)));
            return new E($"({a.S} || {c.S})", t);
        }
        var hi = Merge(a.T, c.T);
        if (hi.IsDate && op is BinaryExpressionType.Add or BinaryExpressionType.Subtract)
        {
            var (d, n) = a.T.IsDate ? (a, c) : (c, a);
            if (n.T.IsDate) throw NotSup(b);
            return new E($"tsql_dateadd('day',{(op == BinaryExpressionType.Subtract ? "-" : "")}({n.S}),{d.S},'{d.T.K}')", d.T);
        }
        if (hi.IsStr && !a.T.IsNull && !c.T.IsNull) throw new SqlError(8117, $"Operand data type {hi.K.ToString().ToLowerInvariant()} is invalid for {op.ToString().ToLowerInvariant()} operator.");
        if (hi.IsNum) { a = Coerce(a, hi); c = Coerce(c, hi); }
        var rt = Arith(a.T, c.T, op);
        string s = op switch
        {
            BinaryExpressionType.Add => $"({a.S} + {c.S})",
            BinaryExpressionType.Subtract => $"({a.S} - {c.S})",
            BinaryExpressionType.Multiply => $"({a.S} * {c.S})",
            BinaryExpressionType.Divide => rt.IsInt ? $"tsql_div({a.S},{c.S})" : $"tsql_div({a.S},{c.S},1)",
            BinaryExpressionType.Modulo => $"({a.S} % {c.S})",
            BinaryExpressionType.BitwiseAnd => $"({a.S} & {c.S})",
            BinaryExpressionType.BitwiseOr => $"({a.S} | {c.S})",
            BinaryExpressionType.BitwiseXor => $"(({a.S} | {c.S}) - ({a.S} & {c.S}))",
            _ => throw NotSup(b)
        };
        return new E(s, rt);
    }

    E Cast(E x, DataTypeReference dt, ScalarExpression style, Scope sc)
    {
        var t = Type(dt, 30);
        return new E($"tsql_cast({x.S},'{t}',{(style == null ? "NULL" : X(style, sc).S)},'{x.T}')", t);
    }

    static string Part(ScalarExpression p) => p switch
    {
        ColumnReferenceExpression c => c.MultiPartIdentifier.Identifiers[^1].Value,
        Literal s => s.Value,
        _ => throw NotSup(p)
    };

    E Fn(string n, IList<ScalarExpression> ps, FunctionCall f, Scope sc)
    {
        E A(int i) => X(ps[i], sc);
        string Args(int from = 0) => string.Join(",", ps.Skip(from).Select(p => X(p, sc).S));
        string Rest(int from) => string.Concat(ps.Skip(from).Select(p => "," + X(p, sc).S));
        string StrArgs() => string.Join(",", ps.Select(p => AsStr(X(p, sc))));
        TT StrT(E x) => x.T.IsStr ? x.T : TT.NVar(4000);
        string dist = f?.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        string lo = n.ToLowerInvariant();
        switch (n)
        {
            case "ISNULL": { var a = A(0); var b = A(1); var t = a.T.IsNull ? b.T : a.T; return new E($"ifnull({a.S},{Coerce(b, t).S})", t); }
            case "GETDATE": case "CURRENT_TIMESTAMP": return new E("tsql_now()", TT.DateTime);
            // SYSDATETIMEOFFSET is typed as datetime2 here. SQL Server returns datetimeoffset.
            case "SYSDATETIME": case "SYSDATETIMEOFFSET": return new E("tsql_now(1)", new TT(K.DateTime2));
            // SYSUTCDATETIME is typed as datetime here. SQL Server returns datetime2 with full
            // precision.
            case "GETUTCDATE": case "SYSUTCDATETIME": return new E("tsql_utcnow()", TT.DateTime);
            case "NEWID": case "NEWSEQUENTIALID": return new E("tsql_newid()", TT.Guid);
            // Any seed argument to RAND is dropped. In SQL Server, RAND(seed) reseeds the
            // generator.
            case "RAND": return new E("tsql_rand()", TT.Float);
            case "DATEDIFF": case "DATEDIFF_BIG": return new E($"tsql_datediff('{Part(ps[0])}',{A(1).S},{A(2).S})", n == "DATEDIFF" ? TT.Int : TT.BigInt);
            case "DATEADD": { var d = A(2); var t = d.T.IsDate ? d.T : TT.DateTime; return new E($"tsql_dateadd('{Part(ps[0])}',{A(1).S},{d.S},'{t.K}')", t); }
            case "DATEPART": return new E($"tsql_datepart('{Part(ps[0])}',{A(1).S})", TT.Int);
            case "DATENAME": return new E($"tsql_datename('{Part(ps[0])}',{A(1).S})", TT.NVar(30));
            case "YEAR": case "MONTH": case "DAY": return new E($"tsql_datepart('{lo}',{A(0).S})", TT.Int);
            case "ISNUMERIC": return new E($"tsql_{lo}({Args()})", TT.Int);
            case "LEFT": case "RIGHT": { var a = A(0); return new E($"tsql_{lo}({AsStr(a)},{A(1).S})", StrT(a)); }
            case "REPLACE": case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "TRIM":
            { var a = A(0); return new E($"tsql_{lo}({StrArgs()})", StrT(a)); }
            case "SUBSTRING": { var a = A(0); return new E($"tsql_substring({(a.T.IsBin ? a.S : AsStr(a))},{A(1).S},{A(2).S})", a.T.IsBin ? a.T : StrT(a)); }
            case "LEN": return new E($"tsql_len({AsStr(A(0))})", TT.Int);
            case "DATALENGTH": return new E($"tsql_datalength({A(0).S})", TT.Int);
            case "CHARINDEX": return new E($"tsql_charindex({AsStr(A(0))},{AsStr(A(1))}{Rest(2)})", TT.Int);
            case "CONCAT": return new E($"tsql_{lo}({StrArgs()})", TT.NVar(4000));
            case "FORMAT": { var a = A(0); return new E($"tsql_format({a.S},{A(1).S},NULL,'{a.T}')", TT.NVar(4000)); }
            case "ROUND": { var a = A(0); return new E($"tsql_round({a.S},{A(1).S}{Rest(2)})", a.T.IsStr ? TT.Float : a.T); }
            case "ABS": { var a = A(0); return new E($"abs({a.S})", a.T); }
            case "CEILING": case "FLOOR": { var a = A(0); return new E($"tsql_{lo}({a.S})", a.T.K == K.Decimal ? TT.Dec(a.T.P, 0) : a.T.IsStr ? TT.Float : a.T); }
            case "POWER": { var a = A(0); return new E($"tsql_power({a.S},{A(1).S})", a.T.IsInt ? a.T : TT.Float); }
            case "SQRT": case "EXP": case "LOG10": case "SIN": case "COS": case "TAN": return new E($"{lo}({A(0).S})", TT.Float);
            // Only the first argument is used, so LOG(x, base) returns the natural logarithm here.
            // SQL Server applies the given base.
            case "LOG": return new E($"ln({A(0).S})", TT.Float);
            case "PI": return new E("pi()", TT.Float);
            case "SCOPE_IDENTITY": case "IDENT_CURRENT": return Ident();
            case "DB_NAME": return new E(Lit(ss.DbName), TT.NVar(128));
            // DB_ID always gives 5 and ignores any database-name argument. SQL Server looks up the
            // actual database id.
            case "DB_ID": return new E("5", new TT(K.SmallInt));
            case "OBJECT_ID":
            {
                // Only a literal name is accepted, and only its last part is matched. SQL Server
                // also takes expressions and honours schema qualifiers.
                string nm = ps[0] is StringLiteral sl ? sl.Value.Split('.')[^1].Trim('[', ']') : throw NotSup(f);
                var o = cat.Find(nm);
                string k = ps.Count > 1 && ps[1] is StringLiteral kl ? kl.Value.Trim().ToUpperInvariant() : null;
                bool ok = o != null && (k == null || k == o.Kind || k == "U" && o.Kind == "U");
                return new E(ok ? o.Id.ToString() : "NULL", TT.Int);
            }
            case "SERVERPROPERTY": return new E(Server.Prop(ps[0] is StringLiteral sp ? sp.Value : ""), TT.NVar(128));
            // Any user id argument is ignored and the result is always 'dbo'. SQL Server returns
            // the database user name for that id.
            case "USER_NAME": case "CURRENT_USER": return new E("'dbo'", TT.Sysname);
            case "SUSER_SNAME": case "SUSER_NAME": case "SYSTEM_USER": case "ORIGINAL_LOGIN": return new E(Lit(ss.User), TT.Sysname);
            case "HOST_NAME": return new E(Lit(Environment.MachineName), TT.Sysname);
            case "APP_NAME": return new E(Lit(ss.App ?? ""), TT.Sysname);
            case "COUNT": case "COUNT_BIG":
            {
                string arg = ps[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : A(0).S;
                return new E($"count({dist}{arg})", n == "COUNT" ? TT.Int : TT.BigInt);
            }
            case "SUM":
            {
                var a = A(0);
                // A bit argument to SUM yields int here. SQL Server rejects SUM over bit as an
                // invalid operand type.
                var t = a.T.K switch { K.Decimal => TT.Dec(38, a.T.S), K.Money => a.T, K.BigInt => TT.BigInt, K.Float or K.Real => TT.Float, _ => a.T.IsInt || a.T.K == K.Bit ? TT.Int : TT.Float };
                return new E($"sum({dist}{a.S})", t);
            }
            case "AVG":
            {
                var a = A(0);
                if (a.T.IsInt) return new E($"CAST(avg({dist}{a.S}) AS INTEGER)", a.T.K == K.BigInt ? TT.BigInt : TT.Int);
                return new E($"avg({dist}{a.S})", a.T.K == K.Decimal ? TT.Dec(38, Math.Max(6, a.T.S)) : a.T.K == K.Money ? a.T : TT.Float);
            }
            case "MIN": case "MAX": { var a = A(0); return new E($"{lo}({a.S})", a.T); }
            case "STRING_AGG": return new E($"group_concat({AsStr(A(0))},{A(1).S})", TT.NVarMax);
            case "ROW_NUMBER": case "RANK": case "DENSE_RANK": case "NTILE": return new E($"{lo}({Args()})", TT.BigInt);
        }
        throw new SqlError(195, $"'{f?.FunctionName.Value ?? n}' is not a recognized built-in function name.", 15);
    }

    E Window(FunctionCall f, Scope sc)
    {
        var o = f.OverClause; var parts = new List<string>();
        if (o.Partitions.Count > 0) parts.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(p => X(p, sc).S)));
        if (o.OrderByClause != null) parts.Add("ORDER BY " + string.Join(", ", o.OrderByClause.OrderByElements.Select(x => Order(x, sc, null))));
        if (o.WindowFrameClause != null) parts.Add(Text(o.WindowFrameClause));
        string over = " OVER (" + string.Join(" ", parts) + ")";
        var inner = Fn(f.FunctionName.Value.ToUpperInvariant(), f.Parameters, f, sc);
        return inner.S.StartsWith("CAST(avg(") ? new E(inner.S.Replace(") AS INTEGER)", ")" + over + " AS INTEGER)"), inner.T) : new E(inner.S + over, inner.T);
    }

    string Order(ExpressionWithSortOrder o, Scope sc, List<OC> outCols)
    {
        E x = null;
        if (outCols != null && o.Expression is ColumnReferenceExpression { MultiPartIdentifier.Count: 1 } c)
        {
            var oc = outCols.FirstOrDefault(k => Eq(k.Name, c.MultiPartIdentifier.Identifiers[0].Value));
            if (oc != null) x = new E(Qt(oc.Sql), oc.T);
        }
        if (outCols != null && o.Expression is IntegerLiteral il) x = new E(il.Value, outCols[int.Parse(il.Value) - 1].T);
        x ??= X(o.Expression, sc);
        return x.S + (x.T.IsStr ? " COLLATE TSQL" : "") + (o.SortOrder == SortOrder.Descending ? " DESC" : "");
    }

    // ---------- predicates ----------
    string Cmp(E a, E b, string op)
    {
        var t = a.T.Rank >= b.T.Rank ? a.T : b.T;
        a = Coerce(a, t); b = Coerce(b, t);
        return $"({a.S} {op} {b.S}{(t.IsStr ? " COLLATE TSQL" : "")})";
    }

    public string B(BooleanExpression b, Scope sc)
    {
        switch (b)
        {
            case BooleanComparisonExpression c:
                return Cmp(X(c.FirstExpression, sc), X(c.SecondExpression, sc), c.ComparisonType switch
                {
                    BooleanComparisonType.Equals => "=", BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<",
                    BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                    BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                    BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                    _ => throw NotSup(c)
                });
            case BooleanBinaryExpression bb:
                return $"({B(bb.FirstExpression, sc)} {(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {B(bb.SecondExpression, sc)})";
            case BooleanNotExpression n: return $"(NOT {B(n.Expression, sc)})";
            case BooleanParenthesisExpression p: return "(" + B(p.Expression, sc) + ")";
            case BooleanIsNullExpression i: return $"({X(i.Expression, sc).S} IS {(i.IsNot ? "NOT " : "")}NULL)";
            case BooleanTernaryExpression t:
            {
                var a = X(t.FirstExpression, sc);
                string r = $"({Cmp(a, X(t.SecondExpression, sc), ">=")} AND {Cmp(a, X(t.ThirdExpression, sc), "<=")})";
                return t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "(NOT " + r + ")" : r;
            }
            case LikePredicate l:
            {
                string r = $"tsql_like({AsStr(X(l.FirstExpression, sc))},{AsStr(X(l.SecondExpression, sc))}{(l.EscapeExpression != null ? "," + X(l.EscapeExpression, sc).S : "")})";
                return l.NotDefined ? $"(NOT {r})" : $"({r})";
            }
            case InPredicate i:
            {
                var a = X(i.Expression, sc); string rhs;
                if (i.Subquery != null) rhs = "(" + Query(i.Subquery.QueryExpression, sc).S + ")";
                else
                {
                    var vs = i.Values.Select(v => X(v, sc)).ToList();
                    var t = vs.Append(a).Select(v => v.T).Aggregate(TT.Null, (x, y) => y.Rank > x.Rank ? y : x);
                    a = Coerce(a, t);
                    if (t.IsStr) a = new E(a.S + " COLLATE TSQL", a.T);
                    rhs = "(" + string.Join(", ", vs.Select(v => Coerce(v, t).S)) + ")";
                }
                return $"({a.S} {(i.NotDefined ? "NOT " : "")}IN {rhs})";
            }
            case ExistsPredicate e: return "(EXISTS (" + Query(e.Subquery.QueryExpression, sc).S + "))";
        }
        throw NotSup(b);
    }

    // ---------- queries ----------
    public Q Select(SelectStatement s)
    {
        // SELECT ... INTO is rejected outright. SQL Server creates the new table from the query.
        if (s.Into != null) throw NotSup(s.Into);
        string with = Ctes(s.WithCtesAndXmlNamespaces);
        var q = Query(s.QueryExpression, null, true);
        q.S = with + q.S;
        return q;
    }

    string Ctes(WithCtesAndXmlNamespaces w)
    {
        if (w == null || w.CommonTableExpressions.Count == 0) return "";
        var parts = new List<string>();
        foreach (var c in w.CommonTableExpressions)
        {
            var q = Query(c.QueryExpression, null);
            var cols = c.Columns.Count > 0 ? c.Columns.Select((k, i) => new OC(k.Value, q.Cols[i].T)).ToList() : q.Cols;
            ctes[c.ExpressionName.Value] = cols;
            parts.Add($"{Qt(c.ExpressionName.Value)}({string.Join(",", cols.Select(k => Qt(k.Sql)))}) AS ({q.S})");
        }
        return "WITH " + string.Join(", ", parts) + " ";
    }

    public Q Query(QueryExpression q, Scope up, bool top = false)
    {
        switch (q)
        {
            case QuerySpecification s: return Spec(s, up, top);
            case QueryParenthesisExpression p:
            {
                var r = Query(p.QueryExpression, up, top);
                if (p.OrderByClause == null && p.OffsetClause == null) return r;
                r.S = "SELECT * FROM (" + r.S + ")" + Tail(p.OrderByClause, p.OffsetClause, r.Cols, null);
                return r;
            }
            case BinaryQueryExpression b:
            {
                var l = Member(b.FirstQueryExpression, up, false); var r = Member(b.SecondQueryExpression, up, true);
                if (l.Cols.Count != r.Cols.Count)
                    throw new SqlError(205, "All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.");
                string op = b.BinaryQueryExpressionType switch
                {
                    BinaryQueryExpressionType.Union => b.All ? "UNION ALL" : "UNION",
                    BinaryQueryExpressionType.Except => "EXCEPT", _ => "INTERSECT"
                };
                var cols = l.Cols.Select((c, i) => new OC(c.Name, Merge(c.T, r.Cols[i].T), c.Sql)).ToList();
                return new Q { S = l.S + " " + op + " " + r.S + Tail(b.OrderByClause, b.OffsetClause, cols, null), Cols = cols };
            }
        }
        throw NotSup(q);
    }

    Q Member(QueryExpression q, Scope up, bool right)
    {
        var r = Query(q, up);
        bool wrap = right && (q is BinaryQueryExpression || q is QueryParenthesisExpression { QueryExpression: BinaryQueryExpression })
            || q is QuerySpecification { TopRowFilter: not null } or QuerySpecification { OrderByClause: not null } or QuerySpecification { OffsetClause: not null }
            || q is QueryParenthesisExpression { OrderByClause: not null } || q is BinaryQueryExpression { OrderByClause: not null };
        if (wrap) r.S = "SELECT * FROM (" + r.S + ")";
        return r;
    }

    // ORDER BY / OFFSET of a compound query (terms must name output columns)
    string Tail(OrderByClause ob, OffsetClause off, List<OC> cols, Scope sc)
    {
        var sb = new StringBuilder();
        if (ob != null)
            sb.Append(" ORDER BY ").Append(string.Join(", ", ob.OrderByElements.Select(o =>
            {
                int idx = o.Expression is IntegerLiteral il ? int.Parse(il.Value) - 1
                    : o.Expression is ColumnReferenceExpression c ? cols.FindIndex(k => Eq(k.Name, c.MultiPartIdentifier.Identifiers[^1].Value)) : -1;
                if (idx < 0) throw NotSup(o);
                return (idx + 1) + (cols[idx].T.IsStr ? " COLLATE TSQL" : "") + (o.SortOrder == SortOrder.Descending ? " DESC" : "");
            })));
        if (off != null) sb.Append(" LIMIT ").Append(off.FetchExpression == null ? "-1" : X(off.FetchExpression, sc).S).Append(" OFFSET ").Append(X(off.OffsetExpression, sc).S);
        return sb.ToString();
    }

    Q Spec(QuerySpecification s, Scope up, bool top)
    {
        var sc = new Scope(up);
        string from = s.FromClause == null ? null : string.Join(", ", s.FromClause.TableReferences.Select(t => TRef(t, sc)));
        var items = new List<string>(); var cols = new List<OC>(); List<string> assign = null;
        foreach (var el in s.SelectElements)
        {
            switch (el)
            {
                case SelectStarExpression st:
                {
                    string qual = st.Qualifier?.Identifiers[^1].Value;
                    var srcs = sc.Srcs.Where(x => qual == null || Eq(x.Alias, qual)).ToList();
                    if (srcs.Count == 0) throw qual == null ? new SqlError(263, "Must specify table to select from.") : new SqlError(4104, $"The multi-part identifier \"{Name(st.Qualifier)}\" could not be bound.");
                    foreach (var src in srcs)
                        foreach (var c in src.Cols)
                        {
                            items.Add((src.Emit == "" ? "" : Qt(src.Emit) + ".") + Qt(c.Sql) + " AS " + Qt(c.Name));
                            cols.Add(new OC(c.Name, c.T));
                        }
                    break;
                }
                case SelectScalarExpression se:
                {
                    var x = X(se.Expression, sc);
                    string name = se.ColumnName?.Value ?? (se.Expression is ColumnReferenceExpression { ColumnType: ColumnType.Regular } cr ? cr.MultiPartIdentifier.Identifiers[^1].Value : "");
                    string sql = name.Length > 0 ? name : "_c" + items.Count;
                    items.Add(x.S + " AS " + Qt(sql));
                    cols.Add(new OC(name, x.T, sql));
                    break;
                }
                case SelectSetVariable sv:
                {
                    if (sv.AssignmentKind != AssignmentKind.Equals) throw NotSup(sv);
                    if (!fr.ContainsKey(sv.Variable.Name)) throw new SqlError(137, $"Must declare the scalar variable \"{sv.Variable.Name}\".", 15);
                    (assign ??= new()).Add(sv.Variable.Name);
                    var x = X(sv.Expression, sc);
                    items.Add(x.S); cols.Add(new OC(sv.Variable.Name, x.T));
                    break;
                }
                default: throw NotSup(el);
            }
        }
        var sb = new StringBuilder("SELECT ");
        if (s.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
        sb.Append(string.Join(", ", items));
        if (from != null) sb.Append(" FROM ").Append(from);
        if (s.WhereClause != null) sb.Append(" WHERE ").Append(B(s.WhereClause.SearchCondition, sc));
        if (s.GroupByClause != null)
            sb.Append(" GROUP BY ").Append(string.Join(", ", s.GroupByClause.GroupingSpecifications.Select(g => g is ExpressionGroupingSpecification eg ? X(eg.Expression, sc).S : throw NotSup(g))));
        if (s.HavingClause != null) sb.Append(" HAVING ").Append(B(s.HavingClause.SearchCondition, sc));
        if (s.OrderByClause != null) sb.Append(" ORDER BY ").Append(string.Join(", ", s.OrderByClause.OrderByElements.Select(o => Order(o, sc, cols))));
        ScalarExpression percent = null;
        // TOP ... PERCENT is allowed only on the outermost query, where Percent is handed back for
        // the caller to apply. Nested queries reject it, whereas SQL Server accepts it there.
        if (s.TopRowFilter != null)
        {
            if (!s.TopRowFilter.Percent) sb.Append(" LIMIT ").Append(X(s.TopRowFilter.Expression, sc).S);
            else if (top) percent = s.TopRowFilter.Expression;
            else throw NotSup(s.TopRowFilter);
        }
        if (s.OffsetClause != null)
            sb.Append(" LIMIT ").Append(s.OffsetClause.FetchExpression == null ? "-1" : X(s.OffsetClause.FetchExpression, sc).S).Append(" OFFSET ").Append(X(s.OffsetClause.OffsetExpression, sc).S);
        return new Q { S = sb.ToString(), Cols = cols, Percent = percent, Assign = assign };
    }

    string TRef(TableReference t, Scope sc)
    {
        switch (t)
        {
            case NamedTableReference n:
            {
                string bn = n.SchemaObject.BaseIdentifier.Value, alias = n.Alias?.Value ?? bn;
                if (n.SchemaObject.Count == 1 && ctes.TryGetValue(bn, out var cc))
                {
                    sc.Srcs.Add(new Src { Alias = alias, Emit = alias, Cols = cc });
                    return Qt(bn) + " AS " + Qt(alias);
                }
                var o = Find(n.SchemaObject);
                sc.Srcs.Add(new Src { Alias = alias, Emit = alias, Cols = o.OCs });
                return Qt(o.Name) + " AS " + Qt(alias);
            }
            case QueryDerivedTable d:
            {
                var q = Query(d.QueryExpression, sc.Up);
                string sql = q.S; var cols = q.Cols;
                if (d.Columns.Count > 0)
                {
                    sql = "SELECT " + string.Join(", ", cols.Select((c, i) => Qt(c.Sql) + " AS " + Qt(d.Columns[i].Value))) + " FROM (" + sql + ")";
                    cols = cols.Select((c, i) => new OC(d.Columns[i].Value, c.T)).ToList();
                }
                sc.Srcs.Add(new Src { Alias = d.Alias.Value, Emit = d.Alias.Value, Cols = cols });
                return "(" + sql + ") AS " + Qt(d.Alias.Value);
            }
            case QualifiedJoin j:
            {
                string l = TRef(j.FirstTableReference, sc), r = TRef(j.SecondTableReference, sc);
                string kw = j.QualifiedJoinType switch
                {
                    QualifiedJoinType.Inner => "JOIN", QualifiedJoinType.LeftOuter => "LEFT JOIN",
                    QualifiedJoinType.RightOuter => "RIGHT JOIN", _ => "FULL JOIN"
                };
                return $"{l} {kw} {r} ON {B(j.SearchCondition, sc)}";
            }
            case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                return TRef(u.FirstTableReference, sc) + " CROSS JOIN " + TRef(u.SecondTableReference, sc);
            case JoinParenthesisTableReference p: return "(" + TRef(p.Join, sc) + ")";
        }
        throw NotSup(t);
    }

    // ---------- data modification ----------
    (Obj o, string alias, Scope sc) Target(TableReference t)
    {
        var n = t as NamedTableReference ?? throw NotSup(t);
        var o = Find(n.SchemaObject, true);
        string alias = n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value;
        var sc = new Scope(null);
        sc.Srcs.Add(new Src { Alias = alias, Emit = alias, Cols = o.OCs });
        return (o, alias, sc);
    }

    ColDef Column(Obj o, ColumnReferenceExpression c) =>
        o.Col(c.MultiPartIdentifier.Identifiers[^1].Value) ?? throw new SqlError(207, $"Invalid column name '{c.MultiPartIdentifier.Identifiers[^1].Value}'.");

    public string DefaultSql(ColDef c, bool forDdl = false)
    {
        if (c.Default == null) return "NULL";
        var x = Store(X(Engine.ParseExpr(c.Default), new Scope(null)), c.T);
        return forDdl ? x.S : "(" + x.S + ")";
    }

    public Plan Insert(InsertSpecification ins, WithCtesAndXmlNamespaces w)
    {
        string with = Ctes(w);
        var (o, _, _) = Target(ins.Target);
        var cols = ins.Columns.Count > 0 ? ins.Columns.Select(c => Column(o, c)).ToList() : o.Cols.Where(c => !c.Ident && c.Computed == null).ToList();
        var computed = cols.FirstOrDefault(c => c.Computed != null);
        if (computed != null) throw Computed(computed);
        var id = o.Cols.FirstOrDefault(c => c.Ident);
        if (id != null && cols.Contains(id) && !ss.IdentInsert.Contains(o.Name))
            throw new SqlError(544, $"Cannot insert explicit value for identity column in table '{o.Name}' when IDENTITY_INSERT is set to OFF.", 16, true);
        var p = new Plan { Kind = "INSERT", Cmd = 0xC3, Obj = o, SrcCols = cols };
        string head = $"INSERT INTO {Qt(o.Name)} (" + string.Join(", ", cols.Select(c => Qt(c.Name))) + ")";
        switch (ins.InsertSource)
        {
            case ValuesInsertSource v when v.IsDefaultValues: p.Sql = $"INSERT INTO {Qt(o.Name)} DEFAULT VALUES"; break;
            case ValuesInsertSource v:
            {
                var sc = new Scope(null);
                var rows = v.RowValues.Select(r =>
                {
                    if (r.ColumnValues.Count != cols.Count)
                        throw new SqlError(r.ColumnValues.Count > cols.Count ? 110 : 109, "There are " + (r.ColumnValues.Count > cols.Count ? "fewer" : "more") + " columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                    return "(" + string.Join(", ", r.ColumnValues.Select((x, i) => x is DefaultLiteral ? DefaultSql(cols[i]) : Store(X(x, sc), cols[i].T).S)) + ")";
                }).ToList();
                p.Sql = head + " VALUES " + string.Join(", ", rows);
                p.Source = "VALUES " + string.Join(", ", rows);
                break;
            }
            case SelectInsertSource s:
            {
                var q = Query(s.Select, null);
                if (q.Cols.Count != cols.Count)
                    throw new SqlError(q.Cols.Count < cols.Count ? 120 : 121, $"The select list for the INSERT statement contains {(q.Cols.Count < cols.Count ? "fewer" : "more")} items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                var conv = q.Cols.Select((c, i) => Store(new E("c" + i, c.T), cols[i].T).S).ToList();
                string cte = (with == "" ? "WITH " : with.TrimEnd() + ", ") + $"_src({string.Join(",", cols.Select((_, i) => "c" + i))}) AS ({q.S}) ";
                string sel = "SELECT " + string.Join(", ", conv) + " FROM _src";
                p.Sql = conv.Select((c, i) => c == "c" + i).All(b => b) ? with + head + " " + q.S : cte + head + " " + sel;
                p.Source = cte + sel;
                break;
            }
            default: throw NotSup(ins.InsertSource);
        }
        return p;
    }

    static SqlError Computed(ColDef c) => new(271, $"The column \"{c.Name}\" cannot be modified because it is either a computed column or is the result of a UNION operator.");

    public Plan Update(UpdateSpecification u)
    {
        // UPDATE with a FROM clause is rejected here. SQL Server supports joined updates.
        if (u.FromClause != null) throw NotSup(u.FromClause);
        var (o, alias, sc) = Target(u.Target);
        var newVals = new Dictionary<ColDef, string>();
        foreach (var set in u.SetClauses)
        {
            if (set is not AssignmentSetClause a || a.Column == null) throw NotSup(set);
            var c = Column(o, a.Column);
            if (c.Ident) throw new SqlError(8102, $"Cannot update identity column '{c.Name}'.");
            if (c.Computed != null) throw Computed(c);
            var v = X(a.NewValue, sc);
            if (a.AssignmentKind is AssignmentKind.AddEquals or AssignmentKind.SubtractEquals)
            {
                var cur = new E(Qt(alias) + "." + Qt(c.Name), c.T);
                v = a.AssignmentKind == AssignmentKind.AddEquals && c.T.IsStr ? new E($"({cur.S} || {v.S})", c.T)
                    : new E($"({cur.S} {(a.AssignmentKind == AssignmentKind.AddEquals ? "+" : "-")} {Coerce(v, c.T).S})", c.T);
            }
            else if (a.AssignmentKind != AssignmentKind.Equals) throw NotSup(set);
            newVals[c] = Store(v, c.T).S;
        }
        string where = Where(u.WhereClause, u.TopRowFilter, o, alias, sc);
        return new Plan
        {
            Kind = "UPDATE", Cmd = 0xC5, Obj = o, Alias = alias, Where = where, SrcCols = o.Cols,
            Sql = $"UPDATE {Qt(o.Name)} AS {Qt(alias)} SET " + string.Join(", ", newVals.Select(kv => Qt(kv.Key.Name) + " = " + kv.Value)) + where,
            Source = "SELECT " + string.Join(", ", o.Cols.Select(c => newVals.TryGetValue(c, out var nv) ? nv : Qt(alias) + "." + Qt(c.Name))) + $", {Qt(alias)}.rowid FROM {Qt(o.Name)} AS {Qt(alias)}{where}"
        };
    }

    public Plan Delete(DeleteSpecification d)
    {
        // DELETE with a second FROM clause is rejected here. SQL Server supports joined deletes.
        if (d.FromClause != null) throw NotSup(d.FromClause);
        var (o, alias, sc) = Target(d.Target);
        string where = Where(d.WhereClause, d.TopRowFilter, o, alias, sc);
        return new Plan { Kind = "DELETE", Cmd = 0xC4, Obj = o, Alias = alias, Where = where, Sql = $"DELETE FROM {Qt(o.Name)} AS {Qt(alias)}{where}" };
    }

    string Where(WhereClause w, TopRowFilter top, Obj o, string alias, Scope sc)
    {
        if (w?.Cursor != null) throw NotSup(w);
        string where = w == null ? "" : " WHERE " + B(w.SearchCondition, sc);
        if (top == null) return where;
        // TOP ... PERCENT on UPDATE or DELETE is rejected here. SQL Server supports it.
        if (top.Percent) throw NotSup(top);
        return $" WHERE rowid IN (SELECT rowid FROM {Qt(o.Name)} AS {Qt(alias)}{where} LIMIT {X(top.Expression, sc).S})";
    }

    // expressions inside a table definition (CHECK, filtered index): columns unqualified
    /// <summary>A computed column's expression over the table's other columns.</summary>
    public E TableExpr(Obj o, ScalarExpression e)
    {
        var sc = new Scope(null);
        sc.Srcs.Add(new Src { Alias = o.Name, Emit = "", Cols = o.Cols.Where(c => c.Computed == null).Select(c => new OC(c.Name, c.T)).ToList() });
        return X(e, sc);
    }

    public string TableBool(Obj o, BooleanExpression b)
    {
        var sc = new Scope(null);
        sc.Srcs.Add(new Src { Alias = o.Name, Emit = "", Cols = o.OCs });
        return B(b, sc);
    }
}
