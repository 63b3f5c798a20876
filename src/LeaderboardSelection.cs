/*
 * Holds a container object, a close callback and a visibility flag.
 */
using Rays;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeaderboardSelection : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    private System.Action _onCloseSelectionScreen;

    private bool _visible;
}
