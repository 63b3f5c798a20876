using UnityEngine;

/// <summary>
/// On click, logs how much each collider under an axis-aligned 2.56 × 2.56 box around the pointer
/// overlaps that box.
/// </summary>
public class BoundsCalculator : MonoBehaviour
{
    public Collider2D colliderA;
    public Collider2D colliderB;

    float xSize = 2.56f;  // horizontal size of the overlap box
    float ySize = 2.56f;   // vertical size of the overlap box

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Needs a camera tagged MainCamera.
            Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // We want only to evaluate z = 0
            v3.z = 0.0f;

            ReviewPercentages(v3);
        }
    }

    /// <summary>
    /// Calculates percentages between overlapping objects
    /// </summary>
    private void ReviewPercentages(Vector3 pFingerPosition)
    {
        // An angle of 0 keeps the box axis-aligned, matching the Bounds built below.
        Collider2D[] colliders = Physics2D.OverlapBoxAll(new Vector2(pFingerPosition.x, pFingerPosition.y), new Vector2(xSize, ySize), 0.0f);

        float[] percentages = new float[colliders.Length];

        Bounds myPieceBounds = new Bounds(new Vector3(pFingerPosition.x, pFingerPosition.y, 0f), new Vector3(xSize, ySize, 0f));

        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                percentages[i] = CalculateOverlap(colliders[i].bounds, myPieceBounds);
            }
        }
        else
        {
            Debug.Log("No colliders within reach of touch");
        }

        for (int i = 0; i < colliders.Length; i++)
        {
            Debug.Log("Collider " + colliders[i].gameObject.name + " has an overlap with the mouse of " + percentages[i]);
        }

    }

    float CalculateOverlap(Collider2D pColliderA, Collider2D pColliderB)
    {
        // Compares the colliders' world-space bounds.
        return CalculateOverlap(pColliderA.bounds, pColliderB.bounds);
    }

    /// <summary>
    /// Calculates the percent of overlap between appropriately sized cell bounds.
    /// This requires bounds that are completely the same size.
    /// </summary>
    /// <param name="pBoundsA">Bound of 1 cell</param>
    /// <param name="pBoundsB">The bound it overlaps with</param>
    float CalculateOverlap(Bounds pBoundsA, Bounds pBoundsB)
    {
        float percentage = 0f;

        float axMin, ayMin, axMax, ayMax;
        float bxMin, byMin, bxMax, byMax;
        axMin = pBoundsA.min.x;
        ayMin = pBoundsA.min.y;
        axMax = pBoundsA.max.x;
        ayMax = pBoundsA.max.y;

        bxMin = pBoundsB.min.x;
        byMin = pBoundsB.min.y;
        bxMax = pBoundsB.max.x;
        byMax = pBoundsB.max.y;

        // The overlap
        float overLap = (Mathf.Max(0, Mathf.Min(axMax, bxMax) - Mathf.Max(axMin, bxMin))
                               *
                          Mathf.Max(0, Mathf.Min(ayMax, byMax) - Mathf.Max(ayMin, byMin)));

        // Areas of both
        float areaA = pBoundsA.size.x * pBoundsA.size.y;
        float areaB = pBoundsB.size.x * pBoundsB.size.y;

        // The amount I intersect with object b without taking into account the overlap is removed from the area of both
        float intersectingArea = areaA + areaB - overLap;

        // We calculate percentage
        percentage = overLap * 100f / intersectingArea;

        // Intersection over union, as a percentage. Two 2.56 squares offset by 1.28 on x give an
        // overlap of 3.2768 and a union of 9.8304, which is 33.3%. Identical boxes give 100, and
        // disjoint ones give 0.
        return percentage;
    }
}
