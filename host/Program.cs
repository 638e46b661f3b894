// The start: plays Unity's part for the game's scripts and reads commands from standard input.
using System;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            string data = "save";
            string language = null;
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--language" && i + 1 < args.Length) language = args[++i];
            }
            HostApp.Start(data, language);
            string line;
            while (!HostApp.Ended && (line = Console.ReadLine()) != null) {
                HostApp.Command(line);
            }
            if (!HostApp.Ended) HostApp.Command("quit");
            return 0;
        }
    }
}
