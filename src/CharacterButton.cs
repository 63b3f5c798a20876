/*
 * Shows one character as a selectable grid button, with portrait, rarity and color badges, card
 * count, a selection marker and a revive timer. Initialize gets the data either by looking up this
 * object's name in CharactersDataSet or directly, then reads unlock state and card count from
 * GameData.currentGameData. SetSprite and Update swap the portrait between normal and revive
 * sprites as the character's alive data changes. A pointer release that is not part of a drag
 * hands the data to OnCharacterSelected, and IsFree lets an owning grid pool and reuse the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Characters;

public class CharacterButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private RaritySprite	_typeImage;
    [SerializeField]
    private ColorSprite _colorImage;
    [SerializeField]
	private Image			_characterImage;
    [SerializeField]
    private Text            _number;
    [SerializeField]
    private GameObject      _selectedGameObject;
    [SerializeField]
    private bool            _showNumberOfCharacter;
    [SerializeField]
    private GameObject _timerObject;

    /// <summary>
    /// Starts as the stored card count and is then moved by ReduceNumberOfItems and
    /// IncreaseNumberOfItems; UnSelectButton compares it with the stored count.
    /// </summary>
    private int _numberOfItems	=	0;
	/// <summary>
	/// True while the button holds no character; Initialize clears it and ResetButton sets it
	/// again.
	/// </summary>
	private bool _isFree		=	true;
    private System.Action<Characters.CharacterData> _onCharacterSelected;
    private bool _showingReviveSprite = false;
    private Characters.CharacterData _data;
    private bool _disableSelection = false;
    private bool _isUnlocked = false;
    private CharacterAliveData _lifeData;
    private bool _enabled;

	public bool IsFree
	{
		get{ return _isFree; }
	}

    public int NumberOfItems
    {
        get { return _numberOfItems; }
    }

	public CharacterData Data
	{
		get{ return _data; }
	}

    public bool Disabled
    {
        get { return !_enabled; }
    }

    public System.Action<CharacterData> OnCharacterSelected
    {
        get{ return _onCharacterSelected; }
        set{ _onCharacterSelected = value; }
    }

    /// <summary>
    /// Seach every element in case they where not set on editor.
    /// </summary>
    private void ReviseNullElements()
    {
        if (_selectedGameObject == null)
        {
            // Only the selection marker is optional; the other lookups below use the found child
            // directly.
            Transform _selected = transform.Find("SelectedIcon");

            if (_selected)
            {
                _selectedGameObject = _selected.gameObject;
            }
        }

        if (_characterImage == null)
        {
            _characterImage = transform.Find("CharacterImage").GetComponent<Image>();
        }

        if (_number == null)
        {
            _number = transform.Find("Number").GetComponent<Text>();
        }

        if (_timerObject == null)
        {
            _timerObject = transform.Find("TimerObject").gameObject;
        }
    }

	/// <summary>
	/// Initialize this instance for the character information of the object its name matches an id for such info.
	/// </summary>
	public void Initialize()
	{
		Characters.CharacterData _charData = CharactersDataSet.Instance.GetCharacter ( gameObject.name );

        Initialize(_charData);
	}

    public void UpdateComponent()
    {
        Initialize(_data);
    }
	
	public void Initialize(Characters.CharacterData pData)
	{
        // Runs first because later steps of this method use _number, _characterImage or
        // _timerObject.
        ReviseNullElements();

        _isUnlocked = GameData.currentGameData.IsCharacterUnlocked(pData.id);

        if (_selectedGameObject != null)
        {
            _selectedGameObject.SetActive(false);
        }
		
		gameObject.SetActive( true );
		_isFree				=	false;
		// _data must be set before SetSprite, which reads _data rather than its argument.
		_data = pData;
        SetSprite(_data);
        int _numberOfCards = GameData.currentGameData.GetNumberOfCards(pData.id);
        _numberOfItems = _numberOfCards;

        if (_isUnlocked)
        {
            if (_showNumberOfCharacter)
            {
                _number.gameObject.SetActive(true);
                _number.text = _numberOfCards.ToString();
            }
            else
            {
                _number.gameObject.SetActive(false);
            }

            _enabled = true;

            _characterImage.color = Color.white;
        }
        else
        {
            // A locked character is drawn as a black silhouette with no count and stays disabled.
            _number.gameObject.SetActive(false);
            _characterImage.color = Color.black;
            _enabled = false;
        }
	}

    private void Update()
    {
        if (_lifeData != null)
        {
            if (_showingReviveSprite)
            {
                // Only the dead-to-alive change is polled: once the character is alive again the
                // revive sprite and timer are replaced.
                if (_lifeData.IsAlive)
                {
                    UpdateSprite(_lifeData.IsAlive);
                }
            }
        }
    }

    public void DisableUnlocked()
    {
        if (_isUnlocked)
        {
            _number.gameObject.SetActive(false);
            // Unlocked buttons are faded to 25% alpha; locked ones keep their black silhouette and
            // are left untouched.
            _characterImage.color = new Color(1f, 1f, 1f, 0.25f);
            _enabled = false;
        }
    }

    public void EnableUnlocked(TypeFilter pFilter)
    {
        // Re-enables only unlocked characters that pass the given filter; others keep whatever
        // state they had.
        if (_isUnlocked && _data.IsFilterCompatible(pFilter))
        {
            if (_showNumberOfCharacter)
            {
                _number.gameObject.SetActive(true);
            }
            else
            {
                _number.gameObject.SetActive(false);
            }

            _number.gameObject.SetActive(false);
            _characterImage.color = Color.white;
            _enabled = true;
        }
    }

    protected void UpdateSprite(bool pIsAlife)
    {
        // Decides from _lifeData.IsAlive rather than the argument; a missing sprite leaves the
        // current one in place.
        if (_lifeData.IsAlive)
        {
            _timerObject.SetActive(false);
            _showingReviveSprite = false;

            if (_data.menuSprite != null)
            {
                _characterImage.sprite = _data.menuSprite;
            }
        }
        else
        {
            _timerObject.SetActive(true);
            _showingReviveSprite = true;

            if (_data.menuSpriteRevive != null)
            {
                _characterImage.sprite = _data.menuSpriteRevive;
            }
        }
    }

    private void SetSprite(CharacterData pData)
    {
        _lifeData = GameData.currentGameData.GetCharacterAliveData(_data.id);

        // Sprites are loaded on first use and stored on the CharacterData, so later buttons
        // showing the same data skip the load; a menuImage of X gives the revive path X_revive.
        if (_data.menuSprite == null && _data.menuImage != string.Empty)
        {
            _data.menuSprite = Resources.Load<Sprite>(_data.menuImage);
        }

        if (_data.menuSpriteRevive == null && _data.menuImage != string.Empty)
        {
            _data.menuSpriteRevive = Resources.Load<Sprite>(_data.menuImage + "_revive");
        }

        UpdateSprite(_lifeData.IsAlive);

        if (_typeImage != null)
        {
            _typeImage.Initialize(_data);
        }

        if (_colorImage)
        {
            _colorImage.Initialize(_data);
        }
    }

	/// <summary>
	/// Returns the button to the pool: IsFree lets the grid hand it out again, and the object is
	/// hidden until re-initialized.
	/// </summary>
	public void ResetButton()
	{
		_isFree				=	true;

        if (_selectedGameObject != null)
        {
            _selectedGameObject.SetActive(false);
        }

		gameObject.SetActive( false );
	}

    public void UnSelectButton()
    {
        // The marker is hidden only when the count still equals the stored card count; after
        // ChangeToMergeMode lowers it, the marker stays on.
        if (_numberOfItems == GameData.currentGameData.GetNumberOfCards(_data.id))
        {
            if (_selectedGameObject != null)
            {
                _selectedGameObject.SetActive(false);
            }
        }
    }

    public void SelectButton()
    {
        if (_selectedGameObject != null)
        {
            _selectedGameObject.SetActive(true);
            // The marker object needs an Animator with an Enter trigger.
            _selectedGameObject.GetComponent<Animator>().SetTrigger("Enter");
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void ReduceNumberOfItems()
    {
        _numberOfItems--;
        _number.text = _numberOfItems.ToString();
    }

    public void IncreaseNumberOfItems()
    {
        _numberOfItems = _numberOfItems + 1;
        _number.text = _numberOfItems.ToString();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!_disableSelection)
        {
            // Releases that end a drag are ignored so scrolling the grid does not select a
            // character.
            if (!eventData.dragging)
            {
                if (GameData.currentGameData.IsCharacterUnlocked(_data.id))
                {
                    // Once the local count reaches 0 the button stops reporting selections.
                    if (_numberOfItems > 0)
                    {
                        if (_onCharacterSelected != null)
                        {
                            // The callback fires for disabled buttons too; only the sound differs,
                            // with CheckboxOff for a disabled one.
                            _onCharacterSelected(_data);

                            if (_enabled)
                            {
                                Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PopupButton, false);
                            }
                            else
                            {
                                Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.CheckboxOff, false);
                            }
                            
                        }
                    }
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Set for the whole drag so a release during scrolling is not taken as a tap.
        _disableSelection = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _disableSelection = false;
    }
}
