// The host's "Menus" scene: the game's menu objects and the values filling cannot guess.
using UnityEngine;

namespace Host
{
    public static partial class GameScenes
    {
        private static void BuildMenus()
        {
            new GameObject("Menus");
        }
    }
}
