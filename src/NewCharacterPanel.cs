/*
 * Presents a newly obtained character as a closed magic cube that the player taps open. ShowResult
 * sets the texts and loads the character model, then raises a flag that Update turns into
 * ShowResultSequence on the next frame. That coroutine fades in the background and gives the fill
 * bar a completion callback. While opening, each tap pushes the fill bar and shakes the cube; when
 * the bar completes, OpenSequence reveals the character, badges, counter and banner. The OK button
 * either routes new characters through the visualization screen or closes directly, and
 * EndNewCharacterPanel returns the shared front sorting step and fires both callbacks.
 */
using DG.Tweening;
using Rays;
using Stores;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Exposed through the static Instance, which Awake overwrites, so the most recently awakened panel
/// is the one returned.
/// </summary>
public class NewCharacterPanel : MonoBehaviour
{
    [SerializeField] private Text _chestName;
    [SerializeField] private Text _instructionsText;
    [SerializeField] private MagicCube _magicCube;
    [SerializeField] private Text _cubeId;
    [SerializeField] private Text _titleText;
    [SerializeField] private Text _rarityText;
    /// <summary>
    /// _rarityBadges is indexed by the integer value of CharacterType and _colorGems by the integer
    /// value of CharacterColor, so their inspector order must follow the enum order; ResetImages
    /// tolerates null slots.
    /// </summary>
    [SerializeField] private GameObject[] _rarityBadges;
    [SerializeField] private GameObject[] _colorGems;
    [SerializeField] private CharacterLoader _characterLoader;
    [SerializeField] private GameObject _newCharacterContainer;
    [SerializeField] private GameObject _container;
    [SerializeField] private GameObject _characterCounterGO;
    [SerializeField] private Text _characterCounter;
    [SerializeField] private Sprite[] _characterImagePossibilities;
    [SerializeField] private ParticleSystem _confetiParticles;
    [SerializeField] private Transform _magicCubeTargetPosition;
    [SerializeField] private ChestOpenFillBar _filler;
    [SerializeField] private GameObject _openedContainer;
    [SerializeField] private GameObject _closedContainer;
    [SerializeField] private CanvasGroup _backgroundCanvas;
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject _bannersParentGO;

    private Banner[] _banners;
    /// <summary>
    /// Records whether this panel currently holds one step of MenusController.FRONT_INDEX, so that
    /// HideBackground gives that step back exactly once.
    /// </summary>
    private bool _displayed = false;
    public static NewCharacterPanel Instance => _instance;
    public CharacterLoader CharacterLoader => _characterLoader;

    /// <summary>
    /// Set by ShowResult and consumed by the next Update, which clears it and starts
    /// ShowResultSequence.
    /// </summary>
    private bool _startOpenningRoutine = false;
    private System.Action<bool> _onResultPanelClosed = null;
    private bool _isNew = false;
    private Characters.CharacterData _newCharacterData;
    /// <summary>
    /// True from the end of ShowResultSequence until OpenSequence begins; only during that window
    /// does Update route taps to the fill bar.
    /// </summary>
    private bool _opening = false;
    /// <summary>
    /// Id of the character that PreloadCharacter already loaded; ShowResult and OpenSequence skip
    /// LoadCharacter when the shown character has this id.
    /// </summary>
    private string _preloadedCharacter = string.Empty;

    private static NewCharacterPanel _instance;
    private void Awake()
    {
        _instance = this;
        // Takes the cube's scene position at wake-up, replacing whatever value was serialized into
        // _cubeEndPosition.
        _cubeEndPosition = _magicCube.transform.position;
        _container.SetActive(false);

        // Passing true includes inactive children, so banners that are disabled in the scene are
        // still collected and then switched on.
        _banners = _bannersParentGO.GetComponentsInChildren<Banner>(true);
        for (int i = 0; i < _banners.Length; i++)
        {
            _banners[i].gameObject.SetActive(true);
        }
    }

    #region Visuals
    public void HideBackground()
    {
        // Decrements only while ShowResult's increment is still outstanding, which keeps the
        // shared front index balanced when HideBackground is called repeatedly.
        if (_displayed)
        {
            MenusController.FRONT_INDEX--;
        }
        _displayed = false;

        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _backgroundCanvas.gameObject.SetActive(false);
        _backgroundCanvas.alpha = 0;
        Hide();
    }
    public void Hide()
    {
        _container.SetActive(false);
    }
    #endregion
    #region UnlockedPanels
    private System.Action _onNewCharacterUnlocked;
    public System.Action OnNewCharacterUnlocked { get => _onNewCharacterUnlocked; set => _onNewCharacterUnlocked = value; }

   

