/*
 * Holds an Inspector-assigned RectTransform and a parameterless selection callback, exposed both
 * as a public field and as a property.
 */
using UnityEngine;

public class CharacterUIContainer : MonoBehaviour {

    [SerializeField]
    protected RectTransform _rect;

    public System.Action _onCharacterSelected;

    public System.Action OnCharacterSelected
    {
        get{ return _onCharacterSelected; }
        set{ _onCharacterSelected = value; }
    }

    public float GetSize()
    {
        return 0;
    }
}
