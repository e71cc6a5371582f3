using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game through the host's builders, from a cleared world and its own save folder.</summary>
public abstract class GameTest
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(saveDir);
        HostApp.Boot(saveDir);
    }

    protected string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
            output += HostApp.Execute(command);
        return output;
    }
}
