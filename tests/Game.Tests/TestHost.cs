// Starts the host with a fresh data folder and drives it with the commands a person types.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
    /// <summary>
    /// Starts the host on its own temporary data folder and captures everything it prints; Run
    /// returns only the text written by one batch of commands. Console and HostApp.Out both write
    /// to one writer, and the assembly attribute makes the tests run one at a time. Dispose puts
    /// standard output back and removes the folder.
    /// </summary>
    public sealed class TestHost : IDisposable {
        public readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();

        public TestHost(string language = null, Action<string> beforeStart = null) {
            Directory.CreateDirectory(dataDir);
            if (beforeStart != null) beforeStart(dataDir);
            Console.SetOut(output);
            HostApp.Out = output;
            HostApp.Start(dataDir, language);
        }

        // Runs commands and returns what they printed.
        public string Run(params string[] commands) {
            // The length before the commands marks where this call's output starts.
            int start = output.GetStringBuilder().Length;
            foreach (string c in commands) HostApp.Command(c);
            return output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
        }

        public string Output { get { return output.ToString(); } }
        public static DataBase Db { get { return Singleton<DataBase>.GetInstance; } }

        public void Dispose() {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
