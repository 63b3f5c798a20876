/*
 * Singleton that gates enemy generation behind a repeating-interval timer. StartEnemyInterval
 * closes the gate and starts the injected Timer for 10 seconds with FinishedTiming as its
 * callback, which reopens it. Callers poll GetCanGenerateEnemy, which also requires the static
 * EnemyOverride flag to be set.
 */
using UnityEngine;

public class EnemySpawnLogic : MonoBehaviour
{
    private static EnemySpawnLogic _instance = null;
    public static EnemySpawnLogic Instance
    {
        get { return _instance; }
    }

    private const float SPAWN_TIME_BETWEEN_ENEMIES = 10;

    [SerializeField] private Timer _timer;

    private bool _canGenerateEnemy;

    private static bool _enemyDebugOverride;
    public static bool EnemyOverride
    {
        get { return _enemyDebugOverride; }
        set { _enemyDebugOverride = value; }
    }

    private void Awake()
    {
        // The first instance to wake claims the static slot; any later copy destroys its own
        // GameObject.
        if (_instance != null) // Check for singleton process
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    public bool GetCanGenerateEnemy()
    {
        // Both conditions must hold, so while EnemyOverride is false no enemy is generated even
        // after the interval ends.
        return _canGenerateEnemy && _enemyDebugOverride;
    }

    public void StartEnemyInterval()
    {
        _canGenerateEnemy = false;

        _timer.StartTiming(SPAWN_TIME_BETWEEN_ENEMIES, true, FinishedTiming);
    }

    public bool FinishedTiming()
    {
        _canGenerateEnemy = true;

        return true;
    }
}
