/*
 * Sets a renderer's main texture to the option at the environment's enum index, skipping states
 * beyond the array.
 */
using UnityEngine;

public class EnvironmentTexture : MonoBehaviour
{

    [SerializeField]
    private Renderer _renderer = null;
    [SerializeField]
    private Texture[] _options;

    /// <summary>
    /// Replaces any serialized renderer with the one on this object.
    /// </summary>
    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    public void UpdateTile(EnvironmentController.EnvironmentState pState)
    {
        if (_options.Length > (int)pState)
        {
            // Reading material gives this renderer its own material instance, so shared assets are
            // not changed.
            _renderer.material.mainTexture = _options[(int)pState];
        }
    }


}
