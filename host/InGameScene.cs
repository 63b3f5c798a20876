// The host's "InGame" scene: the game's run objects and the values filling cannot guess.
using UnityEngine;

namespace Host
{
    public static partial class GameScenes
    {
        private static void BuildInGame()
        {
            GameObject root = new GameObject("InGame");
            InGameElements(root);
            InGameEnd(root);
        }

        // Each part of the run sets, in its own file under host/InGame/, the values its jobs need.
        static partial void InGameElements(GameObject root);
        static partial void InGameEnd(GameObject root);
    }
}
