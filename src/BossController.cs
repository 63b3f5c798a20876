/*
 * Supplies boss level files per environment, plus difficulty values that rise with the number of
 * boss levels served. Awake fills _bossLevels with the four files in order, or with only those
 * whose testing flag is set, and exposes the component through Instance. Each GetBossLevel call
 * raises a counter. The tempo, duration, speed and coin getters turn that counter into t = counter
 * / 4 for Mathf.Lerp, which clamps t to 0..1, so the values stop changing after four levels.
 * ResetBossLevel sets the counter back to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonoBehaviour
{
    [SerializeField]
    private TextAsset[] _bossFiles;

    private List<TextAsset> _bossLevels;
    private List<int> _currentLevels;

    public static bool _testingBossLevels;
    public static bool testingGrassBossLevel;
    public static bool testingDesertBossLevel;
    public static bool testingSnowBossLevel;
    public static bool testingLavaBossLevel;

    private const float MIN_TEMPO = 2.5f;
    private const float MAX_TEMPO = 3f;

    private const float MIN_DURATION = 1f;
    private const float MAX_DURATION = 1.5f;

    private const float MIN_SPEED = 6f;
    private const float MAX_SPEED = 7f;

    private const float MAX_ITERATION = 4f;

    private const float MIN_COINS_REWARD = 15f;
    private const float MAX_COINS_REWARD = 30f;

    private float _currentBossLevel;

    private static BossController _instance = null;

    public static BossController Instance
    {
        get
        {
            return _instance;
        }
    }


    private void Awake()
    {
        _bossLevels = new List<TextAsset>();

        _instance = this;
        _currentLevels = new List<int>();
        _currentLevels.Add(0);
        _currentLevels.Add(0);
        _currentLevels.Add(0);
        _currentLevels.Add(0);

        // Both branches index _bossFiles 0 to 3, so the inspector array needs at least four
        // entries. The else branch runs only when at least one flag is set, so the list is never
        // empty.
        if (!TestingBossLevels())
        {
            _bossLevels.Add(_bossFiles[0]);
            _bossLevels.Add(_bossFiles[1]);
            _bossLevels.Add(_bossFiles[2]);
            _bossLevels.Add(_bossFiles[3]);
        }
        else
        {
            if (testingGrassBossLevel)
            {
                _bossLevels.Add(_bossFiles[0]);
            }
            if (testingDesertBossLevel)
            {
                _bossLevels.Add(_bossFiles[1]);
            }
            if (testingSnowBossLevel)
            {
                _bossLevels.Add(_bossFiles[2]);
            }
            if (testingLavaBossLevel)
            {
                _bossLevels.Add(_bossFiles[3]);
            }
        }
    }

    public TextAsset GetBossLevel(EnvironmentController.EnvironmentState pState)
    {
        _currentBossLevel++;
        // The environment index wraps over the list. With a single testing flag set, every
        // environment gets that one file.
        return _bossLevels[(int)pState % _bossLevels.Count];
    }

    public int GetCoinsReward()
    {
        // When read after GetBossLevel, the first boss gives t = 0.25, so Lerp(15, 30) is 18.75,
        // truncated to 18. From the fourth boss on, the reward is 30.
        return (int)Mathf.Lerp(MIN_COINS_REWARD, MAX_COINS_REWARD, _currentBossLevel / MAX_ITERATION);
    }

    public void ResetBossLevel()
    {
        _currentBossLevel = 0f;
    }

    public static bool TestingBossLevels()
    {
        return testingGrassBossLevel || testingDesertBossLevel || testingSnowBossLevel || testingLavaBossLevel;
    }

    public float GetCurrentTempo()
    {
        // Tempo falls as levels pass; after two levels t = 0.5 and the tempo is 2.75.
        return Mathf.Lerp(MAX_TEMPO, MIN_TEMPO, _currentBossLevel / MAX_ITERATION);
    }

    public float GetCurrentEnemyDuration()
    {
        return Mathf.Lerp(MAX_DURATION, MIN_DURATION, _currentBossLevel / MAX_ITERATION);
    }

    public float GetCurrentEnemySpeed()
    {
        return Mathf.Lerp(MIN_SPEED, MAX_SPEED, _currentBossLevel / MAX_ITERATION);
    }
}
