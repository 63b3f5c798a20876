/*
 * A missions menu screen that only holds a serialized mission selector and starter button and
 * exposes each through a read-only property.
 */
using UnityEngine;
using Rays;
using DG.Tweening;

public class MissionsScreen : CubitosScreen {
    public MissionsScreen() {
    }
    public MissionSelectComponent MissionSelector { get { return this._missionSelector; } }
    public GameObject StarterButton { get { return this._starterButton; } }

    [SerializeField] private MissionSelectComponent _missionSelector;
    [SerializeField] private GameObject _starterButton;
}
