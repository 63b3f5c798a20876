/*
 * Forwards pointer down and up events from this hit area to the TreeCharacterButton on this object
 * or its parents, which Awake looks up and caches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TreeButtonHitArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool _evaluateUnlockDebug;
    private float _holdStartTime;

    private const float TAPHOLD_UNLOCK_TIME = 1f;

    private TreeCharacterButton _characterButton;

    private void Awake()
    {
        _characterButton = GetComponentInParent<TreeCharacterButton>();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        _characterButton.OnPointerUp(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _characterButton.OnPointerDown(eventData);
    }
}
