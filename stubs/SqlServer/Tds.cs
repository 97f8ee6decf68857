// Stands in for SQL Server's network layer: TDS 7.x (PRELOGIN, LOGIN7, SQL batch, RPC, transaction manager, attention).
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServer;

sealed class Tds : ISink
{
    readonly Socket sock; readonly NetworkStream ns; readonly Server srv;
    Session s; Engine eng; int packetSize = 4096; uint tdsVersion = 0x74000004;
    readonly MemoryStream buf = new();
    bool cancelled; int lastDoneStatus = -1, lastDoneEnd = -1;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
    static readonly DateTime Base = new(1900, 1, 1);
    static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_TRACE") == "1";

    public Tds(Socket sock, Server srv) { this.sock = sock; this.srv = srv; ns = new NetworkStream(sock); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = Read();
                if (data == null) return;
                if (Trace) Console.WriteLine($"spid {s?.Spid}: packet 0x{type:X2} status {status} len {data.Length}");
                buf.SetLength(0); lastDoneEnd = -1; cancelled = false;
                if (type == 0x12) { PreLogin(); continue; }
                if (type == 0x10) { if (!Login(data)) return; continue; }
                if (eng == null) return;
                if (type == 0x06) { DoneTok(0xFD, 0x20, 0, 0); Flush(); continue; }
                if ((status & 0x18) != 0) eng.Reset((status & 0x10) != 0);
                // an ATTENTION arriving while SQLite works interrupts the statement
                using (new Timer(_ => { if (Cancelled) { if (Trace) Console.WriteLine("interrupt " + s.Spid); SQLitePCL.raw.sqlite3_interrupt(s.Conn.Handle); } }, null, 200, 200))
                    switch (type)
                    {
                        case 0x01:
                            string sql = SqlText(data);
                            if (Trace) Console.WriteLine($"spid {s.Spid}: {sql}");
                            eng.Batch(sql);
                            break;
                        case 0x03: Rpc(data); break;
                        case 0x0E: Tm(data); break;
                        default: return;
                    }
                Finish();
                Flush();
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { s?.Dispose(); sock.Close(); }
    }

    // ---------- packets ----------
    bool ReadFull(byte[] b, int n)
    {
        for (int off = 0; off < n;)
        {
            int r = ns.Read(b, off, n - off);
            if (r <= 0) return false;
            off += r;
        }
        return true;
    }

    (int type, int status, byte[] data) Read()
    {
        var ms = new MemoryStream(); var hdr = new byte[8]; int type = -1, status = 0;
        while (true)
        {
            if (!ReadFull(hdr, 8)) return (-1, 0, null);
            if (type < 0) { type = hdr[0]; status = hdr[1]; }
            var body = new byte[(hdr[2] << 8 | hdr[3]) - 8];
            if (!ReadFull(body, body.Length)) return (-1, 0, null);
            ms.Write(body);
            if ((hdr[1] & 1) != 0) return (type, status, ms.ToArray());
        }
    }

