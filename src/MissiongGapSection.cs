/*
 * A gap piece tagged with an environment and a gap type that shows itself only for its own
 * environment.
 */
using UnityEngine;

public class MissiongGapSection : MonoBehaviour
{
    [SerializeField]
    private EnvironmentController.EnvironmentState _mode;
    [SerializeField]
    private Rays.GapType _gap;

    public EnvironmentController.EnvironmentState Mode { get { return _mode; } }


    public void ResetGap()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Border pieces show for any gap type when the environment matches; other pieces need both
    /// values to match, and a different environment always hides the piece.
    /// </summary>
    public void InitializeGap(EnvironmentController.EnvironmentState pMode, Rays.GapType pGapType)
    {
        if (_mode == pMode && _gap == Rays.GapType.Border)
        {
            gameObject.SetActive(true);
        }
        else if(_mode == pMode && pGapType == _gap)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
