using System;
using System.IO;

namespace GameStartup
{
    /// <summary>
    /// The start: `dotnet run --project start [DATA_FOLDER]`. Plays Unity's part: the first scene, the frame loop,
    /// and the player's input read line by line from standard input (see README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3-game");
            var game = new GameHost(data, Console.Out);
            game.Boot();
            string line;
            while (!game.Quit && (line = Console.In.ReadLine()) != null) game.Execute(line);
            game.Shutdown();
            return 0;
        }
    }
}
