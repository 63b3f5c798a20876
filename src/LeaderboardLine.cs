/*
 * Renders one leaderboard row and tracks whether the grid's pool may hand it out again. Initialize
 * fills the name, 1-based rank, culture-formatted score, medal, avatar and stars, and marks the
 * row busy; ResetRow frees and hides it. The static RecheckUsername flag lets other code request a
 * name refresh: the next active row belonging to the current user copies the current display name
 * and clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;
using AssetBundles;

public class LeaderboardLine : MonoBehaviour
{
	[SerializeField]
	private Text _userNameText;

	[SerializeField]
	private Text _rankText;

	[SerializeField]
	private Text _scoreText;

	[SerializeField]
	private Image _avatarImage;

	[SerializeField]
	private Image _backgroundImage;

	[SerializeField]
	private Sprite _highlightBackgroundSprite;

	[SerializeField]
	private Sprite[] _backgroundSprites;

	[SerializeField]
	private Image _positionImage;

	[SerializeField]
	private Sprite _firstPositionSprite;

	[SerializeField]
	private Sprite _secondPositionSprite;

	[SerializeField]
	private Sprite _thirdPositionSprite;

	[SerializeField]
	private Sprite _positionDefaultSprite;

    [SerializeField]
    private Image[] _stars;

	private bool _isFree = true;

    private bool _isCurrentUser = false;

    public bool IsFree
	{
		get { return _isFree; }
	}

    public void Initialize(PelratraScoreUser pUser, int pIndex)
    {
        if (pUser.userId == GameData.currentGameData.PlayfabUserId)
        {
            _isCurrentUser = true;
            _backgroundImage.sprite = _highlightBackgroundSprite;
        }
        else
        {
            _isCurrentUser = false;
            // Other users' rows cycle through the background sprites by index; with two sprites,
            // rows alternate.
            _backgroundImage.sprite = _backgroundSprites[pIndex % _backgroundSprites.Length];
        }

        gameObject.SetActive(true);
        if (pUser.displayName != string.Empty && pUser.displayName != null)
        {
            // Names are cut at the first hyphen, so "Ana-42" shows as "Ana"; a null or empty name
            // shows the user id instead.
            if (pUser.displayName.Contains("-"))
			{
                _userNameText.text = pUser.displayName.Substring(0, pUser.displayName.IndexOf('-'));
            }
			else
			{
				_userNameText.text = pUser.displayName;
			}
        } else
        {
            _userNameText.text = "User - " + pUser.userId;
        }
        // Ranks arrive zero-based. Both rank and score must be integer strings, or int.Parse
        // throws.
        _rankText.text = (int.Parse(pUser.rank) + 1).ToString();
		_scoreText.text = string.Format(LocalizationManager.Instance.CulturalInfoFormat, "{0:n0}", int.Parse(pUser.score));
		_isFree = false;

		// Medals compare the raw zero-based rank text, so "0" is first place.
		if (pUser.rank == "0")
		{
			_positionImage.sprite = _firstPositionSprite;
		}

		else if (pUser.rank == "1")
		{
			_positionImage.sprite = _secondPositionSprite;
		}

		else if (pUser.rank == "2")
		{
			_positionImage.sprite = _thirdPositionSprite;
		}

		else
		{
			_positionImage.sprite = _positionDefaultSprite;
		}

		// An unknown or unset character id falls back to the base character; if that is also
		// missing, the avatar keeps its previous sprite.
		Characters.CharacterData _characterData = CharactersDataSet.Instance.GetCharacter(pUser.characterId);

		if (_characterData == null)
		{
			_characterData = CharactersDataSet.Instance.GetCharacter("base");
		}

		if (_characterData != null)
		{
			_avatarImage.sprite = _characterData.menuSprite;
		}

        for (int i = 0; i < _stars.Length; i++)
        {
			// Lights the first stars images, so 2 stars lights the first two slots; any count
			// above the array length lights them all.
			if (i < pUser.stars)
			{
				_stars[i].gameObject.SetActive(true);
			}
			else
			{
				_stars[i].gameObject.SetActive(false);
			}
        }
	}

	public void ResetRow()
	{
		_isFree = true;
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

    void Update()
    {
        if (RecheckUsername && _isCurrentUser)
        {
            RecheckUsername = false;
            _userNameText.text = GameData.currentGameData.DisplayName;
        }
    }

    public static bool RecheckUsername = false;
}
