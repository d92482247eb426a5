/*
 * Gives each test a fresh engine and save: the constructor points GAME_DATA_DIR at a new temp
 * folder before DataManager.Load, clears played audio and rebinds StatsTracker's stats, and
 * Dispose fails on any logged engine error before deleting the folder. This state is process-wide,
 * so tests run one at a time.
 */
using System;
using System.IO;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a fresh stand-in world and an empty save folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
        AudioSource.Played.Clear();
        DataManager.Load();
        // Points StatsTracker's private static _stats at the object just loaded, so stats recorded
        // during a test land in the data that DataManager.GetStatsData returns.
        typeof(StatsTracker).GetField("_stats", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .SetValue(null, DataManager.GetStatsData());
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        Engine.Reset();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }

    protected static T SetField<T>(T target, string field, object value)
    {
        // GetField on the runtime type does not return private fields declared on a base class, so
        // one base level is also tried; if neither has the field, f is null and SetValue throws.
        var f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
            ?? target.GetType().BaseType.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        f.SetValue(target, value);
        return target;
    }
}
