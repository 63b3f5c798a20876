/*
 * Shows up to 50 score rows in a scroll view, drawn from a pooled list of LeaderboardLine rows.
 * FillComponent frees every row, then takes free rows in list order. When the pool runs out it
 * clones the hidden template and keeps the clone for later fills. The scroll fraction passed in is
 * inverted, so 0 shows the top and 1 the bottom.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Rays;
using AssetBundles;

public class LeaderboardGrid : MonoBehaviour
{
	private const int MAX_NUMBER_PLAYERS = 50;

	[SerializeField]
	private LeaderboardLine _lineTempoCopy;

	[SerializeField]
	private Transform _leaderboardParent;

	[SerializeField]
	private UnityEngine.UI.Text loadingText;

	[SerializeField]
	private List<LeaderboardLine> _leaderboardLines;

	[SerializeField]
	private ScrollRect _scroller;

	private const string NO_USERS_KEY = "NO_USERS_ON_LEADERBOARDS";

	void Awake()
	{
		_lineTempoCopy.gameObject.SetActive(false);
	}

	public void FillComponent(List<PelratraScoreUser> pUsers, float pScorePosition = 0)
	{
		gameObject.SetActive(true);
		ResetLeaderboardLines();
		// The template stays inactive because it is the clone source; Initialize activates each
		// row that gets used.
		_lineTempoCopy.gameObject.SetActive(false);
		_leaderboardParent.gameObject.SetActive(true);
		if (pUsers.Count == 0)
		{
			loadingText.gameObject.SetActive(true);
			loadingText.text = LocalizationManager.Instance.GetTranslation(NO_USERS_KEY);
		}
		else
		{
			for (int i = 0; i != pUsers.Count; i++)
			{
				if (i >= MAX_NUMBER_PLAYERS)
				{
					break;
				}
				LeaderboardLine _line = GetFreeLine();
				_line.Initialize(pUsers[i], i);
			}
			loadingText.gameObject.SetActive(false);
		}
		// Example: a fraction of 0.33 becomes a normalized position of about 0.67.
		_scroller.verticalNormalizedPosition = Mathf.Lerp(1, 0, pScorePosition);
	}

	public void ResetLeaderboardLines()
	{
		for (int i = 0; i != _leaderboardLines.Count; i++)
		{
			_leaderboardLines[i].ResetRow();
		}
	}

	public LeaderboardLine GetFreeLine()
	{
		for (int i = 0; i != _leaderboardLines.Count; i++)
		{
			if (_leaderboardLines[i].IsFree)
			{
				return _leaderboardLines[i];
			}
		}
		// SetParent keeps the world transform by default, so the local position and scale are
		// reset afterwards to sit the clone cleanly in the list.
		GameObject _copyInstance = (GameObject)Instantiate(_lineTempoCopy.gameObject);
		_copyInstance.transform.SetParent(_leaderboardParent);
		_copyInstance.transform.localPosition = Vector3.zero;
		_copyInstance.transform.localScale = Vector3.one;
		_leaderboardLines.Add(_copyInstance.GetComponent<LeaderboardLine>());
		return _copyInstance.GetComponent<LeaderboardLine>();
	}

    public void HideGrid()
    {
        gameObject.SetActive(false);
    }
}
