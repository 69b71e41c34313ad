// Stand-in for the application server: hosts WorkFlowService.asmx in ASP.NET over an HttpListener on
// 127.0.0.1. Usage: WorkFlowServer.exe [port [database file]]; the defaults come from Settings.xml.
// The database is created from Schema.sql and Data.sql when its file does not exist.
using System;
using System.IO;
using System.Xml;
using System.Web.Hosting;
using Mono.Data.Sqlite;

namespace WorkFlowServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(dir, "Settings.xml"));
            int port = int.Parse(args.Length > 0 ? args[0] : settings.DocumentElement["Port"].InnerText);
            string db = Path.GetFullPath(Path.Combine(dir, args.Length > 1 ? args[1] : settings.DocumentElement["Database"].InnerText));
            CreateDatabase(db, dir);

            ListenerHost host = (ListenerHost)ApplicationHost.CreateApplicationHost(typeof(ListenerHost), "/", dir);
            string prefix = host.Start(port, "Data Source=" + db, settings.DocumentElement["RequestKey"].InnerText, settings.DocumentElement["SqlKey"].InnerText);
            Console.WriteLine("WorkFlowServer listening on " + prefix + "WorkFlowService.asmx");
            Console.Out.Flush();
            if (Console.IsInputRedirected)
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            host.Stop();
            return 0;
        }

        private static void CreateDatabase(string db, string dir)
        {
            if (File.Exists(db))
                return;
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + db))
            {
                conn.Open();
                foreach (string file in new string[] { "Schema.sql", "Data.sql" })
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = File.ReadAllText(Path.Combine(dir, file));
                        cmd.ExecuteNonQuery();
                    }
            }
        }
    }
}
