/*
 * Forwards clicks on the attached Button to a callback the caller sets, passing the game mode last
 * given to Initialize. Initialize also updates the cost text for that mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class FillerButton : MonoBehaviour {
    [SerializeField] private FillCostText _cost;

    private Action<GameMode> _onFillButtonPressed;
    private GameMode _selectedGameMode;

    public Action<GameMode> OnFillButtonPressed {
        set { _onFillButtonPressed = value; }
    }

    private void Awake() {
        gameObject.GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    public void Initialize(GameMode pGameMode) {
        _selectedGameMode = pGameMode;
        _cost.UpdateMode(pGameMode);
    }

    private void OnButtonPressed() {
        // A click that arrives before any callback is assigned does nothing.
        if(_onFillButtonPressed != null) {
            _onFillButtonPressed(_selectedGameMode);
        }
    }
}
