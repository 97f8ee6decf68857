// Stands in for SQL Server's data types, implicit/explicit conversions and built-in functions (run inside SQLite).
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer;

/// <summary>
/// Models SQL Server types as TT records parsed from type names, and converts values stored in
/// SQLite between them through Cv.To. Cv.To brings most values to one storage form per type (long,
/// double, string or byte[]) and raises SqlError with SQL Server error numbers when a conversion
/// fails. Fn.Register installs T-SQL built-ins on a connection as tsql_* SQLite functions plus a
/// TSQL collation, wrapping each so that conversion exceptions become SqlError and are recorded in
/// the thread-static Last.
/// </summary>
enum K { Null, Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Money, Float, Real, Date, Time, SmallDateTime, DateTime, DateTime2, DateTimeOffset, Char, VarChar, NChar, NVarChar, Text, NText, Binary, VarBinary, Image, Guid, Variant }

sealed record TT(K K, int Len = 0, int P = 0, int S = 0)
{
    public static readonly TT Null = new(K.Null), Bit = new(K.Bit), Int = new(K.Int), BigInt = new(K.BigInt), Float = new(K.Float),
        DateTime = new(K.DateTime), Date = new(K.Date), Time = new(K.Time, 0, 16, 7), Guid = new(K.Guid), Variant = new(K.Variant),
        NVarMax = new(K.NVarChar, -1), VarBinMax = new(K.VarBinary, -1), Sysname = new(K.NVarChar, 128), Ident = new(K.Decimal, 0, 38, 0);
    public static TT Dec(int p, int s) => new(K.Decimal, 0, Math.Min(38, Math.Max(p, 1)), Math.Max(0, s));
    public static TT NVar(int n) => new(K.NVarChar, n);
    public bool IsStr => K is K.Char or K.VarChar or K.NChar or K.NVarChar or K.Text or K.NText;
    public bool IsUni => K is K.NChar or K.NVarChar or K.NText;
    public bool IsInt => K is K.TinyInt or K.SmallInt or K.Int or K.BigInt;
    public bool IsNum => IsInt || K is K.Decimal or K.Money or K.Float or K.Real;
    public bool IsDate => K is K.Date or K.Time or K.SmallDateTime or K.DateTime or K.DateTime2 or K.DateTimeOffset;
    public bool IsBin => K is K.Binary or K.VarBinary or K.Image;
    public bool IsNull => K == K.Null;
    // data type precedence: the higher one wins an implicit conversion
    public int Rank => K switch
    {
        K.Variant => 100, K.DateTimeOffset => 30, K.DateTime2 => 29, K.DateTime => 28, K.SmallDateTime => 27, K.Date => 26, K.Time => 25,
        K.Float => 24, K.Real => 23, K.Decimal => 22, K.Money => 21, K.BigInt => 20, K.Int => 19, K.SmallInt => 18, K.TinyInt => 17,
        K.Bit => 16, K.NText => 15, K.Text => 14, K.Image => 13, K.Guid => 12, K.NVarChar => 11, K.NChar => 10, K.VarChar => 9,
        K.Char => 8, K.VarBinary => 7, K.Binary => 6, _ => 0
    };
    // exact numeric shape as decimal(p,s) for result-type arithmetic
    public (int p, int s) PS => K switch
    {
        K.Decimal => (P, S), K.Money => (19, 4), K.BigInt => (19, 0), K.Int => (10, 0), K.SmallInt => (5, 0), K.TinyInt => (3, 0), K.Bit => (1, 0), _ => (18, 0)
    };
    public override string ToString()
    {
        string n = K.ToString().ToLowerInvariant();
        return K switch
        {
            K.Decimal => $"decimal({P},{S})",
            K.Char or K.VarChar or K.NChar or K.NVarChar or K.Binary or K.VarBinary => n + "(" + (Len < 0 ? "max" : Len.ToString()) + ")",
            K.Guid => "uniqueidentifier", K.Variant => "sql_variant",
            _ => n
        };
    }
    static readonly ConcurrentDictionary<string, TT> cache = new(StringComparer.OrdinalIgnoreCase);
    public static TT Parse(string s) => cache.GetOrAdd(s, x =>
    {
        var m = Regex.Match(x.Trim(), @"^\[?(\w+)\]?\s*(?:\(\s*(max|\d+)\s*(?:,\s*(\d+))?\s*\))?$", RegexOptions.IgnoreCase);
        // A type name that does not match this shape gives sql_variant in this stub, where SQL
        // Server rejects the statement with an error.
        if (!m.Success) return Variant;
        int? a = m.Groups[2].Success ? (m.Groups[2].Value.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(m.Groups[2].Value)) : null;
        int? b = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : null;
        // The default length passed here is always 1, the default for declarations; SQL Server
        // uses 30 for char, varchar, nchar, nvarchar, binary and varbinary written without a
        // length inside CAST or CONVERT, so such casts truncate much shorter here.
        return Of(m.Groups[1].Value, a, b, 1) ?? Variant;
    });
    /// <summary>
    /// smallmoney becomes plain money here, so it keeps neither the smallmoney name nor its
    /// narrower range, unlike SQL Server. xml becomes ntext, with none of the XML type's
    /// well-formedness checks.
    /// </summary>
    public static TT Of(string name, int? a, int? b, int dflt) => name.ToLowerInvariant() switch
    {
        "bit" => Bit, "tinyint" => new(K.TinyInt), "smallint" => new(K.SmallInt), "int" or "integer" => Int, "bigint" => BigInt,
        "decimal" or "numeric" or "dec" => Dec(a ?? 18, b ?? 0), "money" => new(K.Money), "smallmoney" => new(K.Money),
        "float" => a is > 0 and <= 24 ? new(K.Real) : Float, "real" => new(K.Real),
        "date" => Date, "time" => Time, "datetime" => DateTime, "smalldatetime" => new(K.SmallDateTime), "datetime2" => new(K.DateTime2),
        "datetimeoffset" => new(K.DateTimeOffset),
        "char" => new(K.Char, a ?? dflt), "varchar" => new(K.VarChar, a ?? dflt), "nchar" => new(K.NChar, a ?? dflt),
        "nvarchar" => new(K.NVarChar, a ?? dflt), "sysname" => Sysname, "text" => new(K.Text, -1), "ntext" => new(K.NText, -1), "xml" => new(K.NText, -1),
        "binary" => new(K.Binary, a ?? dflt), "varbinary" => new(K.VarBinary, a ?? dflt), "image" => new(K.Image, -1),
        "timestamp" or "rowversion" => new(K.Binary, 8), "uniqueidentifier" => Guid, "sql_variant" => Variant,
        _ => null
    };
    // SQLite column affinity used for storage
    public string Affinity => IsInt || K == K.Bit ? "INTEGER" : K is K.Decimal or K.Money ? "NUMERIC" : K is K.Float or K.Real ? "REAL" : IsBin ? "BLOB" : "TEXT";
}

