/*
 * Turns mouse or touch input into moves of the game character onto grid hit areas. Each frame,
 * Update asks IsTouchingScreen whether the input counts as a tap or drag. If it does,
 * AnalyzePossible casts a ray from the screen point and gathers the nearby hit areas in the
 * current grid. It keeps the ones allowed by bombs and the character's powers, then places the
 * character on the area that best overlaps a box around the hit point. Input over UI buttons is
 * ignored, and _lastHitArea skips an area that was just chosen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// These are static, so all handlers share them. With dragEnabled set, a held mouse button or a
    /// moving touch keeps triggering placement, not only the first press.
    /// </summary>
    public static bool dragEnabled = true;
    /// <summary>
    /// When this is set, a held pointer still counts as touching if it lies over a hit area that
    /// has a coin or is draggable, even with dragEnabled off.
    /// </summary>
    public static bool hybridDragEnabled = true;

    [SerializeField]
    private LayerMask _moveMask;

    /// <summary>
    /// Holds the area the character was last placed on. A drag that stays over one cell therefore
    /// places the character only once.
    /// </summary>
    private HitAreaScript _lastHitArea;

    private const string BOMBS_LAYER = "Bomb";

    void Update()
    {
        if (IsTouchingScreen())
        {
            AnalyzePossible(ScreenTouchPosition());
        }
    }

    /// <summary>
    /// Checks the input sources in a fixed order and returns at the first match: a fresh mouse
    /// press, a held mouse button with drag on, the coin or draggable check, a new touch, then a
    /// moving touch with drag on. Only a fresh press or a new touch sets PlayTeleportSound.
    /// </summary>
    private bool IsTouchingScreen()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GameManager.Instance.Character.PlayTeleportSound = true;

            return true;
        }
        if (dragEnabled && Input.GetMouseButton(0)) return true;
        if (hybridDragEnabled && OnTopOfCoinedHitArea()) return true;

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                GameManager.Instance.Character.PlayTeleportSound = true;

                return true;
            }
              
            if (dragEnabled)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A stationary touch does not count here, because only the Moved phase sets touching.
    /// </summary>
    private bool OnTopOfCoinedHitArea()
    {
        bool toReturn = false;
        Vector3 touchPosition = Vector3.zero;
        bool touching = false;

        if (Input.GetMouseButton(0))
        {
            touching = true;
            touchPosition = Input.mousePosition;
        }
        else if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                touching = true;
                touchPosition = Input.touches[0].position;
            }
        }

        if (touching && !TouchingButtons(touchPosition) && Camera.main != null)
        {
            Ray pointerRay = Camera.main.ScreenPointToRay(touchPosition);
            Debug.DrawRay(pointerRay.origin, pointerRay.direction * 1000, Color.yellow);
            RaycastHit touchRay;
            // This raycast has no mask, so the nearest collider on any layer decides. On a miss,
            // the out struct keeps its default value and its collider is null.
            Physics.Raycast(pointerRay, out touchRay);
            if (touchRay.collider != null)
            {
                HitAreaScript hitArea = touchRay.collider.GetComponent<HitAreaScript>();
                if (hitArea != null)
                {
                    if (hitArea.HasCoin() || hitArea.IsDraggable())
                    {
                        toReturn = true;
                    }
                }

            }
        }

        return toReturn;
    }

    /// <summary>
    /// Converts a first press or new touch to a world point and reports whether a sphere of radius
    /// 1 there overlaps this object's own collider.
    /// </summary>
    private bool ScreenTouched()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main != null)
        {
            Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (!TouchingButtons(touchPosition))
            {
                Collider[] hitColliders = Physics.OverlapSphere(touchPosition, 1F);
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i] == GetComponent<Collider>())
                        return true;
                }
            }

            return false;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (Camera.main != null)
                {
                    Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                    if (!TouchingButtons(touchPosition))
                    {
                        Collider[] hitColliders = Physics.OverlapSphere(touchPosition, 1F);
                        for (int i = 0; i < hitColliders.Length; i++)
                        {
                            if (hitColliders[i] == GetComponent<Collider>())
                                return true;
                        }
                    }
                }

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the first touch while any touch is still active; otherwise it uses the mouse position.
    /// </summary>
    private Vector3 ScreenTouchPosition()
    {
        if (IsUsingTouch())
        {
            return Input.touches[0].position;
        }

        return Input.mousePosition;
    }

    private bool IsUsingTouch()
    {
        int points = 0;
        foreach(Touch touch in Input.touches)
        {
            if(touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {
                points++;
            }
        }

        return points > 0;
    }

    private float CalculateOverlap(Collider pColliderA, Collider pColliderB)
    {
        return CalculateOverlap(pColliderA.bounds, pColliderB.bounds);
    }

    /// <summary>
    /// Returns the overlap of two bounds on the x-z plane as a percentage of their union, ignoring
    /// y. Example: two 2×2 squares offset by 1 on x overlap 1×2 = 2, the union is 4+4-2 = 6, and
    /// the result is about 33.3.
    /// </summary>
    private float CalculateOverlap(Bounds pBoundsA, Bounds pBoundsB)
    {
        float toReturn = 0;
        float l1, r1, t1, b1, l2, r2, t2, b2;

        l1 = pBoundsA.min.x;
        b1 = pBoundsA.min.z;
        r1 = pBoundsA.max.x;

        t1 = pBoundsA.max.z;
        l2 = pBoundsB.min.x;
        b2 = pBoundsB.min.z;
        r2 = pBoundsB.max.x;

        t2 = pBoundsB.max.z;
        // Each axis length is clamped at 0, so bounds that do not meet give an intersection of 0
        // rather than a negative area.
        float AND = Mathf.Max(0, Mathf.Min(r1, r2) - Mathf.Max(l1, l2)) * Mathf.Max(0, Mathf.Min(t1, t2) - Mathf.Max(b1, b2));

        float areaA = pBoundsA.size.x * pBoundsA.size.z;
        float areaB = pBoundsB.size.x * pBoundsB.size.z;

        float OR = areaA + areaB - AND;

        toReturn = AND * 100 / OR;
        return toReturn;
    }

    //tap detection, analyze touched objects
    private void AnalyzePossible(Vector3 pFingerPosition)
    {
        if (!TouchingButtons(pFingerPosition))
        {
            if (Camera.main != null)
            {
                // Making the search area 1.2 times a grid element lets a touch near a cell border
                // still reach the neighbouring cells.
                float multiplier = 1.2f;
                Ray pointerRay = Camera.main.ScreenPointToRay(pFingerPosition);
                Debug.DrawRay(pointerRay.origin, pointerRay.direction * 1000, Color.yellow);
                RaycastHit touchRay;
                Physics.Raycast(pointerRay, out touchRay, Mathf.Infinity, _moveMask.value);
                if (touchRay.collider != null)
                {
                    // OverlapBox takes half extents, so it searches twice these sizes around the
                    // hit point. The areaBounds below takes full sizes instead.
                    Collider[] colliders = Physics.OverlapBox(touchRay.point, new Vector3(GameManager.GRID_ELEMENT_WIDTH * multiplier, GameManager.GRID_ELEMENT_HEIGHT * multiplier, GameManager.GRID_ELEMENT_HEIGHT));
                    List<Collider> mathchingColliders = new List<Collider>();
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        HitAreaScript hit = colliders[i].gameObject.GetComponent<HitAreaScript>();
                        // A candidate must belong to the current grid. A disabled area still
                        // qualifies when the character can stump bombs or destroy bushes. An area
                        // with a bomb is kept only if the character can stump bombs, or if the
                        // bomb element exists and has not landed.
                        if (hit != null && GameManager.Instance.IsHitAreaPartOfCurrentGrid(hit))
                        {
                            if(!hit.HitAreaDisabled || GameManager.Instance.Character.CanStumpBombs || GameManager.Instance.Character.CanDestroyBushes)
                            {
                                if(hit.HasBomb)
                                {
                                    if (GameManager.Instance.Character.CanStumpBombs)
                                    {
                                        mathchingColliders.Add(colliders[i]);
                                    }
                                    else
                                    {
                                        BombScript bomb = hit.GetBombElement();
                                        if (bomb != null && !bomb.Landed)
                                        {
                                            mathchingColliders.Add(colliders[i]);
                                        }
                                    }
                                }
                                else if(!hit.HasBomb)
                                {
                                    mathchingColliders.Add(colliders[i]);
                                }
                            }
                        }
                    }

                    float[] areas = new float[mathchingColliders.Count];

                    Bounds areaBounds = new Bounds(new Vector3(touchRay.point.x, touchRay.point.y, touchRay.point.z), new Vector3(GameManager.GRID_ELEMENT_WIDTH * multiplier, GameManager.GRID_ELEMENT_HEIGHT * multiplier, GameManager.GRID_ELEMENT_HEIGHT * multiplier));

                    if (mathchingColliders.Count > 0)
                    {
                        for (int i = 0; i < mathchingColliders.Count; i++)
                        {
                            areas[i] = CalculateOverlap(mathchingColliders[i].bounds, areaBounds);
                        }

                        // Chooses the highest overlap percentage; the first candidate wins a tie.
                        // If every overlap is 0, nothing is chosen and the touch does nothing.
                        int largestOverlap = -1;
                        float overlapValue = 0;
                        for (int i = 0; i < mathchingColliders.Count; i++)
                        {
                            if (areas[i] > overlapValue)
                            {
                                overlapValue = areas[i];
                                largestOverlap = i;
                            }
                        }

                        if (largestOverlap != -1)
                        {
                            HitAreaScript hit = mathchingColliders[largestOverlap].gameObject.GetComponent<HitAreaScript>();
                            if (hit != null && hit != _lastHitArea)
                            {
                                // An area flagged with a bomb but with no bomb element is handled
                                // as a normal placement. A bomb that has not landed, or any bomb
                                // when the character can stump bombs, is defused and shown as
                                // caught. That branch records _lastHitArea even if placement
                                // fails; the other branches record it only on success.
                                if (hit.HasBomb)
                                {
                                    BombScript bomb = hit.GetBombElement();
                                    if (bomb == null)
                                    {
                                        if(PlaceCharacter(hit))
                                        {
                                            _lastHitArea = hit;
                                        }
                                    }
                                    else if (!bomb.Landed || GameManager.Instance.Character.CanStumpBombs)
                                    {
                                        hit.DefuseBomb();
                                        PlaceCharacter(hit);
                                        GameManager.Instance.Character.ShowCatchEffect();
                                        _lastHitArea = hit;
                                    }
                                }
                                else if(PlaceCharacter(hit))
                                {
                                    _lastHitArea = hit;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("No colliders within reach of touch");
                    }
                }
            }

        }
    }

    /// <summary>
    /// Passes false to HitAreaScript.PlaceCharacter and returns its result, which callers treat as
    /// whether the placement succeeded.
    /// </summary>
    private bool PlaceCharacter(HitAreaScript pHitArea)
    {
        return pHitArea.PlaceCharacter(false);
    }

    /// <summary>
    /// Raycasts the UI event system at the screen position. It returns true only if a hit object is
    /// on the UI layer and has a Button component, so other UI elements do not block the touch.
    /// </summary>
    private bool TouchingButtons(Vector3 pTouchPosition)
    {
        PointerEventData m_PointerEventData = new PointerEventData(EventSystem.current);

        m_PointerEventData.position = pTouchPosition;

        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(m_PointerEventData, results);

        bool touchingButtons = false;

        if(results.Count > 0)
        {
            for(int i = 0; i < results.Count && !touchingButtons; i++)
            {
                if (results[i].gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    if (results[i].gameObject.GetComponent<Button>() != null)
                    {
                        touchingButtons = true;
                    }
                }
            }
        }

        return touchingButtons;
    }
}
