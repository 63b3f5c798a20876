using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the host's player afresh in a new data folder, as `dotnet run --project host` does.</summary>
    public abstract class GameRun : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameRun()
        {
            EngineLoop.Reset();
            ForgetSubscribers();
            Host.Player.Start(DataPath);
        }

        /// <summary>Empties what a fresh process starts without: the game's static event subscriptions.</summary>
        private static void ForgetSubscribers()
        {
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
                if (!t.IsGenericTypeDefinition)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) f.SetValue(null, null);
            ((IDictionary)typeof(Messenger).GetField("_eventTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }

        /// <summary>Quits and starts the player again on the same data folder.</summary>
        protected void Restart()
        {
            Host.Player.Quit();
            EngineLoop.Reset();
            Host.Player.Start(DataPath);
        }

        protected static GameObject Find(string name) { return GameObject.Find(name); }

        public void Dispose()
        {
            Host.Player.Quit();
            EngineLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
