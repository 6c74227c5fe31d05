using System;
using System.IO;
using Microsoft.File.Adapter;

namespace FileAdapterExample
{
    /// <summary>
    /// Does SQL Server's part as 002's host and no more: reads the import-format XML file named on the command
    /// line, calls ImportFileToDatabase(xml) as the scalar function is called, and prints the returned text.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if(args.Length != 1)
            {
                Console.Error.WriteLine("usage: FileAdapterExample.exe <import-format.xml>");
                return 2;
            }
            if(Environment.GetEnvironmentVariable("NTLM_USER_FILE") == null)
            {
                // the integrated-security login goes through gss-ntlmssp on Mono, which reads its user from this file
                string users = Path.Combine(Path.GetTempPath(), "FileAdapterExample.ntlm_user");
                File.WriteAllText(users, "EXAMPLE:user:password\n");
                Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            }
            Console.WriteLine(ClientControl.ImportFileToDatabase(File.ReadAllText(args[0])));
            return 0;
        }
    }
}
