/*
 * Shows and hides a gear panel; showing it also initializes the shield counter and starts the
 * mission music.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;
using Rays;

public class GearScreen : MonoBehaviour
{
    [SerializeField] GameObject _container;
    [SerializeField] ShieldCounterController _shieldController;
    public void Show()
    {
        _container.SetActive(true);
		_shieldController.Initialize ();
		AudioManager.Instance.StartMissonMusic ();
    }
    public void Hide()
    {
        _container.SetActive(false);
    }
}