sealed class SqlError : Exception
{
    public int Num; public byte Cls; public byte State = 1; public bool StmtOnly; public int Line; public string Proc = "";
    public SqlError(int num, string msg, byte cls = 16, bool stmtOnly = false) : base(msg) { Num = num; Cls = cls; StmtOnly = stmtOnly; }
}

static class Cv
{
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public static readonly DateTime Base = new(1900, 1, 1);
    static readonly Regex colonMs = new(@"(\d{1,2}:\d{2}:\d{2}):(\d{1,7})\s*$", RegexOptions.Compiled);
    static readonly string[] exact = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyyMMdd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy/MM/dd HH:mm:ss.FFFFFFF", "yyyy/MM/dd" };
    static readonly string[] timeOnly = { "HH:mm:ss.FFFFFFF", "HH:mm", "h:mm:ss tt", "h:mm tt", "h:mmtt" };

    static string Name(TT t) => t == null || t.IsNull ? "varchar" : t.K.ToString().ToLowerInvariant().Replace("guid", "uniqueidentifier");

    public static bool TryDate(string s, out DateTime d)
    {
        s = s.Trim();
        if (s.Length == 0) { d = Base; return true; }
        s = colonMs.Replace(s, "$1.$2");
        if (DateTime.TryParseExact(s, exact, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
        if (DateTime.TryParseExact(s, timeOnly, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d)) { d = Base + d.TimeOfDay; return true; }
        if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d))
        {
            if (d.Date == DateTime.MinValue && !Regex.IsMatch(s, @"\b0*1[/-]0*1[/-]0*1\b")) d = Base + d.TimeOfDay;
            return true;
        }
        if (DateTimeOffset.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out var o)) { d = o.DateTime; return true; }
        return false;
    }

    // any stored/received value -> DateTime (lenient; throws 241 on garbage)
    public static DateTime ToDT(object v)
    {
        switch (v)
        {
            case DateTime d: return d;
            case string s: if (TryDate(s, out var d2)) return d2; throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            case long l: return Base.AddDays(l);
            case double f: return Base.AddDays(f);
            case TimeSpan ts: return Base + ts;
        }
        throw new SqlError(206, "Operand type clash: " + v.GetType().Name + " is incompatible with datetime");
    }

    public static DateTime Round300(DateTime d)
    {
        long n = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond, MidpointRounding.AwayFromZero);
        return d.Date.AddTicks((long)Math.Round(n * (double)TimeSpan.TicksPerSecond / 300 / 10000) * 10000);
    }

    public static string FmtDate(DateTime d, K k) => k switch
    {
        K.Date => d.ToString("yyyy-MM-dd", Inv),
        K.Time => d.ToString("HH:mm:ss.fffffff", Inv),
        K.DateTime2 or K.DateTimeOffset => d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", Inv),
        K.SmallDateTime => new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0).AddMinutes(d.Second >= 30 ? 1 : 0).ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
        _ => Round300(d).ToString("yyyy-MM-dd HH:mm:ss.fff", Inv)
    };

    static string Style(DateTime d, int style, K src)
    {
        // Styles 126 and 127 always print three millisecond digits here; SQL Server leaves out the
        // fraction when the milliseconds are zero, and adds a zone designator for 127.
        string f = style switch
        {
            1 => "MM/dd/yy", 101 => "MM/dd/yyyy", 2 => "yy.MM.dd", 102 => "yyyy.MM.dd", 3 => "dd/MM/yy", 103 => "dd/MM/yyyy",
            4 => "dd.MM.yy", 104 => "dd.MM.yyyy", 5 => "dd-MM-yy", 105 => "dd-MM-yyyy", 6 => "dd MMM yy", 106 => "dd MMM yyyy",
            7 => "MMM dd, yy", 107 => "MMM dd, yyyy", 8 or 108 or 24 => "HH:mm:ss", 10 => "MM-dd-yy", 110 => "MM-dd-yyyy",
            11 => "yy/MM/dd", 111 => "yyyy/MM/dd", 12 => "yyMMdd", 112 => "yyyyMMdd", 13 or 113 => "dd MMM yyyy HH:mm:ss:fff",
            14 or 114 => "HH:mm:ss:fff", 20 or 120 => "yyyy-MM-dd HH:mm:ss", 21 or 121 => "yyyy-MM-dd HH:mm:ss.fff", 23 => "yyyy-MM-dd",
            126 or 127 => "yyyy-MM-ddTHH:mm:ss.fff", _ => null
        };
        if (f != null) return d.ToString(f, Inv);
        if (style < 0 && src is K.Date or K.Time or K.DateTime2 or K.DateTimeOffset) return FmtDate(d, src);
        // Any style not listed above falls through to the default mon dd yyyy hh:miAM layout. This
        // includes styles SQL Server defines with their own layouts, such as 22 or 130, and
        // numbers SQL Server rejects with an invalid-style error.
        string s = d.ToString("MMM", Inv) + " " + d.Day.ToString().PadLeft(2) + " " + d.Year + " " + (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString().PadLeft(2) + ":" + d.ToString("mm", Inv);
        return style is 9 or 109 ? s + d.ToString(":ss:fffffff", Inv) + d.ToString("tt", Inv) : s + d.ToString("tt", Inv);
    }

    public static string FloatStr(double d)
    {
        if (d == 0) return "0";
        int e = (int)Math.Floor(Math.Log10(Math.Abs(d)));
        if (e >= -4 && e < 6) return d.ToString("G6", Inv);
        return d.ToString("0.#####e+000", Inv);
    }

    static decimal Dec(object v) => v switch { long l => l, double f => (decimal)f, _ => decimal.Parse(v.ToString(), Inv) };

    public static string Str(object v, TT src, int style = -1)
    {
        switch (v)
        {
            case string s:
                if (src != null && src.IsDate && TryDate(s, out var d)) return Style(d, style, src.K);
                return s;
            case long l:
                if (src?.K is K.Decimal) return ((decimal)l).ToString("F" + src.S, Inv);
                if (src?.K is K.Money) return ((decimal)l).ToString(style == 1 ? "#,0.00" : "F2", Inv);
                if (src?.K is K.Float or K.Real) return FloatStr(l);
                return l.ToString(Inv);
            case double f:
                if (src?.K is K.Decimal) return Math.Round((decimal)f, src.S, MidpointRounding.AwayFromZero).ToString("F" + src.S, Inv);
                if (src?.K is K.Money) return Math.Round((decimal)f, 2, MidpointRounding.AwayFromZero).ToString(style == 1 ? "#,0.00" : "F2", Inv);
                if (src == null || src.IsDate || src.IsStr || src.K is K.Variant or K.Null) return ((decimal)f).ToString(Inv);
                return FloatStr(f);
            case byte[] b: return src != null && src.IsUni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            case DateTime dt: return Style(dt, style, src?.K ?? K.DateTime);
        }
        return Convert.ToString(v, Inv);
    }

    static long ParseInt(string s, TT t, TT src)
    {
        s = s.Trim();
        if (s.Length == 0) return 0;
        if (long.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, Inv, out var l)) return l;
        throw new SqlError(245, $"Conversion failed when converting the {Name(src)} value '{s}' to data type {Name(t)}.");
    }

    static object Range(long l, TT t)
    {
        var (lo, hi) = t.K switch { K.TinyInt => (0L, 255L), K.SmallInt => (-32768L, 32767L), K.Int => (int.MinValue, (long)int.MaxValue), _ => (long.MinValue, long.MaxValue) };
        if (l < lo || l > hi) throw new SqlError(8115, $"Arithmetic overflow error converting expression to data type {Name(t)}.");
        return l;
    }

    // SQLite value -> SQLite value in the canonical storage form of type t. assign=true: storing into a column (truncation is an error).
    public static object To(object v, TT t, TT src, int style = -1, bool assign = false)
    {
        if (v == null || v is DBNull) return null;
        if (t == null || t.K is K.Variant or K.Null) return v;
        src ??= v is string ? TT.NVarMax : v is byte[] ? TT.VarBinMax : v is double ? TT.Float : TT.BigInt;
        if (v is bool bo) v = bo ? 1L : 0L;
        if (v is int i32) v = (long)i32;
        if (v is decimal dm) v = (double)dm;
        if (v is DateTime dtv) v = FmtDate(dtv, K.DateTime2);
        if (v is TimeSpan tsv) v = FmtDate(Base + tsv, K.Time);
        if (v is Guid gv) v = gv.ToString("D").ToUpperInvariant();
        switch (t.K)
        {
            case K.Bit:
                if (v is long l0) return l0 != 0 ? 1L : 0L;
                if (v is double d0) return d0 != 0 ? 1L : 0L;
                if (v is string s0)
                {
                    s0 = s0.Trim();
                    if (s0.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                    if (s0.Equals("false", StringComparison.OrdinalIgnoreCase) || s0.Length == 0) return 0L;
                    if (double.TryParse(s0, NumberStyles.Float, Inv, out var d1)) return d1 != 0 ? 1L : 0L;
                    throw new SqlError(245, $"Conversion failed when converting the {Name(src)} value '{s0}' to data type bit.");
                }
                break;
            case K.TinyInt or K.SmallInt or K.Int or K.BigInt:
                if (v is long l1) return Range(l1, t);
                if (v is double d2) return Range((long)Math.Truncate(d2), t);
                if (v is string s1)
                {
                    if (src.IsDate) return (long)Math.Round((ToDT(s1) - Base).TotalDays);
                    if (src.K is K.Decimal or K.Money or K.Float or K.Real && double.TryParse(s1, NumberStyles.Float, Inv, out var d3)) return Range((long)Math.Truncate(d3), t);
                    return Range(ParseInt(s1, t, src), t);
                }
                break;
            case K.Decimal or K.Money:
            {
                int sc = t.K == K.Money ? 4 : t.S;
                decimal m;
                if (v is long l2) m = l2;
                else if (v is double d4) m = (decimal)d4;
                else if (v is string s2)
                {
                    s2 = s2.Trim();
                    if (src.IsDate) m = (decimal)(ToDT(s2) - Base).TotalDays;
                    else if (s2.Length == 0 && t.K == K.Money) m = 0; // '' is 0 as money (as for int and float), an error as numeric
                    else if (!decimal.TryParse(s2, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | (t.K == K.Money ? NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol : 0), Inv, out m)
                        && !(src.K is K.Float or K.Real && decimal.TryParse(s2, NumberStyles.Float, Inv, out m)))
                        throw new SqlError(8114, $"Error converting data type {Name(src)} to {(t.K == K.Money ? "money" : "numeric")}.");
                }
                else break;
                m = Math.Round(m, sc, MidpointRounding.AwayFromZero);
                if (t.K == K.Decimal && Math.Abs(m) >= (decimal)Math.Pow(10, Math.Min(28, t.P - t.S)))
                    throw new SqlError(8115, "Arithmetic overflow error converting " + Name(src) + " to data type numeric.");
                if (m == Math.Truncate(m) && Math.Abs(m) < long.MaxValue) return (long)m;
                return (double)m;
            }
            case K.Float or K.Real:
                if (v is long l3) return (double)l3;
                if (v is double) return v;
                if (v is string s3)
                {
                    s3 = s3.Trim();
                    if (s3.Length == 0) return 0.0;
                    if (src.IsDate) return (ToDT(s3) - Base).TotalDays;
                    if (double.TryParse(s3, NumberStyles.Float, Inv, out var d5)) return d5;
                    throw new SqlError(8114, $"Error converting data type {Name(src)} to float.");
                }
                break;
            case K.Date or K.Time or K.SmallDateTime or K.DateTime or K.DateTime2 or K.DateTimeOffset:
                if (v is string or long or double) return FmtDate(ToDT(v), t.K);
                break;
            case K.Char or K.VarChar or K.NChar or K.NVarChar or K.Text or K.NText:
            {
                string s = Str(v, src, style);
                if (t.Len > 0 && s.Length > t.Len)
                {
                    if (!assign) return s.Substring(0, t.Len);
                    string tr = s.TrimEnd(' ');
                    if (tr.Length > t.Len) throw new SqlError(8152, "String or binary data would be truncated.", 16, true);
                    return tr;
                }
                return s;
            }
            case K.Binary or K.VarBinary or K.Image:
            {
                byte[] b = v switch
                {
                    byte[] bb => bb, string s => src.IsUni ? Encoding.Unicode.GetBytes(s) : Encoding.Latin1.GetBytes(s),
                    long l4 => t.Len is > 0 and < 8 ? BitConverter.GetBytes((int)l4).Reverse().ToArray() : BitConverter.GetBytes(l4).Reverse().ToArray(),
                    _ => null
                };
                if (b == null) break;
                if (t.Len > 0 && b.Length > t.Len)
                {
                    if (assign) throw new SqlError(8152, "String or binary data would be truncated.", 16, true);
                    b = b[..t.Len];
                }
                return b;
            }
            case K.Guid:
                if (v is string s4 && System.Guid.TryParse(s4.Trim(), out var g)) return g.ToString("D").ToUpperInvariant();
                if (v is byte[] { Length: 16 } gb) return new Guid(gb).ToString("D").ToUpperInvariant();
                throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
        }
        throw new SqlError(529, $"Explicit conversion from data type {Name(src)} to {Name(t)} is not allowed.");
    }

    // canonical SQLite value -> .NET value for the wire
    public static object Net(object v, TT t)
    {
        v = To(v, t, null);
        if (v == null) return null;
        switch (t.K)
        {
            case K.Bit: return (long)v != 0;
            case K.Decimal or K.Money: return Math.Round(Dec(v), t.K == K.Money ? 4 : t.S, MidpointRounding.AwayFromZero);
            case K.Float or K.Real: return Convert.ToDouble(v, Inv);
            case K.Time: return ToDT(v).TimeOfDay;
            case K.Date or K.SmallDateTime or K.DateTime or K.DateTime2 or K.DateTimeOffset: return ToDT(v);
            case K.Guid: return System.Guid.Parse((string)v);
        }
        return v;
    }

    // values for the message "The duplicate key value is (...)."
    public static string Show(object v, TT t) => v == null || v is DBNull ? "<NULL>" : Str(To(v, t, null), t, t.IsDate ? 121 : -1);

    /// <summary>
    /// week and weekday always treat Sunday as the first day, for example a Sunday gives weekday 1.
    /// SQL Server gives this only when DATEFIRST is 7 and shifts both parts with the DATEFIRST
    /// setting; this stub takes no such setting.
    /// </summary>
    public static int DatePart(string p, DateTime d) => Part(p) switch
    {
        "year" => d.Year, "quarter" => (d.Month + 2) / 3, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
        "week" => (d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1, "weekday" => (int)d.DayOfWeek + 1,
        "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, "millisecond" => d.Millisecond,
        "microsecond" => (int)(d.Ticks % TimeSpan.TicksPerSecond / 10), "nanosecond" => (int)(d.Ticks % TimeSpan.TicksPerSecond * 100),
        var x => throw new SqlError(155, $"'{x}' is not a recognized datepart option.")
    };

    public static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", "mcs" or "microsecond" => "microsecond",
        "ns" or "nanosecond" => "nanosecond", var x => x
    };

    public static DateTime DateAdd(string p, long n, DateTime d) => Part(p) switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths((int)n * 3), "month" => d.AddMonths((int)n),
        "dayofyear" or "day" or "weekday" => d.AddDays(n), "week" => d.AddDays(7 * n), "hour" => d.AddHours(n),
        "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n), "millisecond" => d.AddMilliseconds(n),
        "microsecond" => d.AddTicks(n * 10), "nanosecond" => d.AddTicks(n / 100),
        var x => throw new SqlError(155, $"'{x}' is not a recognized dateadd option.")
    };

    // DATEDIFF counts crossed boundaries
    public static long DateDiff(string p, DateTime a, DateTime b)
    {
        long Tk(DateTime x, long unit) => (long)Math.Floor(x.Ticks / (double)unit);
        // microsecond and nanosecond use the plain tick difference rather than crossed boundaries.
        // Two times 0.5 µs apart on either side of a microsecond boundary give 0 here, where SQL
        // Server counts 1. The result is also a long with no int overflow error, unlike SQL
        // Server's DATEDIFF.
        return Part(p) switch
        {
            "year" => b.Year - a.Year, "quarter" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
            "month" => (b.Year - a.Year) * 12 + b.Month - a.Month,
            "dayofyear" or "day" or "weekday" => (long)(b.Date - a.Date).TotalDays,
            "week" => ((long)(b.Date - a.Date).TotalDays + (int)a.DayOfWeek - (int)b.DayOfWeek) / 7,
            "hour" => Tk(b, TimeSpan.TicksPerHour) - Tk(a, TimeSpan.TicksPerHour),
            "minute" => Tk(b, TimeSpan.TicksPerMinute) - Tk(a, TimeSpan.TicksPerMinute),
            "second" => Tk(b, TimeSpan.TicksPerSecond) - Tk(a, TimeSpan.TicksPerSecond),
            "millisecond" => Tk(b, TimeSpan.TicksPerMillisecond) - Tk(a, TimeSpan.TicksPerMillisecond),
            "microsecond" => (b.Ticks - a.Ticks) / 10, "nanosecond" => (b.Ticks - a.Ticks) * 100,
            var x => throw new SqlError(155, $"'{x}' is not a recognized datediff option.")
        };
    }

    static readonly ConcurrentDictionary<string, Regex> likeCache = new();
    public static bool Like(string s, string pat, string esc)
    {
        var rx = likeCache.GetOrAdd(pat + "\u0001" + esc, _ =>
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < pat.Length; i++)
            {
                char c = pat[i];
                if (esc != null && esc.Length > 0 && c == esc[0] && i + 1 < pat.Length) { sb.Append(Regex.Escape(pat[++i].ToString())); continue; }
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[')
                {
                    int j = pat.IndexOf(']', i + 1);
                    if (j < 0) { sb.Append("\\["); continue; }
                    string cls = pat.Substring(i + 1, j - i - 1);
                    sb.Append('[').Append(cls.StartsWith('^') ? "^" + cls[1..].Replace("\\", "\\\\") : cls.Replace("\\", "\\\\")).Append(']');
                    i = j;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        });
        return rx.IsMatch(s);
    }

    // case-insensitive, trailing-space-insensitive comparison (SQL_Latin1_General_CP1_CI_AS, approximately)
    public static int Collate(string a, string b) => a.AsSpan().TrimEnd(' ').CompareTo(b.AsSpan().TrimEnd(' '), StringComparison.OrdinalIgnoreCase);
}

