/*
 * Lets the user spin a target transform about its local Y axis by dragging, and lets it coast
 * after a fast release. An EventTrigger on the same GameObject feeds pointer-down and pointer-up
 * into the component. While the pointer is held, Update sets the yaw from the horizontal pointer
 * offset since the press. After release, Update adds a per-frame inertia speed that decays to
 * zero, and pressing again cancels any coasting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickAndRotate : MonoBehaviour
{
	private const float MAX_INERTIA_SPEED = 25f;

	#region Script Asignables
	[SerializeField] private Canvas _mainCanvas;
	[SerializeField] private Transform _transformToRotate;
	#endregion

	#region Private Properties
	private bool _isRotating;
	private Vector3 _initialRotation;
	private float _rotationSpeed;
	private float _inertiaSpeed;
	private int _inertiaDirection;
	private bool _hasInertia;
	private float _inertiaDifference;
	private Vector3 _inertiaInitialRotation;

	private const float INERTIA_DECAY_SPEED = 0.5f;
	#endregion

	#region Public Properties
	[SerializeField] private float _speedMultiplier = 0.25f;
    #endregion
	
    private Vector2 _startingPosition = Vector2.zero;
    private bool _usesInertia = true;
    private Vector2 _lastPosition = Vector2.zero;

    private void Start()
	{
		// With no target the component removes itself at once, so Update never runs against a
		// missing transform.
		if (_transformToRotate == null)
		{
			DestroyImmediate(this);
			return;
		}

		SetupEventDelegates();
	}

	private void Update()
	{
		if (_isRotating)
		{
			// Yaw follows the horizontal offset from the press point: dragging 100 canvas units
			// left adds 100 * 0.25 = 25 degrees to the rotation captured at press time.
			var normalizedMousePosition = _startingPosition.x - GetMousePositionUI().x;
			var newRotation = normalizedMousePosition * _speedMultiplier;
			float prevEulerY = _transformToRotate.localEulerAngles.y;
			_transformToRotate.localEulerAngles = _initialRotation + new Vector3(0, newRotation, 0);

            if (_usesInertia)
            {
                // Holds only the last frame's yaw change, which the release check reads to decide
                // whether to coast.
                _rotationSpeed = _transformToRotate.localEulerAngles.y - prevEulerY;
            }

			_lastPosition = GetMousePositionUI();
		}
		
		// Each frame the speed first moves 0.5 toward zero and is then added, so a release speed
		// of 10 adds 9.5 + 9 + ... + 0.5 = 95 more degrees over about 20 frames.
		if (_hasInertia)
		{
			if (_inertiaDirection == -1)
			{
				_inertiaSpeed += INERTIA_DECAY_SPEED;

				if (_inertiaSpeed > 0)
				{
					_inertiaSpeed = 0;
					_hasInertia = false;
				}
			} else {
				_inertiaSpeed -= INERTIA_DECAY_SPEED;

				if (_inertiaSpeed < 0)
				{
					_inertiaSpeed = 0;
					_hasInertia = false;
				}
			}

			_inertiaDifference += _inertiaSpeed;
			_transformToRotate.localEulerAngles = _inertiaInitialRotation + new Vector3(0, _inertiaDifference, 0);
		}
	}

	public void ResetRotation()
	{
		_transformToRotate.localEulerAngles = Vector3.zero;
	}

	private void SetupEventDelegates()
	{
		// GetComponent returns null without an EventTrigger, so the component needs one on the
		// same GameObject.
		var eventTrigger = GetComponent<EventTrigger>();

		var pointerDownEntry = new EventTrigger.Entry();
		pointerDownEntry.eventID = EventTriggerType.PointerDown;
		pointerDownEntry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
		eventTrigger.triggers.Add(pointerDownEntry);

		var pointerUpEntry = new EventTrigger.Entry();
		pointerUpEntry.eventID = EventTriggerType.PointerUp;
		pointerUpEntry.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
		eventTrigger.triggers.Add(pointerUpEntry);
	}

    public void OnPointerDownDelegate(PointerEventData data)
    {
        Debug.Log("OnPointerDownDelegate called.");

        _isRotating = true;
        _startingPosition = GetMousePositionUI();
        _lastPosition = _startingPosition;
        _initialRotation = _transformToRotate.localEulerAngles;

        _inertiaInitialRotation = _initialRotation;
        _inertiaDifference = 0;
        _inertiaSpeed = 0;
        _hasInertia = false;
    }

    public void OnPointerUpDelegate(PointerEventData data)
    {
        _isRotating = false;

        if (_usesInertia)
        {
            // Don't add velocity if this is a click.
            if (_rotationSpeed > 3 || _rotationSpeed < -3)
            {
                _hasInertia = true;
                _inertiaSpeed = _rotationSpeed;
                // Coasting speed is capped at 25 degrees per frame in either direction and starts
                // from the current yaw.
                _inertiaSpeed = Mathf.Clamp(_inertiaSpeed, -MAX_INERTIA_SPEED, MAX_INERTIA_SPEED);
                _inertiaInitialRotation = _transformToRotate.localEulerAngles;
                _inertiaDifference = 0;

                if (_rotationSpeed < 0)
                {
                    _inertiaDirection = -1;
                }
                else
                {
                    _inertiaDirection = 1;
                }
            }
        }
    }

	private Vector2 GetMousePositionUI()
	{
		var pos = Vector2.zero;

		if (_mainCanvas != null)
		{
			// The mouse button takes priority over touch. With no canvas, no held button and no
			// touch, the result is (0,0) in canvas space.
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
}
