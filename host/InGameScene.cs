// The host's "InGame" scene: the game's run objects and the values filling cannot guess.
using UnityEngine;

namespace Host
{
    public static partial class GameScenes
    {
        private static void BuildInGame()
        {
            new GameObject("InGame");
        }
    }
}
