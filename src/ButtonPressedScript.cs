/*
 * Gives a Button or Toggle a physical press look. On pointer down it plays a sound and shifts its
 * direct children, plus any extra RectTransforms listed in the Inspector, down by a fixed offset.
 * On pointer up, click or exit it puts them back at the heights recorded in Awake. A single
 * _innardsDown flag keeps the two moves paired, so repeated events never stack offsets. Objects
 * with neither component are never configured and never move.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ButtonPressedScript : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler {

    private Button _button;
    private Toggle _toggle;

    [SerializeField]
    private System.Collections.Generic.List<RectTransform> _externalChilds = new System.Collections.Generic.List<RectTransform>();
    [SerializeField]
    private Rays.AudioTracks _audioTrack = Rays.AudioTracks.MainMenuButtonPressed;
    [SerializeField]
    private Rays.AudioTracks _audioTrackDisabled = Rays.AudioTracks.MainMenuDisabledButtonPressed;


    /// <summary>
    /// Built by ConfigureButton; index a here matches index a in _initialInnardsPositions, which
    /// holds each element's resting anchored y.
    /// </summary>
    private System.Collections.Generic.List<RectTransform> _buttonInnardsObjects;
    [SerializeField]
    private float _innardsOffset;
    private float[] _initialInnardsPositions;
    private bool _innardsDown;

    /// <summary>
    /// Obtain button component, if not this is not a button, push down itself on pressing event.
    /// </summary>
    private void Awake()
    {
        _button = GetComponent<Button>();
        _toggle = GetComponent<Toggle>();

        if (_toggle != null)
        {
            ConfigureButton();
        }

        if (_button != null)
        {
            ConfigureButton();
        }
    }

    /// <summary>
    /// Configure the button depending the number of childs.
    /// </summary>
    private void ConfigureButton()
    {
        RectTransform[] _innards;

        // Includes inactive objects and this object itself; the parent test below drops this
        // object and grandchildren, keeping only direct children.
        _innards = gameObject.GetComponentsInChildren<RectTransform>(true);
        _buttonInnardsObjects = new System.Collections.Generic.List<RectTransform>();

        for (int a = 0; a < _innards.Length; a++)
        {
            if (_innards[a].parent == transform)
            {
                _buttonInnardsObjects.Add(_innards[a]);
            }
        }

        for (int a = 0; a < _externalChilds.Count; a++)
        {
            _buttonInnardsObjects.Add(_externalChilds[a]);
        }

        // Rest heights are captured once here, so children repositioned later by other code snap
        // back to these values on release.
        _initialInnardsPositions = new float[_buttonInnardsObjects.Count];

        for (int a = 0; a < _buttonInnardsObjects.Count; a++)
        {
            _initialInnardsPositions[a] = _buttonInnardsObjects[a].anchoredPosition.y;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonPressed();
    }

    /// <summary>
    /// Click, exit and up all call the same restore; the _innardsDown check makes the extra calls
    /// harmless.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        MoveInnardsUp();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MoveInnardsUp();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MoveInnardsUp();
    }

    /// <summary>
    /// Push down the button by modifying the position of each internal element.
    /// </summary>
    private void OnButtonPressed()
    {
        if (_button != null)
        {
            if (_button.interactable)
            {
                Rays.AudioManager.Instance.PlayAudio(_audioTrack, false, true);
                MoveInnardsDown();
            }
            else
            {
                Rays.AudioManager.Instance.PlayAudio(_audioTrackDisabled, false, true);
            }
        }
        else if (_toggle != null)
        {
            if (_toggle.interactable)
            {
                // A toggle that is already on does not sink again; it plays the disabled sound
                // instead.
                if (!_toggle.isOn)
                {
                    Rays.AudioManager.Instance.PlayAudio(_audioTrack, false, true);
                    MoveInnardsDown();
                }
                else
                {
                    Rays.AudioManager.Instance.PlayAudio(_audioTrackDisabled, false, true);
                }
            }
            else
            {
                Rays.AudioManager.Instance.PlayAudio(_audioTrackDisabled, false, true);
            }
        }
    }

    private void MoveInnardsDown()
    {
        // Positions are written from the stored rest heights, not the current ones, so the result
        // is the same however often this runs; the flag only records that a restore is pending.
        if (!_innardsDown)
        {
            for (int a = 0; a < _buttonInnardsObjects.Count; a++)
            {
                _buttonInnardsObjects[a].anchoredPosition = new Vector2(_buttonInnardsObjects[a].anchoredPosition.x, _initialInnardsPositions[a] - _innardsOffset);
            }

            _innardsDown = true;
        }
    }

    private void MoveInnardsUp()
    {
        if (_innardsDown)
        {
            for (int a = 0; a < _buttonInnardsObjects.Count; a++)
            {
                _buttonInnardsObjects[a].anchoredPosition = new Vector2(_buttonInnardsObjects[a].anchoredPosition.x, _initialInnardsPositions[a]);
            }

            _innardsDown = false;
        }
    }
}
