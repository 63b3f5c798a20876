/*
 * Road sign obstacle whose visuals follow the current environment. SetVisuals hides every variant
 * and shows the one indexed by EnvironmentController.Instance.CurrentState, so _possibleObjects
 * needs one entry per state. SetSignText writes a distance followed by the localized meter
 * abbreviation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Comportamento di un cartello stradale
/// </summary>
public class SignScript : HitAreaDisablerScript {

    [SerializeField] private Text _distanceText;
    [SerializeField] private GameObject[] _possibleObjects;

    protected override void SetVisuals()
    {
        for(int i = 0; i < _possibleObjects.Length;i++)
        {
            _possibleObjects[i].SetActive(false);
        }

        _possibleObjects[EnvironmentController.Instance.CurrentState].SetActive(true);
    }

    public void SetSignText(int pDistance)
    {
        // Example: 150 becomes "150 " plus the METER_ABBREV translation.
        _distanceText.text = pDistance.ToString() + " " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");
    }

    public override void ReturnToPool()
    {
        base.ReturnToPool();
        gameObject.SetActive(false);
    }

}
