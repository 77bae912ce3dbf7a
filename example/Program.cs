// The start: launches the game under the console host.
// Usage: dotnet run --project example -- [--prefs FILE] [--scene NAME] [--seed N] [SCRIPT]
// Commands come from SCRIPT (one per line) or from stdin; see README.md.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        var prefs = "playerprefs.txt";
        var scene = "MainMenu";
        string script = null;
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else if (args[i] == "--scene" && i + 1 < args.Length)
            {
                scene = args[++i];
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                UnityEngine.Random.seed = int.Parse(args[++i]);
            }
            else
            {
                script = args[i];
            }
        }

        var host = new Host(prefs);
        host.Start(scene);
        var input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            if (host.Execute(line) == "quit")
            {
                return 0;
            }
        }
        host.Quit();
        return 0;
    }
}
