/*
 * Tapping the start area resets the GameManager's variables first and then starts the game.
 */
using UnityEngine;

public class StartHitArea : MonoBehaviour
{
    public void OnHitAreaTap()
    {
        GameManager.Instance.ResetVariables();
        GameManager.Instance.StartGame();
    }
}
