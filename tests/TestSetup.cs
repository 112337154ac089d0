global using Main;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps its state in statics, as Unity scripts do: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    /// <summary>Each test run saves into a folder of its own.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_PREFS_DIR", dir);
    }
}
