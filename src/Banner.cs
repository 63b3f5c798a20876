using UnityEngine;
using UnityEngine.UI;
using Characters;
using Rays;

/// <summary>
/// Banner.
/// </summary>
public class Banner : MonoBehaviour
{
    /// <summary>
    /// Animator trigger names; they must match the parameters in the banner's controller.
    /// </summary>
    private const string SHOW_BANNER_TRIGGER = "Enter";
    private const string HIDE_BANNER_TRIGGER = "Exit";
    private const string RESET_BANNER_TRIGGER = "Reset";

    // The type of this banner
    [SerializeField]
    private BannerType _bannerType;
    // Banner animator
    [SerializeField]
    private Animator _banner;
    /// <summary>
    /// Character whose title and description the banner shows; when empty, the texts are left as
    /// they are.
    /// </summary>
    [SerializeField]
    private string _pelratraID;
    [SerializeField]
    protected Text _titleText;
    [SerializeField]
    protected Text _descriptionText;

    // What to do specifically for each banner
    private System.Action _onBannerCompleted;
    // Closed callback
    private System.Action _onBannerClosed;
    private float _currentTime;
    private float _timeToClose;
    private bool _displaying;

    [SerializeField]
    private bool _validate;

    /// <summary>
    /// Gets the type of the banner.
    /// </summary>
    /// <returns>The banner type.</returns>
    public BannerType GetBannerType()
    {
        return _bannerType;
    }

    /// <summary>
    /// Shows the banner.
    /// </summary>
    /// <param name="pCompletedCallback">P completed callback.</param>
    /// <param name="pOnClosedCallback">P on closed callback.</param>
    /// <param name="pWaitTime">P wait time.</param>
    /// <param name="pCharacterData">P character data.</param>
    public virtual void ShowBanner(System.Action pCompletedCallback, System.Action pOnClosedCallback, float pWaitTime = 3.0f, CharacterData pCharacterData = null)
    {
        _currentTime = 0.0f;
        _timeToClose = pWaitTime;

        // Clears leftover Exit and Reset triggers, then fires Reset, so a banner that is shown
        // again does not leave right away or reset twice.
        _banner.ResetTrigger(HIDE_BANNER_TRIGGER);
        _banner.ResetTrigger(RESET_BANNER_TRIGGER);
        _banner.SetTrigger(RESET_BANNER_TRIGGER);
        _displaying = true;

        if(pCharacterData != null)
        {
            _pelratraID = pCharacterData.id;
        }

        UpdateTexts();
        _onBannerCompleted = pCompletedCallback;
        _onBannerClosed = pOnClosedCallback;
        // Texts and callbacks are set before the Enter trigger, so the animation's events find
        // them ready.
        _banner.SetTrigger(SHOW_BANNER_TRIGGER);
    }

    /// <summary>
    /// Updates the texts.
    /// </summary>
    public virtual void UpdateTexts()
    {
        if (_pelratraID != string.Empty)
        {
			// The id is assumed to resolve to a character; an unknown id would give null data
			// here.
			CharacterData pelratraData = CharactersDataSet.Instance.GetCharacter(_pelratraID);

			if (_titleText != null)
			{
				_titleText.text = pelratraData.GetBannerTitle();
			}

			if(_descriptionText != null)
			{
                _descriptionText.text = pelratraData.GetBannerDescription();
			}
		}
    }

    /// <summary>
    /// Gets the text component from the banner.
    /// </summary>
    /// <returns>The text component</returns>
    /// <param name="pPath">Path to the text component</param>
    private Text GetText(string pPath)
    {
        Text text = null;

        if (_banner != null)
        {
            Transform textTransform = _banner.transform.Find(pPath);

            if (textTransform != null)
            {
                text = textTransform.gameObject.GetComponent<Text>();
            }
        }

        return text;
    }

    /// <summary>
    /// Counts display time in scaled time, so a zero time scale holds the banner open.
    /// </summary>
    protected virtual void Update()
    {
        if(_displaying)
        {
            _currentTime += Time.deltaTime;

            if(_currentTime >= _timeToClose)
            {
                _banner.SetTrigger(HIDE_BANNER_TRIGGER);
                _displaying = false;
            }
        }
    }

    /// <summary>
    /// Executes the action.
    /// </summary>
    public virtual void ExecuteAction()
    {
        if (GameManager.Instance != null)
        {
            CameraController.Instance.Shake(CameraController.ShakeType.ShakeMedium);
        }
    }

    /// <summary>
    /// Called on banner completed. Resume the game here
    /// </summary>
    public virtual void OnBannerCompleted()
    {
        if (_onBannerCompleted != null)
        {
            _onBannerCompleted();
        }
    }

    /// <summary>
    /// Called on banner closed. Resume the game here
    /// </summary>
    public virtual void OnBannerClosed()
    {
        _displaying = false;
        if (_onBannerClosed != null)
        {
            _onBannerClosed();
        }
    }

    /// <summary>
    /// True when the character has a non-empty banner description.
    /// </summary>
    public virtual bool HasExplanation()
    {
        CharacterData pelratraData = CharactersDataSet.Instance.GetCharacter(_pelratraID);
        return pelratraData.GetBannerDescription() != string.Empty;
    }

    /// <summary>
    /// "Validate" only works on the Unity Editor
    /// </summary>
    public void OnValidate()
    {
		if (_validate)
		{
			_validate = false;
            _titleText = GetText("full_banner/BannerTitle");
            _descriptionText = GetText("full_banner/Explanation");
            _banner = gameObject.GetComponent<Animator>();
		}
    }
}
