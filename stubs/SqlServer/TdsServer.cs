// Stand-in for SQL Server (not the real server): a TDS listener on 127.0.0.1 that takes pre-login (answered
// with no encryption), login (accepted whatever it carries, the integrated-security token included, see Ntlm),
// SQL batches, the sp_executesql RPC and attention, and runs the statements on a Database held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        public readonly Database Database = new Database();

        public TdsServer(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock(clients) foreach(var c in clients) c.Close();
        }

        void Accept()
        {
            while(true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch(Exception) { return; }
                lock(clients) clients.Add(client);
                new Thread(() => new TdsSession(client.GetStream(), Database).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and writes the token streams that answer them.</summary>
    class TdsSession
    {
        const int PacketSize = 4096;
        readonly Stream stream;
        readonly Database db;
        readonly Session session = new Session();

        public TdsSession(Stream stream, Database db) { this.stream = stream; this.db = db; }

        public void Run()
        {
            try
            {
                using(stream)
                {
                    byte type;
                    byte[] message;
                    while((message = Read(out type)) != null) Handle(type, message);
                }
            }
            catch(IOException) { }
            catch(ObjectDisposedException) { }
        }

        byte[] Read(out byte type)
        {
            var data = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while(true)
            {
                if(!Fill(header)) return null;
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if(!Fill(body)) return null;
                data.Write(body, 0, body.Length);
                if((header[1] & 1) != 0) return data.ToArray();
            }
        }

        bool Fill(byte[] buffer)
        {
            for(int n = 0, r; n < buffer.Length; n += r)
                if((r = stream.Read(buffer, n, buffer.Length - n)) == 0) return false;
            return true;
        }

        void Send(byte[] data)
        {
            int chunk = PacketSize - 8, count = Math.Max(1, (data.Length + chunk - 1) / chunk);
            for(int i = 0; i < count; i++)
            {
                int len = Math.Min(chunk, data.Length - i * chunk);
                var packet = new byte[len + 8];
                packet[0] = 4;
                packet[1] = (byte)(i == count - 1 ? 1 : 0);
                packet[2] = (byte)((len + 8) >> 8);
                packet[3] = (byte)(len + 8);
                packet[6] = (byte)(i + 1);
                Array.Copy(data, i * chunk, packet, 8, len);
                stream.Write(packet, 0, packet.Length);
            }
            stream.Flush();
        }

        void Handle(byte type, byte[] m)
        {
            var w = new Tokens();
            switch(type)
            {
                case 0x12: Send(Prelogin()); return;
                case 0x10: Login(m); return;
                case 0x11: Authenticate(m); return;
                case 0x01: Run(w, Encoding.Unicode.GetString(m, Headers(m), m.Length - Headers(m)), null); break;
                case 0x03: Rpc(w, m); break;
                // Messages are handled one at a time, so attention arrives only after the previous
                // request has finished, and its DONE with the attention bit cancels nothing,
                // unlike SQL Server.
                case 0x06: w.Done(0x20, 0, 0); break;
                default: w.Error(0, "The SQL Server stand-in does not take TDS messages of type " + type + "."); w.Done(2, 0, 0); break;
            }
            Send(w.ToArray());
        }

        static int Headers(byte[] m) { return m.Length >= 4 && BitConverter.ToInt32(m, 0) <= m.Length ? BitConverter.ToInt32(m, 0) : 0; }

        static byte[] Prelogin()
        {
            // VERSION 12.0.2000, ENCRYPTION = NOT_SUP (no TLS at all), INSTOPT, THREADID, MARS off
            var options = new[] { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var w = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for(int i = 0; i < options.Length; i++)
            {
                w.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length }, 0, 5);
                offset += options[i].Length;
            }
            w.WriteByte(0xFF);
            foreach(var o in options) w.Write(o, 0, o.Length);
            return w.ToArray();
        }

        void Login(byte[] m)
        {
            // The database name is taken as given, with no check that it exists, and the user name
            // and password are ignored. SQL Server refuses a login to a database that does not
            // exist.
            int dbOffset = BitConverter.ToUInt16(m, 68), dbLength = BitConverter.ToUInt16(m, 70);
            session.Database = dbLength > 0 ? Encoding.Unicode.GetString(m, dbOffset, dbLength * 2) : "master";
            int sspiOffset = BitConverter.ToUInt16(m, 78), sspiLength = BitConverter.ToUInt16(m, 80);
            if((m[25] & 0x80) != 0 && sspiLength > 0) Authenticate(SubArray(m, sspiOffset, sspiLength));
            else LoginAck();
        }

        void Authenticate(byte[] token)
        {
            byte[] reply = Ntlm.Reply(token);
            if(reply == null) { LoginAck(); return; }
            var w = new Tokens();
            w.Byte(0xED); w.UShort(reply.Length); w.Bytes(reply);
            Send(w.ToArray());
        }

        void LoginAck()
        {
            var w = new Tokens();
            w.EnvChange(1, Tokens.BVarChar(session.Database), Tokens.BVarChar("master"));
            w.EnvChange(7, Tokens.Prefixed(Tokens.Collation), new byte[] { 0 });
            w.EnvChange(4, Tokens.BVarChar(PacketSize.ToString()), Tokens.BVarChar(PacketSize.ToString()));
            byte[] name = Tokens.BVarChar("SQL Server stand-in");
            w.Byte(0xAD); w.UShort(1 + 4 + name.Length + 4);
            // LOGINACK always reports TDS 7.4 and server version 12.0.2000, whatever the client
            // asked for, whereas SQL Server answers with the version both sides agree on.
            w.Bytes(new byte[] { 1, 0x74, 0, 0, 4 }); w.Bytes(name); w.Bytes(new byte[] { 12, 0, 0x07, 0xD0 });
            w.Done(0, 0, 0);
            Send(w.ToArray());
        }

        /// <summary>An RPC call: sp_executesql (proc id 10) with its statement and parameters.</summary>
        void Rpc(Tokens w, byte[] m)
        {
            int p = Headers(m);
            int nameLength = BitConverter.ToUInt16(m, p); p += 2;
            string proc = nameLength == 0xFFFF ? "#" + BitConverter.ToUInt16(m, p) : Encoding.Unicode.GetString(m, p, nameLength * 2);
            p += nameLength == 0xFFFF ? 2 : nameLength * 2;
            p += 2;
            var values = new List<KeyValuePair<string, object>>();
            try
            {
                while(p < m.Length && m[p] < 0x80)
                {
                    string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
                    p += 1 + m[p] * 2 + 1;
                    values.Add(new KeyValuePair<string, object>(name, Tokens.ReadValue(m, ref p)));
                }
            }
            catch(NotSupportedException e) { w.Error(0, e.Message); w.Done(2, 0, 0); return; }
            if((proc != "#10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) || values.Count == 0)
            {
                w.Error(2812, "Could not find stored procedure '" + proc + "' (the SQL Server stand-in runs sp_executesql only)."); w.Done(2, 0, 0);
                return;
            }
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The second value, sp_executesql's parameter declaration string, is skipped, so
            // declared types and missing or extra parameters go unchecked, unlike SQL Server.
            for(int i = 2; i < values.Count; i++) parameters[values[i].Key] = values[i].Value;
            Run(w, (string)values[0].Value, parameters);
        }

        void Run(Tokens w, string sql, Dictionary<string, object> parameters)
        {
            var results = new List<Result>();
            Exception error = null;
            try { db.Execute(sql, parameters, session, results); }
            catch(SqlError e) { error = e; }
            for(int i = 0; i < results.Count; i++)
            {
                bool more = i < results.Count - 1 || error != null;
                if(results[i].Columns != null) w.ResultSet(results[i]);
                w.Done((more ? 1 : 0) | (results[i].Count >= 0 ? 0x10 : 0), results[i].Columns != null ? 0xC1 : 0, Math.Max(0, results[i].Count));
            }
            // Any error ends the batch at that statement, after the results before it, whereas SQL
            // Server continues after many statement-level errors.
            if(error != null) { w.Error(((SqlError)error).Number, error.Message); w.Done(2, 0, 0); }
            else if(results.Count == 0) w.Done(0, 0, 0);
        }

        static byte[] SubArray(byte[] a, int offset, int length)
        {
            var r = new byte[length];
            Array.Copy(a, offset, r, 0, length);
            return r;
        }
    }

    /// <summary>Writes TDS tokens (little-endian) and reads parameter values.</summary>
    class Tokens
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream s = new MemoryStream();

        public byte[] ToArray() { return s.ToArray(); }
        public void Byte(int b) { s.WriteByte((byte)b); }
        public void UShort(int v) { Byte(v); Byte(v >> 8); }
        public void Int(long v) { for(int i = 0; i < 4; i++) Byte((int)(v >> (8 * i))); }
        public void Bytes(byte[] b) { s.Write(b, 0, b.Length); }

        public static byte[] BVarChar(string text) { return Prefixed(Encoding.Unicode.GetBytes(text), text.Length); }
        public static byte[] Prefixed(byte[] b, int length = -1)
        {
            var r = new byte[b.Length + 1];
            r[0] = (byte)(length < 0 ? b.Length : length);
            b.CopyTo(r, 1);
            return r;
        }

        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3); UShort(1 + newValue.Length + oldValue.Length);
            Byte(type); Bytes(newValue); Bytes(oldValue);
        }

        public void Done(int status, int command, long rows)
        {
            Byte(0xFD); UShort(status); UShort(command); Int(rows); Int(rows >> 32);
        }

        public void Error(int number, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message), server = BVarChar("127.0.0.1");
            Byte(0xAA); UShort(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4);
            Int(number); Byte(1); Byte(16); UShort(message.Length); Bytes(text); Bytes(server); Byte(0); Int(1);
        }

        /// <summary>COLMETADATA and ROW tokens: int columns as INTN, all others as NVARCHAR(4000).</summary>
        public void ResultSet(Result r)
        {
            var isInt = new bool[r.Columns.Length];
            for(int c = 0; c < isInt.Length; c++)
            {
                // Column types come from the values rather than declared types. A column holding
                // only ints or nulls, or any column of an empty result, goes out as INTN.
                // Everything else goes out as NVARCHAR(4000), cut to 4000 characters.
                isInt[c] = true;
                foreach(var row in r.Rows) if(row[c] != null && !(row[c] is int)) isInt[c] = false;
            }
            Byte(0x81); UShort(r.Columns.Length);
            for(int c = 0; c < isInt.Length; c++)
            {
                Int(0); UShort(1);
                if(isInt[c]) { Byte(0x26); Byte(4); }
                else { Byte(0xE7); UShort(8000); Bytes(Collation); }
                Bytes(BVarChar(r.Columns[c]));
            }
            foreach(var row in r.Rows)
            {
                Byte(0xD1);
                for(int c = 0; c < isInt.Length; c++)
                {
                    if(isInt[c]) { if(row[c] == null) Byte(0); else { Byte(4); Int((int)row[c]); } continue; }
                    if(row[c] == null) { UShort(0xFFFF); continue; }
                    string v = row[c].ToString();
                    byte[] b = Encoding.Unicode.GetBytes(v.Length > 4000 ? v.Substring(0, 4000) : v);
                    UShort(b.Length); Bytes(b);
                }
            }
        }

        /// <summary>Reads one RPC parameter value (TYPE_INFO and data) at p: character, text and integer types.</summary>
        public static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            switch(type)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = BitConverter.ToUInt16(m, p); p += 2 + 5;
                    var data = new MemoryStream();
                    if(max == 0xFFFF)
                    {
                        long total = BitConverter.ToInt64(m, p); p += 8;
                        if(total == -1) return null;
                        for(int n; (n = BitConverter.ToInt32(m, p)) != 0; p += n) { p += 4; data.Write(m, p, n); }
                        p += 4;
                    }
                    else
                    {
                        int n = BitConverter.ToUInt16(m, p); p += 2;
                        if(n == 0xFFFF) return null;
                        data.Write(m, p, n); p += n;
                    }
                    return Text(type, data.ToArray());
                }
                case 0x63: case 0x23:
                {
                    p += 4 + 5;
                    int n = BitConverter.ToInt32(m, p); p += 4;
                    if(n == -1) return null;
                    p += n;
                    return Text(type, SubArray(m, p - n, n));
                }
                case 0x26:
                {
                    p++;
                    int n = m[p++];
                    long v = 0;
                    for(int i = 0; i < n; i++) v |= (long)m[p + i] << (8 * i);
                    p += n;
                    return n == 0 ? (object)null : v;
                }
            }
            throw new NotSupportedException("The SQL Server stand-in does not take RPC parameters of TDS type 0x" + type.ToString("X2") + ".");
        }

        static string Text(byte type, byte[] b) { return (type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(b); }

        static byte[] SubArray(byte[] a, int offset, int length)
        {
            var r = new byte[length];
            Array.Copy(a, offset, r, 0, length);
            return r;
        }
    }
}
