using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableDepthBuffer : MonoBehaviour {
    //"Usually cameras are set not to render depth buffer for optimization reasons. Some legacy shaders that use renderer’s depth buffer (e.g. Particles/*Soft*) won’t work correctly without it, so we’ll requiring this camera to render it." -UnityDocs
    public bool enable = true;
    void Start () {
        Set ();
    }
 
    void Set () {
        if (enable) {
            // |= adds the depth flag and keeps any modes already set. enable is read only at
            // Start.
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        }
    }
}
