using UnityEngine;

/// <summary>
/// Component to hold image data of the rotations of both axis and rotate for letting the chart know the percentage is bein calculated.
/// </summary>
public class ChartLine : MonoBehaviour
{
    bool _inUse = false;

    public bool InUse
    {
        get { return _inUse; }
    }

    /// <summary>
    /// Activate, display and rotate the line to the percentage area received.
    /// </summary>
	public void Activate(float pPercentage)
    {
        gameObject.SetActive(true);
        _inUse = true;
        // The percentage is a fraction: 0.25 gives -90 degrees, a clockwise quarter turn; the
        // negative sign turns it clockwise.
        transform.rotation = Quaternion.Euler(0, 0, -pPercentage * 360);
    }

    /// <summary>
    /// Set the line as not displayed and on "Not in use".
    /// </summary>
    public void ResetLine()
    {
        _inUse = false;
        gameObject.SetActive(false);
    }
}
