/*
 * Lets the user spin a UI wheel by dragging with the mouse or the first touch, and lets it coast
 * after release. Update starts a drag when StartedTouch fires and saves the pointer position and
 * the wheel's z angle. While the drag lasts, it turns the wheel by how far the pointer's angle
 * around the wheel's center has swept since then. Every frame it also takes the z change since the
 * previous frame as a speed, trims it by DECELERATION_SPEED and adds it again. This keeps the
 * wheel turning after release until the speed falls below 0.2 degrees per frame.
 */
using UnityEngine;

public class RouletteDragSpin : MonoBehaviour
{
    #region PRIVATE_MEMBERS
    private bool _touchStarted;
    private Vector3 _startPosition, _currentPosition;
    private Vector3 _centerPosition;
    private float _startAngle;
    /// <summary>
    /// Z angle at the end of the previous frame; its difference from the current angle gives the
    /// per-frame speed.
    /// </summary>
    private float _oldRotationAngle;
    private float _rotationSpeed;
    /// <summary>
    /// Speed lost per frame in degrees, so a spin of 3 degrees per frame drops by 0.01 each frame.
    /// </summary>
    private const float DECELERATION_SPEED = 0.01f;
    #endregion

    #region MONOBEHAVIOUR_METHODS
    void Start()
    {
    }

    void Update()
    {
        if (StartedTouch())
        {
            _startPosition = TouchPosition();
            _currentPosition = TouchPosition();

            _startAngle = transform.rotation.eulerAngles.z;
            _touchStarted = true;



        }


        if (EndedTouch())
        {
            _touchStarted = false;
        }

        if (_touchStarted)
        {

            _currentPosition = TouchPosition();
            _centerPosition = new Vector3(RectTransformToScreenSpace(GetComponent<RectTransform>()).center.x, RectTransformToScreenSpace(GetComponent<RectTransform>()).center.y, 0);
            float currentAngle = CalculateRotationAngle(_currentPosition, _centerPosition);
            float startAngle = CalculateRotationAngle(_startPosition, _centerPosition);

            // Adding the swept angle to the angle saved at touch start keeps the grabbed point
            // under the pointer, instead of snapping the wheel to the pointer's own angle.
            transform.rotation = Quaternion.Euler(0f, 0f, _startAngle + (currentAngle - startAngle));


        }


        // If z went from 100 to 103, the speed is 3; it is trimmed to 2.99 and added, giving
        // 105.99. The next frame measures 2.99 and trims it to 2.98.
        _rotationSpeed = transform.rotation.eulerAngles.z - _oldRotationAngle;
        if (Mathf.Abs(_rotationSpeed) < 0.2f)
        {
            _rotationSpeed = 0;
        }
        else
        {
            _rotationSpeed -= Mathf.Sign(_rotationSpeed) * DECELERATION_SPEED;
            
            Debug.Log("CalculateFinalAngle():" + CalculateFinalAngle());
        }
        _oldRotationAngle = transform.rotation.eulerAngles.z;

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + _rotationSpeed);
    }
    #endregion

    #region PRIVATE_METHODS

    private float CalculateFinalAngle()
    {
        // Predicts where coasting ends by replaying the decay. A speed of 3 gives 300 steps that
        // add 3, 2.99 and so on down to 0.01, about 451.5 degrees in all, so from 100 it returns
        // 191.5.
        int steps = Mathf.RoundToInt(Mathf.Abs(_rotationSpeed / DECELERATION_SPEED));
        float finalAngle = transform.rotation.eulerAngles.z;
        float iterationSpeed = _rotationSpeed;

        for (int i = 0; i < steps; i++)
        {
            finalAngle += iterationSpeed;
            iterationSpeed -= Mathf.Sign(_rotationSpeed) * DECELERATION_SPEED;
        }

        return finalAngle % 360;
    }

    private float CalculateRotationAngle(Vector3 pPosition, Vector3 pCenter)
    {   // Converting from Radians to Degrees along the way
        // Angle in degrees of the vector from the pointer to the center, between -180 and 180.
        // Only differences between two such angles are used.
        return 180f / Mathf.PI * Mathf.Atan2(pCenter.y - pPosition.y,
                             pCenter.x - pPosition.x);
    }

    private Rect RectTransformToScreenSpace(RectTransform transform)
    {
        // The rect is built around transform.position, so its center is that position, and
        // _centerPosition is the wheel's position in x and y.
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size*0.5f), size);
    }

    private bool StartedTouch()
    {
        bool startedTouch = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);

        if (startedTouch)
        {
            Vector3 pos = Vector3.zero;
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
            }
            else
            {
                pos.x = Input.GetTouch(0).position.x;
                pos.y = Input.GetTouch(0).position.y;
            }
        }

        return startedTouch;
    }

    private Vector3 TouchPosition()
    {
        Vector3 position = Vector3.zero;
        // Mouse state takes priority over touches; with neither present, the result is the zero
        // vector.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButton(0))
        {
            position =  Input.mousePosition;
        }
        else if (Input.touches.Length > 0)
        {
            position.x = Input.GetTouch(0).position.x;
            position.y = Input.GetTouch(0).position.y;
        }

        return position;
    }

    private bool EndedTouch()
    {
        bool endedTouch = Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);

        return endedTouch;
    }
    #endregion
}
