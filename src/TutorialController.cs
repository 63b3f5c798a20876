/*
 * Highlights one UI object for a tutorial step by moving it into an overlay container drawn over
 * the rest of the UI, with a thumb marker placed on it or on a given reference. Show records the
 * object's parent, local position, scale and sibling index, and Hide puts them back, so calls are
 * meant to pair as Show then Hide. Only one object can be highlighted at a time; a Show while busy
 * logs an error and changes nothing.
 */
using Pixelplacement;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private GameObject _thumbObject;

    private static TutorialController _instance;

    private Transform _objectParent;

    private Transform _hintedObject;

    private Vector3 _objectPosition;
    private Vector3 _objectScale;
    private int _objectSiblingIndex;

    private bool _busy;

    public static TutorialController Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        _container.SetActive(false);
    }

    public void Show(Transform pObject, Transform pThumbPositionReference = null)
    {
        if (!_busy)
        {
            _busy = true;

            _hintedObject = pObject;

            _objectSiblingIndex = pObject.GetSiblingIndex();

            // In Unity UI the last sibling is drawn last, so the container covers the other
            // siblings.
            gameObject.transform.SetAsLastSibling();

            _container.SetActive(true);

            _objectParent = pObject.parent;
            _objectScale = pObject.localScale;
            _objectPosition = pObject.localPosition;

            // worldPositionStays keeps the object in the same place on screen while its local
            // values change to fit the new parent.
            _hintedObject.SetParent(_container.transform, true);
            _hintedObject.SetAsLastSibling();

            // Without a reference, the thumb is placed on the highlighted object itself.
            if (pThumbPositionReference == null)
            {
                pThumbPositionReference = pObject;
            }

            if (pThumbPositionReference != null)
            {
                _thumbObject.gameObject.SetActive(true);
                _thumbObject.transform.SetAsLastSibling();
                _thumbObject.transform.position = pThumbPositionReference.position;
            }
            else
            {
                _thumbObject.gameObject.SetActive(false);
            }
        }

        else
        {
            Debug.LogError("Tutorial component is already taken.");
        }
    }

    public void Hide()
    {
        _busy = false;

        if(_hintedObject != null)
        {
            // Local position and scale are set back explicitly after reparenting, since keeping
            // the world position would leave them altered. The saved sibling index restores the
            // object's order among its original siblings.
            _hintedObject.SetParent(_objectParent, true);
            _hintedObject.localPosition = _objectPosition;
            _hintedObject.localScale = _objectScale;
            _hintedObject.SetSiblingIndex(_objectSiblingIndex);
        }

        _container.SetActive(false);

    }

}
