using System;
using System.IO;
using System.Reflection;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a fresh player: empty PlayerPrefs in a folder of its own, a reset world and the
/// game's plain static state as a new process would have it.
/// </summary>
public abstract class WorldTest : IDisposable
{
    static readonly string s_data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    protected WorldTest()
    {
        Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH", s_data);
        Host.ClearPrefs();
        Host.Reset();
        typeof(UnlockManager).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        UnlockManager.currentLv = 1;
        BlockLayer.blocks.Clear();
    }

    public virtual void Dispose()
    {
        Host.Reset();
    }

    /// <summary>Minutes as UnlockManager counts them for its 24 hour unlocks.</summary>
    protected static int NowMinutes()
    {
        return (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
    }
}
