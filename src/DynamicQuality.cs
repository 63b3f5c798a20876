using UnityEngine;

/// <summary>
/// Starts in high quality and measures the frame rate; once a sample of _sampleSeconds averages
/// below _minimumFramesPerSecond, the game stays in low quality (cracked materials and similar
/// effects are skipped).
/// </summary>
public class DynamicQuality : MonoBehaviour
{
    [SerializeField] private float _minimumFramesPerSecond = 25f;
    [SerializeField] private float _sampleSeconds = 3f;

    private static DynamicQuality _instance;

    private bool _highQuality = true;
    private float _sampledTime;
    private int _sampledFrames;

    /// <summary>
    /// Created on first use when no scene holds one, like PoolManager.
    /// </summary>
    public static DynamicQuality Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("DynamicQuality").AddComponent<DynamicQuality>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool IsInHighQuality()
    {
        return _highQuality;
    }

    private void Update()
    {
        if (!_highQuality)
        {
            return;
        }

        _sampledTime += Time.unscaledDeltaTime;
        _sampledFrames++;

        if (_sampledTime >= _sampleSeconds)
        {
            if (_sampledFrames / _sampledTime < _minimumFramesPerSecond)
            {
                _highQuality = false;
            }

            _sampledTime = 0f;
            _sampledFrames = 0;
        }
    }
}
