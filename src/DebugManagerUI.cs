using UnityEngine;

/// <summary>
/// Shows the performance panel (frame counter) while showPerformancePanel is set; the options
/// screen's debug toggle sets it. The panel must be another object than this one.
/// </summary>
public class DebugManagerUI : MonoBehaviour
{
    public static bool showPerformancePanel = false;

    [SerializeField] private GameObject _performancePanel;

    private void Update()
    {
        if (_performancePanel != null && _performancePanel.activeSelf != showPerformancePanel)
        {
            _performancePanel.SetActive(showPerformancePanel);
        }
    }
}
