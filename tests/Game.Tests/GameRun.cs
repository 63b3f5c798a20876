using System;
using System.IO;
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
            Host.Player.Start(DataPath);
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
