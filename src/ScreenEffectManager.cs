/*
 * Switches the camera's post-processing profile and overlay objects to match a chosen screen
 * filter, and is reached through a static instance. ActivateScreenFilterEffect first calls
 * DeactivateAllEffects to clear the profile and hide both overlays, then turns on the profile and
 * overlay that belong to the requested filter.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class ScreenEffectManager : MonoBehaviour
{
    private static ScreenEffectManager _instance = null;
    public static ScreenEffectManager Instance
    {
        get
        {
            // Falls back to a scene search when this is read before Awake has stored the instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScreenEffectManager>();
            }

            return _instance;
        }
    }

    [SerializeField]
    private Transform _scanLines;
    [SerializeField]
    private PostProcessingBehaviour _cameraPosProcessing;
    [SerializeField]
    private PostProcessingProfile _orangeProfile;

    [SerializeField]
    private Transform _hipstetImage;
    [SerializeField]
    private PostProcessingProfile _hipsterProfile;

    [SerializeField]
    private PostProcessingProfile _blackAndWhiteProfile;

    private void Awake()
    {
        _instance = this;
    }

    public void ActivateScreenFilterEffect(Characters.ScreenFilter pFilter)
    {
        // Clearing first means that switching from Instagram to Sunset also hides the image
        // overlay, which the Sunset branch does not touch.
        DeactivateAllEffects();
        if (pFilter == Characters.ScreenFilter.CRT)
        {
            _scanLines.gameObject.SetActive(true);
            _cameraPosProcessing.enabled = true;
            _cameraPosProcessing.profile = _blackAndWhiteProfile;
        }
        else if (pFilter == Characters.ScreenFilter.Sunset)
        {
            _cameraPosProcessing.enabled = true;
            _cameraPosProcessing.profile = _orangeProfile;
        }
        else if (pFilter == Characters.ScreenFilter.Instagram)
        {
            _cameraPosProcessing.enabled = true;
            _cameraPosProcessing.profile = _hipsterProfile;
            _hipstetImage.gameObject.SetActive(true);
        }
        // Overrides whatever the filter branch set: on OpenGL ES 2 devices post-processing stays
        // off even for CRT, while the scan lines remain visible.
        if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2)
        {
            _cameraPosProcessing.enabled = false;
        }
        else
        {
            _cameraPosProcessing.enabled = true;
        }

        // This check comes last because the device check above turns post-processing back on for
        // every device that is not OpenGL ES 2.
        if(pFilter == Characters.ScreenFilter.None)
        {
            _cameraPosProcessing.enabled = false;
        }
    }

    public void DeactivateAllEffects()
    {
        _cameraPosProcessing.profile = null;
        _scanLines.gameObject.SetActive(false);
        _hipstetImage.gameObject.SetActive(false);
    }
}
