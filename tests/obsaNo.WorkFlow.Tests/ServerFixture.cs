using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace obsaNo.WorkFlow.Tests
{
    /// <summary>
    /// The tests share one server: the program keeps its database connection for the whole process.
    /// </summary>
    [Xunit.CollectionDefinition("Server")]
    public class ServerCollection : Xunit.ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>Starts the application server stand-in on a free loopback port with a fresh database.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly string Url;
        private readonly Process process;

        public ServerFixture()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            string server = Path.Combine(root, "stubs/WorkFlowServer/bin/Debug/net48/WorkFlowServer.exe");
            string db = Path.Combine(Path.GetTempPath(), "crm-" + Guid.NewGuid().ToString("N") + ".db");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + server + "\" 0 \"" + db + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardInput = true;
            process = Process.Start(info);
            string line = process.StandardOutput.ReadLine();
            Url = Regex.Match(line ?? "", @"http://\S+").Value;
            if (Url == "")
                throw new InvalidOperationException("the server did not start: " + line);
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
        }
    }
}
