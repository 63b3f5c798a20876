/*
 * Gives scene-wide access, set in Awake, to mission backgrounds and gap pieces.
 * InitializeGapSection collects every MissiongGapSection under the indexed parent, and each piece
 * decides its own visibility. SetBackground activates backgrounds whose Mode matches and
 * deactivates the rest.
 */
using UnityEngine;

public class MissionBackgroundManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _gapsParents = null;
    [SerializeField]
    private MissiongGapSection[] _backgrounds = null;

    private static MissionBackgroundManager _instance;

    /// <summary>
    /// Null until Awake runs; each later Awake replaces it.
    /// </summary>
    public static MissionBackgroundManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void InitializeGapSection(int pIndex, EnvironmentController.EnvironmentState pMode, Rays.GapType pGapType)
    {
        // Passing true includes inactive children, so hidden gap pieces can be turned back on.
        MissiongGapSection[] gaps = _gapsParents[pIndex].GetComponentsInChildren<MissiongGapSection>(true);
        InitiailizeGaps(gaps, pMode, pGapType);
    }

    private void InitiailizeGaps(MissiongGapSection[] pGaps, EnvironmentController.EnvironmentState pMode, Rays.GapType pGapType)
    {
        for (int i = 0; i < pGaps.Length; i++)
        {
            pGaps[i].InitializeGap(pMode, pGapType);
        }
    }

    public void SetBackground(EnvironmentController.EnvironmentState pMode)
    {
        for (int i = 0; i < _backgrounds.Length; i++)
        {
            // If several backgrounds match, all of them are shown.
            if (_backgrounds[i].Mode == pMode)
            {
                _backgrounds[i].gameObject.SetActive(true);
            }
            else
            {
                _backgrounds[i].gameObject.SetActive(false);
            }
        }
    }

}