// The T-SQL built-in functions, registered on each SQLite connection as tsql_*.
static class Fn
{
    [ThreadStatic] public static SqlError Last;
    static readonly Random rnd = new();

    static object N(object v) => v is DBNull ? null : v;
    static string S(object v) => v == null || v is DBNull ? null : Cv.Str(v, null);
    static long L(object v) => v switch { long l => l, double d => (long)d, string s => long.Parse(s.Trim(), Cv.Inv), _ => 0 };
    static object R(object v) => v ?? DBNull.Value;

    public static void Register(SqliteConnection c, Func<DateTime> now)
    {
        void F(string name, Func<object[], object> f, bool det = true) => c.CreateFunction<object>("tsql_" + name, a =>
        {
            try { for (int i = 0; i < a.Length; i++) a[i] = N(a[i]); return R(f(a)); }
            catch (SqlError e) { Last = e; throw; }
            catch (Exception e) when (e is FormatException or OverflowException or ArgumentException) { Last = new SqlError(8114, "Error converting data type: " + e.Message); throw Last; }
        }, det);
        c.CreateCollation("TSQL", Cv.Collate);
        F("cast", a => Cv.To(a[0], TT.Parse((string)a[1]), a[3] is string st ? TT.Parse(st) : null, a[2] == null ? -1 : (int)L(a[2]), a.Length > 4 && L(a[4]) == 1));
        F("like", a => a[0] == null || a[1] == null ? null : Cv.Like(S(a[0]), S(a[1]), S(a.Length > 2 ? a[2] : null)) ? 1L : 0L);
        F("now", a => Cv.FmtDate(now(), a.Length > 0 ? K.DateTime2 : K.DateTime), false);
        F("utcnow", a => Cv.FmtDate(DateTime.UtcNow, K.DateTime), false);
        F("newid", a => Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
        // Any seed argument is ignored, so RAND(seed) is not repeatable here, unlike SQL Server,
        // where the same seed gives the same value.
        F("rand", a => rnd.NextDouble(), false);
        F("datediff", a => a[1] == null || a[2] == null ? null : Cv.DateDiff((string)a[0], Cv.ToDT(a[1]), Cv.ToDT(a[2])));
        F("dateadd", a => a[1] == null || a[2] == null ? null : Cv.FmtDate(Cv.DateAdd((string)a[0], L(a[1]), Cv.ToDT(a[2])), Enum.Parse<K>((string)a[3])));
        F("datepart", a => a[1] == null ? null : (long)Cv.DatePart((string)a[0], Cv.ToDT(a[1])));
        F("datename", a =>
        {
            if (a[1] == null) return null;
            var d = Cv.ToDT(a[1]);
            return Cv.Part((string)a[0]) switch { "weekday" => d.DayOfWeek.ToString(), "month" => d.ToString("MMMM", Cv.Inv), var p => Cv.DatePart(p, d).ToString() };
        });
        F("isnumeric", a => a[0] is long or double || a[0] is string s && s.Trim().Length > 0 && double.TryParse(s.Trim(), NumberStyles.Any, Cv.Inv, out _) ? 1L : 0L);
        // A negative length gives an empty string here, and RIGHT below does the same; SQL Server
        // raises an invalid-length error for LEFT and RIGHT.
        F("left", a => a[0] == null || a[1] == null ? null : S(a[0]) is var s && L(a[1]) >= s.Length ? s : s.Substring(0, (int)Math.Max(0, L(a[1]))));
        F("right", a => a[0] == null || a[1] == null ? null : S(a[0]) is var s && L(a[1]) >= s.Length ? s : s.Substring(s.Length - (int)Math.Max(0, L(a[1]))));
        F("substring", a =>
        {
            if (a[0] == null || a[1] == null || a[2] == null) return null;
            if (a[0] is byte[] bb) { long bs = Math.Max(1, L(a[1])), be = Math.Min(bb.Length + 1, L(a[1]) + L(a[2])); return be <= bs ? Array.Empty<byte>() : bb[(int)(bs - 1)..(int)(be - 1)]; }
            string s = S(a[0]); long st = L(a[1]), en = st + L(a[2]);
            if (L(a[2]) < 0) throw new SqlError(537, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
            st = Math.Max(1, st); en = Math.Min(s.Length + 1, en);
            return en <= st ? "" : s.Substring((int)st - 1, (int)(en - st));
        });
        F("len", a => a[0] == null ? null : (long)S(a[0]).TrimEnd(' ').Length);
        // Every string counts two bytes per character and every integer counts 8 bytes. SQL Server
        // counts one byte per character for char and varchar, and 4 bytes for an int.
        F("datalength", a => a[0] switch { null => null, byte[] b => b.Length, string s => (long)s.Length * 2, long => 8L, double => 8L, _ => null });
        F("charindex", a =>
        {
            if (a[0] == null || a[1] == null) return null;
            string f = S(a[0]), s = S(a[1]); int st = a.Length > 2 && a[2] != null ? (int)Math.Max(1, L(a[2])) : 1;
            if (st > s.Length) return 0L;
            return (long)(s.IndexOf(f, st - 1, StringComparison.OrdinalIgnoreCase) + 1);
        });
        F("replace", a => a[0] == null || a[1] == null || a[2] == null ? null : S(a[1]).Length == 0 ? S(a[0]) : S(a[0]).Replace(S(a[1]), S(a[2]), StringComparison.OrdinalIgnoreCase));
        F("upper", a => S(a[0])?.ToUpperInvariant());
        F("lower", a => S(a[0])?.ToLowerInvariant());
        F("ltrim", a => S(a[0])?.TrimStart(' '));
        F("rtrim", a => S(a[0])?.TrimEnd(' '));
        F("trim", a => S(a[0])?.Trim(' '));
        F("concat", a => string.Concat(a.Select(x => S(x) ?? "")));
        F("format", a =>
        {
            if (a[0] == null || a[1] == null) return null;
            string f = S(a[1]);
            if (a.Length > 3 && a[3] is string src && TT.Parse(src).IsDate) return Cv.ToDT(a[0]).ToString(f, Cv.Inv);
            return a[0] switch { long l => l.ToString(f, Cv.Inv), double d => d.ToString(f, Cv.Inv), string s when Cv.TryDate(s, out var dt) => dt.ToString(f, Cv.Inv), var x => S(x) };
        });
        F("round", a =>
        {
            if (a[0] == null || a[1] == null) return null;
            int n = (int)L(a[1]); bool trunc = a.Length > 2 && a[2] != null && L(a[2]) != 0;
            if (a[0] is long l) { if (n >= 0) return l; long p = (long)Math.Pow(10, -n); return trunc ? l / p * p : (long)Math.Round(l / (double)p, MidpointRounding.AwayFromZero) * p; }
            decimal m = Convert.ToDecimal(a[0] is string s ? double.Parse(s, Cv.Inv) : a[0], Cv.Inv);
            decimal f = (decimal)Math.Pow(10, n);
            m = trunc ? Math.Truncate(m * f) / f : n >= 0 ? Math.Round(m, n, MidpointRounding.AwayFromZero) : Math.Round(m * f, MidpointRounding.AwayFromZero) / f;
            return (double)m;
        });
        F("ceiling", a => a[0] is long l ? l : a[0] == null ? null : Math.Ceiling(Convert.ToDouble(a[0], Cv.Inv)));
        F("floor", a => a[0] is long l ? l : a[0] == null ? null : Math.Floor(Convert.ToDouble(a[0], Cv.Inv)));
        F("power", a => a[0] == null || a[1] == null ? null : Math.Pow(Convert.ToDouble(a[0], Cv.Inv), Convert.ToDouble(a[1], Cv.Inv)));
        F("div", a =>
        {
            if (a[0] == null || a[1] == null) return null;
            if (a[1] is long l1 && l1 == 0 || a[1] is double d1 && d1 == 0) throw new SqlError(8134, "Divide by zero error encountered.");
            if (a[0] is long x && a[1] is long y && a.Length < 3) return x / y;
            return Convert.ToDouble(a[0], Cv.Inv) / Convert.ToDouble(a[1], Cv.Inv);
        });
    }
}
