/*
 * Enum of three states, Initial, Reviving and Adding, numbered 0 to 2.
 */
using UnityEngine;
using DG.Tweening;

namespace Characters {
    public enum SquadComponentState {
        Initial = 0,
        Reviving = 1,
        Adding = 2,
    }
}
