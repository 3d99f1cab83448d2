// The start of the hall: Unity's part and no more. It points the engine stand-in at the install
// folder, registers the two scenes of the build (the splash with LoaderScene, and "Hall") and
// runs the player loop on the terminal's commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>Registers the scenes of the build; tests call this too.</summary>
    public static void RegisterScenes()
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Scenes");
        Player.RegisterScene("Loader", File.ReadAllLines(Path.Combine(dir, "Loader.txt")));
        Player.RegisterScene("Hall", File.ReadAllLines(Path.Combine(dir, "Hall.txt")));
    }

    public static int Main(string[] args)
    {
        string install = Path.GetFullPath(args.Length > 0 ? args[0] : "install");
        Application.dataPath = Path.Combine(install, "Hall_Data");
        RegisterScenes();
        Player.LoadScene("Loader");
        Player.Run(Console.In);
        return 0;
    }
}
