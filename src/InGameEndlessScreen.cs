/*
 * Drives the endless-mode HUD. Showing it opens the panel with either a shield purchase offer or
 * the plain HUD, and toggles a double-coin badge by purchase state. The coin text and a coin
 * progress fill bar are updated separately.
 */
using UnityEngine;
using UnityEngine.UI;

using Rays;

public class InGameEndlessScreen : MonoBehaviour
{
    [SerializeField] GameObject _container;
    [SerializeField] ShieldPurchaseHud _shieldPurchaseHud;
	[SerializeField] GameObject _doubleCoinObject;

	[SerializeField] Text _coinsText;
	[SerializeField] RectTransform _coinDestination;
    [SerializeField] Image _fillbar;

	public RectTransform CoinDestination
	{
		get{
			return _coinDestination;
		}
	}

    public void OnPauseButtonPressed()
    {
		AudioManager.Instance.PlayAudio (AudioTracks.PauseButton);
		GameManager.Instance.Pause ();
    }

    public void Show(bool pShowShieldPurchase = true)
    {
        _container.SetActive(true);
        if(pShowShieldPurchase)
            _shieldPurchaseHud.TryShowShieldPurchaseHud();
        else
            HudController.Show(true);

		if (_doubleCoinObject != null) {
			if (GameData.currentGameData.DidPurchaseSku (Monetization.MoneySkus.SKU_DOUBLE_COUNS))
			{
				_doubleCoinObject.SetActive (true);
			} 
			else 
			{
				_doubleCoinObject.SetActive (false);
			}
		}
    }

	public void UpdateCoins(int pNumber)
	{
		// Formats with the localization culture's n0 pattern, so 12345 gets that culture's group
		// separators and no decimals.
		_coinsText.text = (string.Format(LocalizationManager.Instance.CulturalInfoFormat,"{0:n0}", pNumber)).ToString ();
	}

    public void Hide()
    {
        _container.SetActive(false);
    }

    public void UpdateCoinsProgress(float pQuantity, float pTotal)
    {
        _fillbar.enabled = true;
        // Fill is the ratio of the two values; for example, 30 of 120 fills a quarter of the bar.
        _fillbar.fillAmount = pQuantity / pTotal;
    }

    public void DisableCoinProgress()
    {
        _fillbar.enabled = false;
    }

    public void FilledCompletely()
    {
        _fillbar.fillAmount = 1;
    }
}
