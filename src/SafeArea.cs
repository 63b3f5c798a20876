using UnityEngine;

public class SafeArea : MonoBehaviour
{
    void Awake()
    {
        var rect = gameObject.GetComponent<RectTransform>();

        // Pulls the top-right edge in by the bottom-left inset of the safe area. The bottom-left
        // offset of this RectTransform is left unchanged.
        rect.offsetMax = -Screen.safeArea.min;
    }

}
