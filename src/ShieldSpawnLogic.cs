/*
 * Holds a single flag that gates natural shield spawns. StartShieldSpawning clears the flag and
 * starts the serialized Timer for a random 20 to 40 seconds; when the timer calls FinishedTiming
 * the flag turns true and stays true until StartShieldSpawning is called again.
 * RowHandler.SpawnRandomShield reads it through GetGenerateShield.
 */
using UnityEngine;


/// <summary>
/// Imposta i tempi di spawn degli scudi nella partita
/// </summary>
public class ShieldSpawnLogic : MonoBehaviour {


    #region Singleton

    private static ShieldSpawnLogic _instance;

    //* The ShieldSpawnLogic public instance
    public static ShieldSpawnLogic Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    #region Variables

    private bool _canGenerateShield;

    private const float MIN_SPAWN_TIME = 20f;
    private const float MAX_SPAWN_TIME = 40f;

    [SerializeField] private Timer _timer;

    #endregion

    // Use this for initialization
    void Awake () {
        // The first instance to wake claims the singleton; any later one destroys its whole
        // GameObject. Instance is null until some instance has woken.
        if (ShieldSpawnLogic._instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        ShieldSpawnLogic._instance = this;
    }

    public bool GetGenerateShield()
    {
        return _canGenerateShield;
    }

    public void StartShieldSpawning() {

        // The float overload of Random.Range gives a duration between 20 and 40 seconds, inclusive
        // of both ends.
        float randomTime = Random.Range(MIN_SPAWN_TIME, MAX_SPAWN_TIME);

        _canGenerateShield = false;

        _timer.StartTiming(randomTime, true, FinishedTiming);
    
    }

    public bool FinishedTiming()
    {
        _canGenerateShield = true;
        return true;
    }
}
