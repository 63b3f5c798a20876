/*
 * Assigns the Android sprite to the symbol Image when the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class PlatformIcon : MonoBehaviour
{
    [SerializeField] private Sprite _androidIcon;
    [SerializeField] private Sprite _iosIcon;
    [SerializeField] private Image _symbol;

    private void Awake() {
            _symbol.sprite = _androidIcon;
    }
}
