using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class GeneralFunctions
{
    /// <summary>
    /// Loads the prefab at pPath under a Resources folder and returns a new instance of it, or null
    /// (with an error in the log) when there is no such prefab.
    /// </summary>
    public static GameObject InstantiateFromResources(string pPath)
    {
        GameObject prefab = Resources.Load<GameObject>(pPath);
        if (prefab == null)
        {
            Debug.LogError("No prefab in Resources at " + pPath);
            return null;
        }

        return Object.Instantiate(prefab);
    }
}
