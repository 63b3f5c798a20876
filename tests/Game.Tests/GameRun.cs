using System;
using System.Collections;
using System.Collections.Generic;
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
            FreshStatics();
            Host.Player.Start(DataPath);
        }

        private static readonly List<KeyValuePair<FieldInfo, object>> s_freshStatics = new List<KeyValuePair<FieldInfo, object>>();

        /// <summary>The game's static fields as a fresh process has them, taken before any test runs the game.</summary>
        static GameRun()
        {
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
                if (!t.IsGenericTypeDefinition)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral)
                        {
                            object v = f.GetValue(null);
                            s_freshStatics.Add(new KeyValuePair<FieldInfo, object>(f, v is ICollection c && !(v is Array) ? new ArrayList(c) : v));
                        }
        }

        /// <summary>Puts the game's static fields (subscriptions, flags, lists) back as a fresh process starts with them.</summary>
        private static void FreshStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> fresh in s_freshStatics)
            {
                object now = fresh.Key.GetValue(null);
                if (fresh.Value is ArrayList items && now is IList list) { list.Clear(); foreach (object i in items) list.Add(i); }
                else if (fresh.Value is ArrayList entries && now is IDictionary map) { map.Clear(); foreach (DictionaryEntry e in entries) map[e.Key] = e.Value; }
                else if (!fresh.Key.IsInitOnly) fresh.Key.SetValue(null, fresh.Value);
            }
        }

        /// <summary>Quits and starts the player again on the same data folder.</summary>
        protected void Restart()
        {
            Host.Player.Quit();
            EngineLoop.Reset();
            Host.Player.Start(DataPath);
        }

        protected static GameObject Find(string name) { return GameObject.Find(name); }
        protected static bool Active(string name) { GameObject go = Find(name); return go != null && go.activeInHierarchy; }
        protected static string State { get { return MenusController.Instance.CurrentState.GetStateName(); } }

        /// <summary>Steps the boot until the menus show the main menu (20 s at most).</summary>
        protected static void WaitForMainMenu()
        {
            for (int i = 0; i < 20 && !(MenusController.Instance != null && State == MainMenuState.STATE_NAME); i++) EngineLoop.Run(1f);
        }

        /// <summary>Taps each object in turn, half a second apart.</summary>
        protected static void Tap(params string[] names)
        {
            foreach (string n in names) { Assert.True(Host.Player.Tap(n), "no " + n); EngineLoop.Run(0.5f); }
        }

        public void Dispose()
        {
            Host.Player.Quit();
            EngineLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
