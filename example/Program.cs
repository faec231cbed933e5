using System;
using StandIn;

/// <summary>
/// The start: plays the host's part. Registers the scenes and prefabs, plays from LaunchPage (or the registered
/// scene named by the first argument), runs the frame loop for a bounded simulated time and prints the log.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Reset();
        string first = args.Length > 0 ? args[0] : "LaunchPage";
        Host.LoadScene(first);
        Host.Run(20f);
        foreach (string line in Host.Log)
        {
            Console.WriteLine(line);
        }
        return 0;
    }
}
