/*
 * Drives the mission HUD. Showing it sets up the squad visualizer, offers a shield purchase or
 * shows the plain HUD, hides the squad panel in the starter mission and toggles the double-coin
 * badge by purchase state. The screen starts hidden, and the pause button is switched on and off
 * separately.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class InGameMissionScreen : MonoBehaviour
{
    [SerializeField] GameObject _container;
    [SerializeField] ShieldPurchaseHud _shieldPurchaseHud;

    [SerializeField] GameObject _squadContainer;
    [SerializeField] GameObject _pauseButton;
	[SerializeField] GameObject _doubleCoinObject;
    [SerializeField] Text _coinsText;

    [SerializeField] RectTransform _coinDestination;

	public RectTransform CoinDestination
	{
		get
		{
			return _coinDestination;
		}
	}
    void Awake()
    {
        Hide();
    }
    public void OnPauseButtonPressed()
    {
		AudioManager.Instance.PlayAudio (AudioTracks.PauseButton);
		GameManager.Instance.Pause ();
    }
    public void EnablePause(bool pState)
    {
        _pauseButton.SetActive(pState);
    }
    public bool IsMissionPauseEnable()
    {
        // Uses activeInHierarchy, so this reads false whenever the button or any of its parents is
        // inactive.
        return _pauseButton.activeInHierarchy;
    }
    public void Show(bool pShowShieldPurchase = true)
    {
        _container.SetActive(true);
        // Runs before the HUD branch, so the squad is set up each time the screen opens.
        SquadVisualizer.Instance.InitialSetup();
        if (pShowShieldPurchase)
            _shieldPurchaseHud.TryShowShieldPurchaseHud();
        else
            HudController.Show(true);

        if (GameManager.currentGameMode == GameMode.MissionStarter)
            _squadContainer.SetActive(false);
        else
            _squadContainer.SetActive(true);

		if (_doubleCoinObject != null) {
			if (GameData.currentGameData.DidPurchaseSku (Monetization.MoneySkus.SKU_DOUBLE_COUNS)) {
				_doubleCoinObject.SetActive (true);
			} else {
				_doubleCoinObject.SetActive (false);
			}
		}
    }

    public void UpdateCoins(int pNumber)
    {
        _coinsText.text = pNumber.ToString();
    }

    public void Hide()
    {
        _container.SetActive(false);
    }
}
