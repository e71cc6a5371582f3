using System;
using System.IO;

/// <summary>
/// dotnet run --project host [SAVE_FOLDER]: boots the game and reads one command a line from standard input.
/// The save folder (persistentDataPath) is the argument, else $GAME_SAVE_DIR, else ~/.local/share/game-host.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
        Directory.CreateDirectory(path);
        // Every line goes out once, through HostApp.Echo, instead of the engine's own console copy of log lines.
        HostApp.Echo = Console.Out;
        Console.SetOut(TextWriter.Null);
        HostApp.Boot(path);
        string line;
        while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) HostApp.Echo.WriteLine("> " + line);
            HostApp.Execute(line);
            if (line.Trim() == "quit") break;
        }
    }
}