    /// <summary>
    /// Prepares the panel but does not animate it; the opening coroutine starts in the next Update
    /// through _startOpenningRoutine. It raises the shared FRONT_INDEX and draws this canvas at
    /// that order so the panel sits above other menus. The character model is loaded now unless it
    /// was preloaded, but its animation object stays hidden until OpenSequence reveals it.
    /// </summary>
    public GameObject ShowResult(string pTitle, Characters.CharacterData pCharacter, bool pIsNew, System.Action<bool> pOnResultPanelClosed)
    {
        _displayed = true;
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;

        _newCharacterData = pCharacter;

        _magicCube.UpdateCube(pCharacter);

        _titleText.text = pTitle;
        // UpdateTexts reads _newCharacterData and the cube's chest name, so it must come after the
        // two assignments above.
        UpdateTexts();
        _isNew = pIsNew;
        _container.SetActive(true);


        _startOpenningRoutine = true;
        _onResultPanelClosed = pOnResultPanelClosed;

        if (_newCharacterData.id != _preloadedCharacter)
        {
            _characterLoader.LoadCharacter(_newCharacterData, CharacterLoader.CameraLayout.CharacterUnlocked);
        }

        _characterLoader.CharacterAnimationController.gameObject.SetActive(false);

        return null;
    }

