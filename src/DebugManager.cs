using UnityEngine;

/// <summary>
/// Debug switches set in the inspector. Only a debug build's scene holds one, so Instance is null
/// otherwise and callers check it.
/// </summary>
public class DebugManager : MonoBehaviour
{
    [SerializeField] private bool _disableRarityFilter;

    private static DebugManager _instance;
    public static DebugManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Lets squad selection offer characters of every rarity.
    /// </summary>
    public bool DisableRarityFilter
    {
        get { return _disableRarityFilter; }
    }

    private void Awake()
    {
        _instance = this;
    }
}
