// The start: stands in for the Unity player. Sets the data folder, registers the scenes, loads the first one and
// steps frames while it reads typed commands (wait SECONDS, tap NAME, show, notification ID, quit) from standard
// input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            Player.Start(string.IsNullOrEmpty(dataPath) ? Path.Combine(AppContext.BaseDirectory, "PersistentData") : dataPath);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                string arg = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "": break;
                    case "wait": EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "tap": Console.WriteLine(Player.Tap(arg) ? "tapped " + arg : "no active object named " + arg); break;
                    case "show": Console.Write(Player.Show()); break;
                    case "notification": Console.WriteLine(int.TryParse(arg, out int id) && Player.OpenNotification(id) ? "opened from notification " + arg : "no pending notification " + arg); break;
                    case "quit": Player.Quit(); return 0;
                    default: Console.WriteLine("commands: wait SECONDS | tap NAME | show | notification ID | quit"); break;
                }
            }
            Player.Quit();
            return 0;
        }
    }
}
