using System;
using System.Reflection;
using StandIn;

/// <summary>
/// The start: plays the host's part. Registers the scenes and prefabs, plays from LaunchPage (or the registered
/// scene named by the first argument), runs the frame loop for a bounded simulated time and prints the log.
/// </summary>
public static class Program
{
    /// <summary>Registers every scene and prefab: each builder class in this folder has a static Register().</summary>
    public static void Register()
    {
        foreach (Type t in typeof(Program).Assembly.GetTypes())
        {
            MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (t != typeof(Program) && m != null)
            {
                m.Invoke(null, null);
            }
        }
    }

    public static int Main(string[] args)
    {
        Host.Reset();
        Register();
        Host.LoadScene(args.Length > 0 ? args[0] : "LaunchPage");
        Host.Run(args.Length > 1 ? float.Parse(args[1]) : 20f);
        foreach (string line in Host.Log)
        {
            Console.WriteLine(line);
        }
        return 0;
    }
}
