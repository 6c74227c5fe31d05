// Stand-in for the bcp utility (not the real one): `bcp table in datafile -S server -T|-U user -P password ...`
// loads the file through the SQL Server that -S names (the stand-in server) and prints bcp's output lines.
using System;
using System.Data.SqlClient;
using System.IO;

namespace SqlServerStandIn
{
    static class BcpProgram
    {
        static int Main(string[] args)
        {
            if(args.Length > 2) args[2] = Path.GetFullPath(args[2].Replace('\\', Path.DirectorySeparatorChar));
            var output = Bcp.Run(args, (options, bulkInsert) =>
            {
                var connection = new SqlConnectionStringBuilder { DataSource = options.ContainsKey('S') ? options['S'] : "127.0.0.1",
                    InitialCatalog = options.ContainsKey('d') ? options['d'] : "master" };
                if(options.ContainsKey('T')) connection.IntegratedSecurity = true;
                else { connection.UserID = options.ContainsKey('U') ? options['U'] : ""; connection.Password = options.ContainsKey('P') ? options['P'] : ""; }
                using(var c = new SqlConnection(connection.ConnectionString))
                {
                    c.Open();
                    return (int)new SqlCommand(bulkInsert + " select @@ROWCOUNT", c).ExecuteScalar();
                }
            });
            foreach(string line in output) Console.WriteLine(line);
            return output.Contains("BCP copy in failed") ? 1 : 0;
        }
    }
}
