/*
 * Detects a quick tap on this object and asks the assigned MenuCharacter to play its next
 * animation. Pointer down and up arrive through EventTrigger entries added in Start, so an
 * EventTrigger must be on the same GameObject. Pointer down records the time and canvas-local
 * position, Update refreshes the last position while pressed, and pointer up accepts the gesture
 * only if it was short and moved little.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapAnimateCharacter : MonoBehaviour {

	const float DISTANCE_DIFFERENCE_FOR_TAP = 200f;
	const float TIME_DIFFERENCE_FOR_TAP = 0.5f;

	[SerializeField]
	private Canvas _mainCanvas;

	private float _timeDown = 0f;
	private MenuCharacter _menuCharacter;
	private bool _isTapping = false;
	private Vector2 _startingPosition = Vector2.zero;
	private Vector2 _lastPosition = Vector2.zero;

	// Use this for initialization
	void Start () {
		SetupEventDelegates();
	}
	
	// Update is called once per frame
	void Update () {
		if (_isTapping)
		{
			_lastPosition = GetMousePositionUI();
		}
	}

	private void SetupEventDelegates() 
	{
		EventTrigger trigger = GetComponent<EventTrigger>();
             
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry2);
	}

	 public void OnPointerDownDelegate(PointerEventData data)
	 {
		_startingPosition = GetMousePositionUI();
		_timeDown = Time.time;
		_isTapping = true;
	 }

	 public void OnPointerUpDelegate(PointerEventData data)
	 {
		_isTapping = false;

		if (TimeAllowsIt() && PositionAllowsIt())
		{
			PlayNextAnimation();
		}
	 }

	 private bool PositionAllowsIt()
	 {
		float distance = Vector2.Distance(_startingPosition, _lastPosition);

		Debug.Log("_startingPosition:" + _startingPosition);
		Debug.Log("_lastPosition:" + _lastPosition);

		Debug.Log("distance:" + distance);
		
		// Distance is in the canvas rectangle's local units; for example, (0,0) to (150,50) is
		// about 158, under 200, so it counts as a tap.
		return distance < DISTANCE_DIFFERENCE_FOR_TAP;

	 }

	 private bool TimeAllowsIt()
	 {
		// The press must be held under 0.5 s; for example, down at 10.0 and up at 10.3 passes.
		return (Time.time - _timeDown) < TIME_DIFFERENCE_FOR_TAP;
	 }

	 private void PlayNextAnimation()
	 {
		// Nothing plays until AssignMenuCharacter has supplied a character.
		if (_menuCharacter != null)
		{
					 _menuCharacter.ManuallyPlayNextAnimation();
		}
	 }

	 private Vector2 GetMousePositionUI()
	 {
		Vector2 pos = Vector2.zero;
		if (_mainCanvas != null)
		{
			// Mouse button 0 takes precedence over touch; with neither input, or with no canvas,
			// the result is Vector2.zero.
			if (Input.GetMouseButton(0))
			{
				RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out pos);
			}
			else if (Input.touchCount > 0)
			{
				RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.touches[0].position, _mainCanvas.worldCamera, out pos);
			}
		}

		return pos;
	 }

	public void AssignMenuCharacter(MenuCharacter pMenuCharacter)
	{
		_menuCharacter = pMenuCharacter;
	}
}
