/*
 * Turns a quick swipe that starts on a given UI image into a roulette spin. Update stores the time
 * and screen position when a press begins over _imageStartSwipe. On release, it accepts the
 * gesture only if it was shorter than maxSwipeTimeDuration and longer than minSwipeDistance in
 * screen-space units. SwipeFunc then maps both points to world space through the main camera and
 * divides their distance by the duration. From that speed it picks a slow, medium or fast spin on
 * rouletteVisualizationScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class RouletteSwipeScript : MonoBehaviour
{
    /// <summary>
    /// These are world units per second: speeds below 10 spin slowly, speeds between 10 and 25 spin
    /// at medium speed, and higher speeds spin fast.
    /// </summary>
    private const float MEDIUM_SWIPE_SPEED = 10f;
    private const float FAST_SWIPE_SPEED = 25f;


    public enum SwipeSpeed
    {
        SlowSwipe = 0,
        MediumSwipe = 1,
        FastSwipe = 2,
    }

    public Image _imageStartSwipe;
    public float maxSwipeTimeDuration;
    public float minSwipeDistance; //relativeScreenFactor
    //Swipe variables
    private float _startTime;
    private float _endTime;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private float _swipeDistance;
    private float _swipeTime;
    private bool _startedTouch;

    public RouletteVisualization rouletteVisualizationScript;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (StartedTouch())
        {
            _startTime = Time.time;
            _startPos = TouchPosition();
            _startedTouch = true;
        }
        else if (EndedTouch() && _startedTouch)
        {
            // A release counts only after a press that began over the start image, and releases
            // after any other press are ignored.
            _startedTouch = false;
            _endTime = Time.time;
            _endPos = TouchPosition();

            _swipeDistance = (_endPos - _startPos).magnitude;
            _swipeTime = _endTime - _startTime;

            if (_swipeTime < maxSwipeTimeDuration && _swipeDistance > minSwipeDistance)
            {
                SwipeFunc();
            }
        }
    }

    //<summary>
    //Returns true if the player just pressed the screen, also is used to <para>make sure the player is touching the swipe region</para>
    //</summary>
    private bool StartedTouch()
    {
        // A press is mouse button 0 going down or the first touch entering Began. It is then
        // rejected unless a UI raycast at that point hits _imageStartSwipe.
        bool _startedTouch = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);

        if (_startedTouch == true)
        {
            Vector3 _touchPosition = Vector3.zero;

            if (Input.GetMouseButtonDown(0))
            {
                _touchPosition = Input.mousePosition;
            }
            else
            {
                _touchPosition.x = Input.GetTouch(0).position.x;
                _touchPosition.y = Input.GetTouch(0).position.y;
            }

            if (!TouchingStartingElement(_touchPosition))
            {
                _startedTouch = false;
            }
        }

        return _startedTouch;
    }

    //<summary>
    //Returns the touch position of the player
    //</summary>
    private Vector3 TouchPosition()
    {
        Vector3 _touchPosition = Vector3.zero;
        // If the mouse went down or up this frame, its position is used. Otherwise the first
        // touch's position is used, or zero when nothing is touching.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            _touchPosition = Input.mousePosition;
        }
        else if (Input.touches.Length > 0)
        {
            _touchPosition.x = Input.GetTouch(0).position.x;
            _touchPosition.y = Input.GetTouch(0).position.y;
        }

        return _touchPosition;
    }

    //<summary>
    //Returns true if the roulette players released the input
    //</summary>
    private bool EndedTouch()
    {
        bool _releasedInput = Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);

        return _releasedInput;
    }

    //<summary>
    //Hace que la ruleta gire dependiendo de la velocidad del gesto
    //</summary>
    private void SwipeFunc()
    {
        Vector3 _worldPointStart = Camera.main.ScreenToWorldPoint(_startPos);
        Vector3 _worldPointEnd = Camera.main.ScreenToWorldPoint(_endPos);
        float _worldDistance = (_worldPointEnd - _worldPointStart).magnitude;
        // Example: a 3-unit world swipe over 0.2 s gives 15, which selects the medium spin.
        float _worldSpeed = _worldDistance / _swipeTime;

        if(_worldSpeed < MEDIUM_SWIPE_SPEED)
        {
            rouletteVisualizationScript.SpinRoulette(RouletteScript.SpinSpeed.SlowSpin);
        }
        else if(_worldSpeed > MEDIUM_SWIPE_SPEED && _worldSpeed < FAST_SWIPE_SPEED)
        {
            rouletteVisualizationScript.SpinRoulette(RouletteScript.SpinSpeed.MediumSpin);
        }
        else
        {
            rouletteVisualizationScript.SpinRoulette(RouletteScript.SpinSpeed.FastSpin);
        }
    }

    //<summary>
    //Returns true if the player is touching the right region
    //</summary>
    private bool TouchingStartingElement(Vector3 pTouchPosition)
    {
        // This raycasts all UI under the point through the current EventSystem and accepts the
        // first result whose GameObject is the start image, wherever it sits in the hit list.
        PointerEventData _pointer = new PointerEventData(EventSystem.current);
        _pointer.position = new Vector2(pTouchPosition.x, pTouchPosition.y);

        List<RaycastResult> _raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(_pointer, _raycastResults);

        bool answer = false;

        if (_raycastResults.Count > 0)
        {
            for (int i = 0; i < _raycastResults.Count && !answer; i++)
            {
                if (_raycastResults[i].gameObject == _imageStartSwipe.gameObject)

                {
                    answer = true;
                }
            }
        }

        return answer;
    }
}