    void Flush()
    {
        var data = buf.GetBuffer(); int len = (int)buf.Length, off = 0, max = packetSize - 8, spid = s?.Spid ?? 0;
        byte id = 1;
        var outb = new MemoryStream();
        do
        {
            int n = Math.Min(max, len - off);
            outb.Write(new byte[] { 4, (byte)(off + n >= len ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, id++, 0 });
            outb.Write(data, off, n);
            off += n;
        } while (off < len);
        ns.Write(outb.GetBuffer(), 0, (int)outb.Length);
        buf.SetLength(0);
    }

    void Finish()
    {
        if (cancelled) { buf.SetLength(0); DoneTok(0xFD, 0x20, 0, 0); return; }
        if (lastDoneEnd == buf.Length) buf.GetBuffer()[lastDoneStatus] &= 0xFE;
        else DoneTok(0xFD, 0, 0, 0);
    }

    public bool Cancelled
    {
        get
        {
            lock (buf)
            {
                if (!cancelled && sock.Poll(0, SelectMode.SelectRead) && sock.Available == 0) cancelled = true;   // client went away
                if (cancelled || sock.Available < 8) return cancelled;
                var h = new byte[8];
                if (sock.Receive(h, 8, SocketFlags.Peek) == 8 && h[0] == 6) { ReadFull(h, 8); cancelled = true; }
                return cancelled;
            }
        }
    }

    // ---------- token writing ----------
    void U8(int v) => buf.WriteByte((byte)v);
    void U16(int v) { U8(v); U8(v >> 8); }
    void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)((v >> 16) & 0xFFFF)); }
    void U64(ulong v) { U32((long)(v & 0xFFFFFFFF)); U32((long)(v >> 32)); }
    void Bytes(byte[] b) => buf.Write(b);
    void BVar(string x) { x ??= ""; U8(x.Length); Bytes(Encoding.Unicode.GetBytes(x)); }
    void USVar(string x) { x ??= ""; U16(x.Length); Bytes(Encoding.Unicode.GetBytes(x)); }
    int Begin(int tok) { U8(tok); U16(0); return (int)buf.Length - 2; }
    void End(int pos) { int len = (int)buf.Length - pos - 2; var b = buf.GetBuffer(); b[pos] = (byte)len; b[pos + 1] = (byte)(len >> 8); }

    void DoneTok(int tok, int status, int cmd, long count)
    {
        U8(tok); lastDoneStatus = (int)buf.Length; U16(status); U16(cmd); U64((ulong)count); lastDoneEnd = (int)buf.Length;
    }
    void Env(int type, string now, string was) { int p = Begin(0xE3); U8(type); BVar(now); BVar(was); End(p); }
    void Msg(int tok, int num, byte state, byte cls, string msg, string proc, int line)
    {
        int p = Begin(tok); U32(num); U8(state); U8(cls); USVar(msg); BVar(Environment.MachineName); BVar(proc); U32(line); End(p);
    }

    public void Error(SqlError e) => Msg(0xAA, e.Num, e.State, e.Cls, e.Message, e.Proc, e.Line);
    public void Info(int num, string msg) => Msg(0xAB, num, 1, 0, msg, "", 1);
    public void Done(DoneKind k, int cmd, long? count, bool error) =>
        DoneTok((int)k, 1 | (count != null ? 0x10 : 0) | (error ? 2 : 0) | (s?.TxDepth > 0 ? 4 : 0), cmd, count ?? 0);
    public void ReturnStatus(int v) { U8(0x79); U32(v); }
    public void Database(string now, string was) => Env(1, now, was);
    public void Tran(int type, long id)
    {
        int p = Begin(0xE3); U8(type);
        var d = BitConverter.GetBytes(id);
        if (type == 8) { U8(8); Bytes(d); U8(0); } else { U8(0); U8(8); Bytes(d); }
        End(p);
    }

    // ---------- result sets ----------
    static TT Wire(TT t, List<object[]> rows, int i)
    {
        if (t.K is K.Variant or K.Null)
        {
            bool str = false, dbl = false, blob = false, big = false;
            foreach (var r in rows)
                switch (r[i])
                {
                    case string: str = true; break;
                    case double: dbl = true; break;
                    case byte[]: blob = true; break;
                    case long l when l is < int.MinValue or > int.MaxValue: big = true; break;
                }
            t = str ? TT.NVarMax : blob ? TT.VarBinMax : dbl ? TT.Float : big ? TT.BigInt : TT.Int;
        }
        if (t.IsStr || t.IsBin)
        {
            int lim = t.IsStr ? 4000 : 8000, max = 0;
            foreach (var r in rows) max = Math.Max(max, r[i] switch { null => 0, string x => x.Length, byte[] b => b.Length, _ => 40 });
            int n = t.Len > 0 && t.Len <= lim && max <= t.Len ? t.Len : max <= lim ? lim : -1;
            return new TT(t.IsStr ? K.NVarChar : K.VarBinary, n);
        }
        // Decimal columns always go out with precision 38 and their own scale. SQL Server reports
        // the column's declared precision instead.
        if (t.K == K.Decimal) return TT.Dec(38, t.S);
        return t;
    }

    void TypeInfo(TT t)
    {
        switch (t.K)
        {
            case K.Bit: U8(0x68); U8(1); break;
            case K.TinyInt: U8(0x26); U8(1); break;
            case K.SmallInt: U8(0x26); U8(2); break;
            case K.Int: U8(0x26); U8(4); break;
            case K.BigInt: U8(0x26); U8(8); break;
            case K.Decimal: U8(0x6C); U8(17); U8(t.P); U8(t.S); break;
            // Money values are described to the client as a decimal with precision 19 and scale 4.
            // SQL Server describes them with its own money type.
            case K.Money: U8(0x6C); U8(17); U8(19); U8(4); break;
            case K.Float: U8(0x6D); U8(8); break;
            case K.Real: U8(0x6D); U8(4); break;
            case K.Date: U8(0x28); break;
            case K.Time: U8(0x29); U8(7); break;
            // Smalldatetime values go out in the same 8-byte form as datetime. SQL Server sends
            // smalldatetime in a shorter 4-byte form.
            case K.SmallDateTime or K.DateTime: U8(0x6F); U8(8); break;
            // Datetimeoffset columns go out in the same form as datetime2, and Value writes no
            // offset for them. SQL Server sends the value together with its time-zone offset.
            case K.DateTime2 or K.DateTimeOffset: U8(0x2A); U8(7); break;
            case K.Guid: U8(0x24); U8(16); break;
            case K.NVarChar: U8(0xE7); U16(t.Len < 0 ? 0xFFFF : t.Len * 2); Bytes(Collation); break;
            default: U8(0xA5); U16(t.Len < 0 ? 0xFFFF : t.Len); break;
        }
    }

    void Plp(byte[] b)
    {
        if (b == null) { U64(ulong.MaxValue); return; }
        U64((ulong)b.Length);
        if (b.Length > 0) { U32(b.Length); Bytes(b); }
        U32(0);
    }

    static BigInteger Unscaled(decimal m, int scale)
    {
        int[] bits = decimal.GetBits(m); int sc = (bits[3] >> 16) & 0xFF;
        var mant = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
        return scale >= sc ? mant * BigInteger.Pow(10, scale - sc) : mant / BigInteger.Pow(10, sc - scale);
    }

    void Value(TT t, object raw)
    {
        object v = raw == null ? null : Cv.Net(raw, t);
        switch (t.K)
        {
            case K.Bit: if (v == null) U8(0); else { U8(1); U8((bool)v ? 1 : 0); } break;
            case K.TinyInt or K.SmallInt or K.Int or K.BigInt:
            {
                int n = t.K switch { K.TinyInt => 1, K.SmallInt => 2, K.Int => 4, _ => 8 };
                if (v == null) { U8(0); break; }
                U8(n); long l = Convert.ToInt64(v);
                for (int i = 0; i < n; i++) U8((int)(l >> (8 * i)));
                break;
            }
            case K.Float: if (v == null) U8(0); else { U8(8); Bytes(BitConverter.GetBytes((double)v)); } break;
            case K.Real: if (v == null) U8(0); else { U8(4); Bytes(BitConverter.GetBytes((float)(double)v)); } break;
            case K.Decimal or K.Money:
            {
                if (v == null) { U8(0); break; }
                decimal m = (decimal)v;
                var b = Unscaled(Math.Abs(m), t.K == K.Money ? 4 : t.S).ToByteArray(true, false);
                U8(17); U8(m >= 0 ? 1 : 0);
                Bytes(b); for (int i = b.Length; i < 16; i++) U8(0);
                break;
            }
            case K.Date:
                if (v == null) { U8(0); break; }
                { U8(3); int days = (int)(((DateTime)v).Date.Ticks / TimeSpan.TicksPerDay); U8(days); U8(days >> 8); U8(days >> 16); }
                break;
            case K.Time:
                if (v == null) { U8(0); break; }
                { U8(5); long tk = ((TimeSpan)v).Ticks; for (int i = 0; i < 5; i++) U8((int)(tk >> (8 * i))); }
                break;
            case K.SmallDateTime or K.DateTime:
            {
                if (v == null) { U8(0); break; }
                var d = Cv.Round300((DateTime)v);
                int days = (int)Math.Floor((d.Date - Base).TotalDays);
                long t3 = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (t3 >= 300L * 86400) { days++; t3 -= 300L * 86400; }
                U8(8); U32(days); U32(t3);
                break;
            }
            case K.DateTime2 or K.DateTimeOffset:
            {
                if (v == null) { U8(0); break; }
                var d = (DateTime)v; long tk = d.TimeOfDay.Ticks; int days = (int)(d.Date.Ticks / TimeSpan.TicksPerDay);
                U8(8); for (int i = 0; i < 5; i++) U8((int)(tk >> (8 * i)));
                U8(days); U8(days >> 8); U8(days >> 16);
                break;
            }
            case K.Guid: if (v == null) U8(0); else { U8(16); Bytes(((Guid)v).ToByteArray()); } break;
            default:
            {
                byte[] b = v switch { null => null, string x => Encoding.Unicode.GetBytes(x), byte[] x => x, _ => Encoding.Unicode.GetBytes(Convert.ToString(v, Cv.Inv)) };
                if (t.Len < 0) Plp(b);
                else if (b == null) U16(0xFFFF);
                else { U16(b.Length); Bytes(b); }
                break;
            }
        }
    }

    public void Rows(List<OC> cols, List<object[]> rows)
    {
        var types = cols.Select((c, i) => Wire(c.T, rows, i)).ToList();
        U8(0x81); U16(cols.Count);
        for (int i = 0; i < cols.Count; i++) { U32(0); U16(0x0009); TypeInfo(types[i]); BVar(cols[i].Name); }
        foreach (var r in rows)
        {
            U8(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(types[i], r[i]);
        }
    }

    // ---------- requests ----------
    void PreLogin()
    {
        var opts = new (byte id, byte[] data)[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (id, d) in opts) { U8(id); U8(off >> 8); U8(off); U8(d.Length >> 8); U8(d.Length); off += d.Length; }
        U8(0xFF);
        foreach (var (_, d) in opts) Bytes(d);
        Flush();
    }

    bool Login(byte[] d)
    {
        tdsVersion = BitConverter.ToUInt32(d, 4);
        int ps = BitConverter.ToInt32(d, 8);
        string Str(int off) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, off), BitConverter.ToUInt16(d, off + 2) * 2);
        string user = Str(40), app = Str(48), db = Str(68);
        if (Trace) Console.WriteLine($"login: TDS 0x{tdsVersion:X8}, user '{user}', app '{app}', database '{db}', packet size {ps}");
        if (string.IsNullOrEmpty(db)) db = "master";
        s = new Session(srv) { User = user, App = app };
        try
        {
            // Any user name gets in once the database exists, because no password or other
            // credential is read or checked; SQL Server authenticates the login first.
            if (!srv.Exists(db)) throw new SqlError(4060, "");
            s.Use(db);
        }
        catch (Exception)
        {
            Error(new SqlError(4060, $"Cannot open database \"{db}\" requested by the login. The login failed.", 11));
            Error(new SqlError(18456, $"Login failed for user '{user}'.", 14));
            DoneTok(0xFD, 2, 0, 0);
            Flush();
            return false;
        }
        s.LoginDb = s.DbName;
        eng = new Engine(s, this);
        if (ps is >= 512 and <= 32767) packetSize = ps;
        Env(1, s.DbName, "master");
        Info(5701, $"Changed database context to '{s.DbName}'.");
        { int p = Begin(0xE3); U8(7); U8(5); Bytes(Collation); U8(0); End(p); }
        Env(2, "us_english", "");
        Info(5703, "Changed language setting to us_english.");
        {
            int p = Begin(0xAD); U8(1);
            // The login acknowledgement echoes back whatever TDS version the client asked for,
            // whereas SQL Server answers with the version it actually speaks.
            U8((int)(tdsVersion >> 24)); U8((int)(tdsVersion >> 16)); U8((int)(tdsVersion >> 8)); U8((int)tdsVersion);
            BVar("Microsoft SQL Server"); U8(15); U8(0); U8(0x07); U8(0xD0);
            End(p);
        }
        Env(4, packetSize.ToString(), "4096");
        if ((d[27] & 0x10) != 0) { U8(0xAE); U8(0xFF); }
        DoneTok(0xFD, 0, 0, 0);
        Flush();
        return true;
    }

    int Headers(byte[] d) => tdsVersion >= 0x72000000 ? BitConverter.ToInt32(d, 0) : 0;
    string SqlText(byte[] d) { int h = Headers(d); return Encoding.Unicode.GetString(d, h, d.Length - h); }

    void Tm(byte[] d)
    {
        int p = Headers(d);
        int req = BitConverter.ToUInt16(d, p); p += 2;
        try
        {
            switch (req)
            {
                case 5: eng.Begin(); break;
                case 7 or 8:
                {
                    int nl = d[p++]; p += nl * 2;
                    bool again = p < d.Length && (d[p] & 1) != 0;
                    if (req == 7) eng.Commit(); else eng.Rollback();
                    if (again) eng.Begin();
                    break;
                }
                case 9: break;
                // Only begin, commit, rollback and the accepted-but-ignored request 9 are served.
                // Any other transaction manager request fails with 8509, whereas SQL Server can
                // enlist the session in distributed transactions.
                default: throw new SqlError(8509, "Distributed transactions are not supported by this server.");
            }
            Done(DoneKind.Done, 0, null, false);
        }
        catch (SqlError e) { Error(e); Done(DoneKind.Done, 0, null, true); }
    }

    void Rpc(byte[] d)
    {
        int p = Headers(d);
        while (p < d.Length)
        {
            int nl = BitConverter.ToUInt16(d, p); p += 2;
            string name;
            if (nl == 0xFFFF)
            {
                int id = BitConverter.ToUInt16(d, p); p += 2;
                name = id switch { 10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare", _ => "sp_procid" + id };
            }
            else { name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2; }
            p += 2;
            var args = new List<Arg>();
            try
            {
                while (p < d.Length && d[p] != 0xFF && d[p] != 0x80 && d[p] != 0xFE)
                {
                    int n = d[p++];
                    string pn = n == 0 ? null : Encoding.Unicode.GetString(d, p, n * 2);
                    p += n * 2;
                    byte flags = d[p++];
                    var (t, v) = Param(d, ref p);
                    args.Add(new Arg(pn, v, t, (flags & 2) != 0));
                }
            }
            catch (SqlError e) { Error(e); Done(DoneKind.Proc, 0xE0, null, true); return; }
            eng.Rpc(name.Split('.')[^1].Trim('[', ']'), args);
            if (p < d.Length) p++;
        }
    }

    static (TT, object) Param(byte[] d, ref int p)
    {
        int ty = d[p++];
        int q = p;
        byte[] Take(int n) { var b = d[q..(q + n)]; q += n; return b; }
        int U16r() { int v = BitConverter.ToUInt16(d, q); q += 2; return v; }
        int I32r() { int v = BitConverter.ToInt32(d, q); q += 4; return v; }
        byte[] PlpR()
        {
            ulong total = BitConverter.ToUInt64(d, q); q += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int c; (c = I32r()) != 0; q += c) ms.Write(d, q, c);
            return ms.ToArray();
        }
        object Fixed(int t, byte[] b) => t switch
        {
            0x26 => b.Length switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
            0x68 => b[0] != 0,
            0x6D => b.Length == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
            0x6E => b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m,
            0x6F => b.Length == 4 ? Base.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                : Base.AddDays(BitConverter.ToInt32(b)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (double)TimeSpan.TicksPerSecond / 300)),
            0x24 => new Guid(b),
            _ => null
        };
        TT FixedType(int t, int len) => t switch
        {
            0x68 => TT.Bit, 0x6D => len == 4 ? new TT(K.Real) : TT.Float, 0x6E => new TT(K.Money),
            0x6F => len == 4 ? new TT(K.SmallDateTime) : TT.DateTime, 0x24 => TT.Guid,
            _ => len switch { 1 => new TT(K.TinyInt), 2 => new TT(K.SmallInt), 4 => TT.Int, _ => TT.BigInt }
        };
        long Le(byte[] b) { long v = 0; for (int i = b.Length - 1; i >= 0; i--) v = v << 8 | b[i]; return v; }
        (TT, object) r;
        switch (ty)
        {
            case 0x1F: r = (TT.Null, null); break;
            case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24:
            {
                int max = d[q++], len = d[q++];
                r = (FixedType(ty, len == 0 ? max : len), len == 0 ? null : Fixed(ty, Take(len)));
                break;
            }
            case 0x6A or 0x6C:
            {
                q++; int prec = d[q++], sc = d[q++], len = d[q++];
                object v = null;
                if (len > 0)
                {
                    bool pos = d[q] == 1; var mag = new BigInteger(d[(q + 1)..(q + len)], true, false); q += len;
                    decimal m = (decimal)mag / (decimal)Math.Pow(10, sc);
                    v = pos ? m : -m;
                }
                r = (TT.Dec(prec, sc), v);
                break;
            }
            case 0x28:
            {
                int len = d[q++];
                r = (TT.Date, len == 0 ? null : new DateTime(Le(Take(3)) * TimeSpan.TicksPerDay));
                break;
            }
            case 0x29 or 0x2A or 0x2B:
            {
                int scale = d[q++], len = d[q++];
                if (len == 0) { r = (ty == 0x29 ? TT.Time : new TT(K.DateTime2), null); break; }
                int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long ticks = Le(Take(tl)) * (long)Math.Pow(10, 7 - scale);
                if (ty == 0x29) { r = (TT.Time, new TimeSpan(ticks)); break; }
                var dt = new DateTime(Le(Take(3)) * TimeSpan.TicksPerDay + ticks);
                if (ty == 0x2B) { dt = dt.AddMinutes(BitConverter.ToInt16(Take(2))); }
                r = (new TT(K.DateTime2), dt);
                break;
            }
            case 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD:
            {
                int max = U16r();
                bool str = ty is 0xA7 or 0xAF or 0xE7 or 0xEF, uni = ty is 0xE7 or 0xEF;
                if (str) q += 5;
                byte[] b;
                if (max == 0xFFFF) b = PlpR();
                else { int len = U16r(); b = len == 0xFFFF ? null : Take(len); }
                var t = str ? new TT(uni ? K.NVarChar : K.VarChar, max == 0xFFFF ? -1 : uni ? max / 2 : max) : new TT(K.VarBinary, max == 0xFFFF ? -1 : max);
                r = (t, b == null ? null : !str ? b : uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b));
                break;
            }
            case 0x22 or 0x23 or 0x63:
            {
                I32r();
                if (ty != 0x22) q += 5;
                int len = I32r();
                var b = len == -1 ? null : Take(len);
                r = ty switch
                {
                    0x22 => (new TT(K.Image, -1), (object)b),
                    0x63 => (new TT(K.NText, -1), b == null ? null : Encoding.Unicode.GetString(b)),
                    _ => (new TT(K.Text, -1), b == null ? null : Encoding.Latin1.GetString(b))
                };
                break;
            }
            default: throw new SqlError(8009, $"The incoming RPC request has an unsupported parameter type 0x{ty:X2}.");
        }
        p = q;
        return r;
    }
}
