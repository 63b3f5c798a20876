/*
 * Shows mission progress as current divided by total. It drives both a fill amount and a marker
 * slid between two anchor points. It hides itself in static missions and redraws every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class MissionProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image _fillBar;
    [SerializeField]
    private RectTransform _markerStart;
    [SerializeField]
    private RectTransform _markerEnd;
    [SerializeField]
    private RectTransform _markerElement;

    private float _currentAmount;
    private float _totalAmount = 1f;

    void Start()
    {
        if (GameManager.Instance.IsInStaticMission())
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    void Update()
    {
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        _markerElement.position = Vector3.Lerp(_markerStart.position, _markerEnd.position, GetProgress());
        _fillBar.fillAmount = GetProgress();
    }

    private float GetProgress()
    {
        // For example, 30 of 120 gives 0.25, which fills a quarter of the bar and places the
        // marker a quarter of the way. Total starts at 1 until SetTotalAmount is called.
        return _currentAmount / _totalAmount;
    }

    public void SetTotalAmount(float pTotalAmount)
    {
        _totalAmount = pTotalAmount;
    }

    public void SetCurrentAmount(float pCurrentAmount)
    {
        _currentAmount = pCurrentAmount;
        UpdateVisuals();
    }

}
