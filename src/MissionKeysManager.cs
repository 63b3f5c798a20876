using UnityEngine;

/// <summary>
/// Keeps at most one mission key on the board: RowHandler asks ShouldGenerateKey before spawning
/// one and records it in KeyOnBoard; a key that leaves the board (destroyed by a bomb or collected)
/// must clear it through OnMissionKeyDestroyed. Lives in the game scene, so each run starts with
/// no key.
/// </summary>
public class MissionKeysManager : MonoBehaviour
{
    private static MissionKeysManager _instance;

    private bool _keyOnBoard;

    /// <summary>
    /// Created on first use when the scene holds none, like PoolManager.
    /// </summary>
    public static MissionKeysManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MissionKeysManager").AddComponent<MissionKeysManager>();
            }

            return _instance;
        }
    }

    public bool KeyOnBoard
    {
        get { return _keyOnBoard; }
        set { _keyOnBoard = value; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public bool ShouldGenerateKey()
    {
        return !_keyOnBoard;
    }

    public void OnMissionKeyDestroyed()
    {
        _keyOnBoard = false;
    }
}
