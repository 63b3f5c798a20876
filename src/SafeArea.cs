using UnityEngine;

public class SafeArea : MonoBehaviour
{
    void Awake()
    {
        var rect = gameObject.GetComponent<RectTransform>();

        // Pulls the top-right edge in by the top-right inset of the safe area and the bottom-left
        // edge in by the bottom-left inset.
        rect.offsetMin = Screen.safeArea.min;
        rect.offsetMax = Screen.safeArea.max - new Vector2(Screen.width, Screen.height);
    }

}
