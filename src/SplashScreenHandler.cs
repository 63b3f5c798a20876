/*
 * Plays the configured splash elements in order. Each element gets PlayNextElement as its finish
 * callback, so the next one starts when the previous ends; past the last index it stops, and an
 * empty array starts nothing.
 */
using UnityEngine;

public class SplashScreenHandler : MonoBehaviour
{
	[SerializeField] private SplashScreenElement[] _splashScreenElements;

    private int _currentIndex = 0;

    private void Start()
    {
        if (_splashScreenElements.Length > 0)
        {
            _splashScreenElements[0].StartElement(PlayNextElement);
        }
    }

    private void PlayNextElement()
    {
        _currentIndex++;

        if (_currentIndex < _splashScreenElements.Length)
        {
            _splashScreenElements[_currentIndex].StartElement(PlayNextElement);
        }
    }

}
