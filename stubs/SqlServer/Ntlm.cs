// Stand-in for SQL Server's integrated-security login (not a real authority): answers the client's NTLM
// NEGOTIATE, bare or inside SPNEGO, with a CHALLENGE, and accepts whatever AUTHENTICATE follows.
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    static class Ntlm
    {
        static readonly byte[] Signature = Encoding.ASCII.GetBytes("NTLMSSP\0");
        static readonly byte[] NtlmOid = { 0x2B, 0x06, 0x01, 0x04, 0x01, 0x82, 0x37, 0x02, 0x02, 0x0A };

        /// <summary>The token to send back, or null when the login is complete.</summary>
        public static byte[] Reply(byte[] token)
        {
            int at = IndexOf(token, Signature);
            bool spnego = token.Length > 0 && (token[0] == 0x60 || token[0] == 0xA1);
            // Any AUTHENTICATE message (type 3) completes the login with no check of the user or
            // the response, whereas a real server verifies it. A token with neither the NTLM
            // signature nor a SPNEGO tag also counts as done.
            if(at >= 0 && token[at + 8] == 3 || at < 0 && !spnego) return null;
            byte[] challenge = at >= 0 ? Challenge(BitConverter.ToUInt32(token, at + 12)) : null;
            if(!spnego) return challenge;
            // NegTokenResp: accept-incomplete, mechanism NTLM, the challenge as response token
            byte[] body = Concat(Der(0xA0, Der(0x0A, new byte[] { 1 })), Der(0xA1, Der(0x06, NtlmOid)),
                                 challenge == null ? new byte[0] : Der(0xA2, Der(0x04, challenge)));
            return Der(0xA1, Der(0x30, body));
        }

        static byte[] Challenge(uint flags)
        {
            // the client's flags with target info and a domain target; OEM and the client-only flags dropped
            flags = (flags | 0x00810004u) & ~0x00003000u;
            if((flags & 1) != 0) flags &= ~2u;
            if((flags & 0x00080000) != 0) flags &= ~0x80u;
            byte[] name = Encoding.Unicode.GetBytes("STANDIN");
            var info = new MemoryStream();
            var w = new BinaryWriter(info);
            foreach(var av in new[] { Tuple.Create(2, "STANDIN"), Tuple.Create(1, "SQLSERVER"), Tuple.Create(4, "standin.local"), Tuple.Create(3, "sqlserver.standin.local") })
            {
                w.Write((short)av.Item1); w.Write((short)(av.Item2.Length * 2)); w.Write(Encoding.Unicode.GetBytes(av.Item2));
            }
            w.Write((short)7); w.Write((short)8); w.Write(DateTime.UtcNow.ToFileTimeUtc());
            w.Write(0);
            var m = new MemoryStream();
            w = new BinaryWriter(m);
            var nonce = new byte[8];
            new Random().NextBytes(nonce);
            w.Write(Encoding.ASCII.GetBytes("NTLMSSP\0")); w.Write(2);
            w.Write((short)name.Length); w.Write((short)name.Length); w.Write(56);
            w.Write(flags); w.Write(nonce); w.Write(0L);
            w.Write((short)info.Length); w.Write((short)info.Length); w.Write(56 + name.Length);
            w.Write(new byte[] { 10, 0, 0x61, 0x4A, 0, 0, 0, 15 });
            w.Write(name); w.Write(info.ToArray());
            return m.ToArray();
        }

        static byte[] Der(int tag, byte[] content)
        {
            int n = content.Length;
            byte[] length = n < 0x80 ? new[] { (byte)n } : n < 0x100 ? new byte[] { 0x81, (byte)n } : new byte[] { 0x82, (byte)(n >> 8), (byte)n };
            return Concat(new[] { (byte)tag }, length, content);
        }

        static byte[] Concat(params byte[][] parts)
        {
            var m = new MemoryStream();
            foreach(var p in parts) m.Write(p, 0, p.Length);
            return m.ToArray();
        }

        static int IndexOf(byte[] a, byte[] b)
        {
            for(int i = 0; i + b.Length <= a.Length; i++)
            {
                int j = 0;
                while(j < b.Length && a[i + j] == b[j]) j++;
                if(j == b.Length) return i;
            }
            return -1;
        }
    }
}
