// Stand-in for SQL Server (not the real server): `SqlServerStandIn.exe <port>` listens on 127.0.0.1 only
// and answers System.Data.SqlClient over TDS from an in-memory table store (see TdsServer and Database).
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if(args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn.exe <port>");
                return 2;
            }
            var server = new TdsServer(port);
            server.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
