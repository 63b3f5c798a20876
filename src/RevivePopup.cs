/*
 * Shows the revive and revive-all buttons when the online clock is available; otherwise shows a
 * connect button and polls each frame until the clock returns.
 */
using UnityEngine;

public class RevivePopup : MonoBehaviour
{
	[SerializeField] private GameObject _reviveButton;
	[SerializeField] private GameObject _reviveAllButton;

	[SerializeField] private GameObject _connectButton;

	/// <summary>
	/// Set only by Show when offline; Update returns at once unless it is true.
	/// </summary>
	private bool _pendingForUpdate = false;
	
	public void Show()
	{
		if (GameClock.Instance.IsOnlineClockAvailable())
		{
			_reviveButton.SetActive(true);
			_pendingForUpdate = false;
			_reviveAllButton.SetActive(true);
			_connectButton.SetActive(false);
		}
		else
		{
			_pendingForUpdate = true;
			_reviveButton.SetActive(false);
			_reviveAllButton.SetActive(false);
			_connectButton.SetActive(true);
		}
	}

	private void Update()
	{
		if (!_pendingForUpdate) return;

		if (GameClock.Instance.IsOnlineClockAvailable())
		{
			_pendingForUpdate = false;
			_reviveButton.SetActive(true);
			_reviveAllButton.SetActive(true);
			_connectButton.SetActive(false);
		}
	}
}