    /// <summary>
    /// Prefers the first banner whose type equals the character's bannerType, passing 2.5 when that
    /// banner has an explanation. Otherwise it falls back to the first Red, Green or Blue banner
    /// matching the character's color and passes the character along. A character with any other
    /// color and no matching banner gets no banner.
    /// </summary>
    private void ShowCorrectBanner(Characters.CharacterData pCharacter)
    {
        bool foundBanner = false;
        //First find Unlocked banners
        for (int i = 0; i < _banners.Length; i++)
        {
            if (_banners[i].GetBannerType() == pCharacter.bannerType)
            {
                if (_banners[i].HasExplanation())
                {
                    _banners[i].ShowBanner(null, null, 2.5f);
                }
                else
                {
                    _banners[i].ShowBanner(null, null);
                }
                foundBanner = true;
                break;
            }
        }
        //If there is no Unlocked banner, show color generic banners         
        if (!foundBanner)
        {
            for (int i = 0; i < _banners.Length; i++)
            {
                if (!foundBanner && pCharacter.colorType == Characters.CharacterColor.Red && _banners[i].GetBannerType() == BannerType.Red)
                {
                    _banners[i].ShowBanner(null, null, 1, pCharacter);
                    foundBanner = true;
                    break;
                }
                else if (!foundBanner && pCharacter.colorType == Characters.CharacterColor.Green && _banners[i].GetBannerType() == BannerType.Green)
                {
                    _banners[i].ShowBanner(null, null, 1, pCharacter);
                    foundBanner = true;
                    break;
                }
                else if (!foundBanner && pCharacter.colorType == Characters.CharacterColor.Blue && _banners[i].GetBannerType() == BannerType.Blue)
                {
                    _banners[i].ShowBanner(null, null, 1, pCharacter);
                    foundBanner = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides every rarity badge and color gem so that only the ones EnableCorrectImages switches on
    /// later are visible.
    /// </summary>
    private void ResetImages()
    {
        for (int i = 0; i < _rarityBadges.Length; i++)
        {
            if (_rarityBadges[i] != null)
            {
                _rarityBadges[i].SetActive(false);
            }
        }
        for (int i = 0; i < _colorGems.Length; i++)
        {
            if (_colorGems[i] != null)
            {
                _colorGems[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Base rarity and no color have no image. For other values the enum's integer is the array
    /// index; for example, a colorType with value 2 lights _colorGems[2].
    /// </summary>
    private void EnableCorrectImages(Characters.CharacterData pCharacterData)
    {
        if (pCharacterData.characterType != Characters.CharacterType.Base)
            _rarityBadges[(int)pCharacterData.characterType].SetActive(true);

        if (pCharacterData.colorType != Characters.CharacterColor.None)
            _colorGems[(int)pCharacterData.colorType].SetActive(true);
    }

    /// <summary>
    /// The rarity text fills the PELRATRA_DESCRIPTION_ORDER pattern with the rarity word and the
    /// SINGLE_PELRATRA translation. A type outside Common through Master leaves the previous text
    /// unchanged.
    /// </summary>
    private void UpdateTexts()
    {
        _cubeId.text = _newCharacterData.LocalizedDisplayName;
        _chestName.text = _magicCube.GetChestName();
        _instructionsText.text = LocalizationManager.Instance.GetTranslation("TAP_TO_CRUSH");
        if (_newCharacterData != null)
        {
            if (_newCharacterData.characterType == Characters.CharacterType.Common)
                _rarityText.text = string.Format(LocalizationManager.Instance.GetTranslation("PELRATRA_DESCRIPTION_ORDER"), LocalizationManager.Instance.GetTranslation("SINGLE_COMMON"), LocalizationManager.Instance.GetTranslation("SINGLE_PELRATRA"));
            else if (_newCharacterData.characterType == Characters.CharacterType.Rare)
                _rarityText.text = string.Format(LocalizationManager.Instance.GetTranslation("PELRATRA_DESCRIPTION_ORDER"), LocalizationManager.Instance.GetTranslation("SINGLE_RARE"), LocalizationManager.Instance.GetTranslation("SINGLE_PELRATRA"));
            else if (_newCharacterData.characterType == Characters.CharacterType.Epic)
                _rarityText.text = string.Format(LocalizationManager.Instance.GetTranslation("PELRATRA_DESCRIPTION_ORDER"), LocalizationManager.Instance.GetTranslation("SINGLE_EPIC"), LocalizationManager.Instance.GetTranslation("SINGLE_PELRATRA"));
            else if (_newCharacterData.characterType == Characters.CharacterType.Legendary)
                _rarityText.text = string.Format(LocalizationManager.Instance.GetTranslation("PELRATRA_DESCRIPTION_ORDER"), LocalizationManager.Instance.GetTranslation("SINGLE_LEGENDARY"), LocalizationManager.Instance.GetTranslation("SINGLE_PELRATRA"));
            else if (_newCharacterData.characterType == Characters.CharacterType.Master)
                _rarityText.text = string.Format(LocalizationManager.Instance.GetTranslation("PELRATRA_DESCRIPTION_ORDER"), LocalizationManager.Instance.GetTranslation("SINGLE_MASTER"), LocalizationManager.Instance.GetTranslation("SINGLE_PELRATRA"));
        }
    }

    /// <summary>
    /// Runs once per ShowResult. It hides the reveal elements, resets the fill bar, makes the cube
    /// jump and then fades the background in.
    /// </summary>
    private IEnumerator ShowResultSequence()
    {
        _backgroundCanvas.gameObject.SetActive(true);
        _newCharacterContainer.SetActive(false);
        _characterCounterGO.SetActive(false);
        ResetImages();

        _backgroundCanvas.alpha = 0;
        UpdateTexts();
        _filler.ResetValues();
        _openedContainer.SetActive(false);
        float _currentTime = 0;
        float _timeToSet = 0.2f;
        _magicCube.PlayJump();
        // The loop lasts about one second, but Mathf.Lerp clamps its parameter, so alpha reaches 1
        // after 0.2 s and then holds; at 0.1 s, for example, alpha is 0.5.
        while (_currentTime < 1)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            _currentTime += Time.deltaTime;
            _backgroundCanvas.alpha = Mathf.Lerp(0, 1, _currentTime / _timeToSet);
        }

        _closedContainer.SetActive(true);
        // The fill bar calls OnOpenSequenceCompleted once the player has filled it; taps only
        // reach the bar after _opening is set below.
        _filler.Initialize(OnOpenSequenceCompleted);
        this.gameObject.SetActive(true);
        _container.SetActive(true);
        _opening = true;
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Starting the coroutine here rather than in ShowResult defers it to the frame after the
    /// result was set up.
    /// </summary>
    private void Update()
    {
        if (_startOpenningRoutine)
        {
            _startOpenningRoutine = false;
            StartCoroutine(ShowResultSequence());
        }

        if (_opening)
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnScreenTap();
                // Each tap pushes the bar and restarts shaking using the bar's current state;
                // shaking stops whenever the bar reports that it is reducing.
                _magicCube.StartShaking(_filler.State);
            }
            if (_filler.Reducing)
            {
                _magicCube.StopShaking();
            }
        }
    }

    public void OnScreenTap()
    {
        _filler.Push();
    }

    public void OnOpenSequenceCompleted()
    {
        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Clearing _opening first stops further taps from pushing the bar. The model is loaded again
    /// only if it is not the preloaded one. The coroutine then waits for the cube's open animation
    /// before showing confetti and the character.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        _opening = false;

        if (_newCharacterData.id != _preloadedCharacter)
        {
            _characterLoader.LoadCharacter(_newCharacterData, CharacterLoader.CameraLayout.CharacterUnlocked);
        }

        _closedContainer.SetActive(false);

        yield return StartCoroutine(_magicCube.Open());
        StartCoroutine(_magicCube.Scale(_magicCube.BigScale, 0.15f));

        yield return new WaitForSeconds(0.1f);
        _confetiParticles.Play();
        _magicCube.DisableAllChests();

        _characterLoader.CharacterAnimationController.gameObject.SetActive(true);
        _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Unlocked);
        AudioManager.Instance.PlayAudio(AudioTracks.ChestOpenSound);

        // The character grows from 0.9 to its own current scale over 0.4 s; the loop keeps waiting
        // until one second has passed, with the scale held at the target.
        Vector3 targetScale = _characterLoader.CharacterAnimationController.transform.localScale;
        Vector3 initialScale = new Vector3(.9f, .9f, .9f);
        _characterLoader.CharacterAnimationController.transform.localScale = initialScale;
        float _currentTime = 0;
        float _timeToScaleUp = 0.4f;
        while (_currentTime < 1)
        {
            _currentTime += Time.deltaTime;
            _characterLoader.CharacterAnimationController.transform.localScale = Vector3.Lerp(initialScale, targetScale, _currentTime / _timeToScaleUp);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        EnableCorrectImages(_newCharacterData);

        _openedContainer.SetActive(true);

        _cubeId.text = _newCharacterData.LocalizedDisplayName;

        // Marks the revealed character as the selected one in the current game data.
        GameData.currentGameData.SelectedCharacterId = _newCharacterData.id;
        _characterCounterGO.SetActive(true);
        // Mathf.Max makes the counter show at least x1, even when the stored card count is 0 or
        // less.
        _characterCounter.text = "x" + Mathf.Max(1, GameData.currentGameData.GetNumberOfCards(_newCharacterData.id));

        ShowCorrectBanner(_newCharacterData);

        // New characters show the new-character container instead of the duplicate counter, and
        // each case plays its own sound.
        if (_isNew)
        {
            _newCharacterContainer.SetActive(true);
            _characterCounterGO.SetActive(false);
            AudioManager.Instance.PlayAudio(AudioTracks.GotNewMagicCube);
        }
        else
        {
            _newCharacterContainer.SetActive(false);
            _characterCounterGO.SetActive(true);
            AudioManager.Instance.PlayAudio(AudioTracks.GotMagicCube);
        }

        GameData.currentGameData.CheckAndBroadcastPendingReceivedPelratra();
        yield break;
    }
    #endregion

    /// <summary>
    /// Loads a model ahead of ShowResult. The remembered id makes later calls skip a second load
    /// for the same character, while any other character is loaded as usual.
    /// </summary>
    public void PreloadCharacter(Characters.CharacterData pCharacter)
    {
        _preloadedCharacter = pCharacter.id;
        _characterLoader.LoadCharacter(pCharacter, CharacterLoader.CameraLayout.CharacterUnlocked);
    }

    /// <summary>
    /// For a new character only the container is hidden; the background and the FRONT_INDEX step
    /// remain until the visualization screen calls EndNewCharacterPanel back.
    /// </summary>
    public void OnOkButtonPressed()
    {
        if (_isNew)
        {
            NewPelratraVisualizationScreen.Instance.ShowNewPelratra(_newCharacterData.id, EndNewCharacterPanel);
            this.Hide();
        }
        else
        {
            EndNewCharacterPanel();
        }
    }

    /// <summary>
    /// Releases the sorting step, reports to the ShowResult caller whether the character was new,
    /// and notifies any OnNewCharacterUnlocked subscriber.
    /// </summary>
    private void EndNewCharacterPanel()
    {
        HideBackground();

        if (_onResultPanelClosed != null)
        {
            _onResultPanelClosed(_isNew);
        }
        if (_onNewCharacterUnlocked != null)
        {
            _onNewCharacterUnlocked();
        }
    }

    [SerializeField] private Transform _cubeInitialPosition;
    /// <summary>
    /// Overwritten in Awake with the cube's starting position.
    /// </summary>
    [SerializeField] private Vector3 _cubeEndPosition;
}
