using UnityEngine;

/// <summary>
/// Class HintComponent.
/// </summary>
public class HintComponent : MonoBehaviour
{

    /// <summary>
    /// The hint position
    /// </summary>
    [SerializeField]
    private GameObject _hintPosition;

    /// <summary>
    /// The busy
    /// </summary>
    private bool _busy;

    /// <summary>
    /// Gets the hint position.
    /// </summary>
    /// <value>The hint position.</value>
    public GameObject HintPosition
    {
        get
        {
            return _hintPosition;
        }
    }

    /// <summary>
    /// Activates the object hinting.
    /// </summary>
    /// <param name="pObject">The p object.</param>
    public static void ActivateObjectHinting(GameObject pObject)
    {
        // The component is looked up on the object first, then on its children, including inactive
        // ones.
        HintComponent test = pObject.GetComponent<HintComponent>();

        if (test == null)
        {
            test = pObject.GetComponentInChildren<HintComponent>(true);
        }
        // With no HintComponent found, the tutorial is still shown, with a null hint position.
        if (test != null)
            TutorialController.Instance.Show(pObject.transform, test.HintPosition.transform);
        else
        {
            TutorialController.Instance.Show(pObject.transform, null);
        }
    }

    /// <summary>
    /// Deactivates the object hinting.
    /// </summary>
    /// <param name="pObject">The p object.</param>
    public static void DeactivateObjectHinting(GameObject pObject = null)
    {
        // The object passed in is not used; the tutorial hint is hidden whatever object is given.
        TutorialController.Instance.Hide();
    }
}
