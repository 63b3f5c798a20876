/*
 * Holds the tree's character buttons and routes selection among them. LoadCharacters initializes
 * every cached button and points its callback at OnCharacterSelectedButtonPressed, which marks the
 * chosen cell and forwards the character to the grid's own callback. In merge mode, selections
 * accumulate and each one takes a card from its cell; UnselectButton gives a card back and
 * ChangeToMergeMode takes one. CenterToCharacter scrolls so the selected character's cell sits at
 * the viewport's vertical center.
 */
using System;
using Characters;
using UnityEngine;
using UnityEngine.UI;

public class TreeCharactersGrid : MonoBehaviour
{
	/// <summary>
	/// Filled by GetComponentsInChildren without including inactive children, so only buttons
	/// active at that moment are cached.
	/// </summary>
	TreeCharacterButton[] _buttonsReference;
	Action<CharacterData> _onCharacterSelected;
	bool _mergeMode = false;
	bool _disableSelection = false;

	[SerializeField]
	ScrollRect _scrollView; 

	public Action<CharacterData> OnCharacterSelected
	{
		get
		{
			return _onCharacterSelected;
		}
		set
		{
			_onCharacterSelected = value;
		}
	}

	public bool MergeMode
	{
		get
		{
			return _mergeMode;
		}
		set
		{
			_mergeMode = value;
		}
	}	

	public bool DisableSelection
	{
		get
		{
			return _disableSelection;
		}
		set
		{
			_disableSelection = value;
		}
	}

	void Awake()
	{
		_buttonsReference = gameObject.GetComponentsInChildren<TreeCharacterButton>();
		// 0 is the bottom of a vertical ScrollRect; the velocity is cleared so no inertia moves it
		// afterwards.
		_scrollView.verticalNormalizedPosition = 0f;
		_scrollView.velocity = Vector2.zero;
	}

	public void LoadData()
	{
		LoadCharacters();
	}

	public void LoadCharacters()
	{
		if (_buttonsReference == null)
		{
			_buttonsReference = gameObject.GetComponentsInChildren<TreeCharacterButton>();
		}

		for (int i = 0; i != _buttonsReference.Length; ++i)
		{
			_buttonsReference[i].Initialize();
			_buttonsReference[i].OnCharacterSelected = OnCharacterSelectedButtonPressed;
		}    
	}

	public void UnselectButton(CharacterData pData)
	{
		for (int i = 0; i != _buttonsReference.Length; ++i)
		{
			// Buttons are matched by comparing their CharacterData with ==.
			if (_buttonsReference[i].Data == pData)
			{
				_buttonsReference[i].IncreaseNumberOfItems();
				_buttonsReference[i].UnSelectButton();
			}
		}
	}

    public void OnCharacterSelectedButtonPressed(CharacterData pData)
	{
		if (MergeMode)
		{
			// Disintegrated and Master characters cannot be picked in merge mode.
			if (pData.characterType == CharacterType.Disintegrated || pData.characterType == CharacterType.Master)
			{
				return;
			}
		}

		if (!DisableSelection)
        {
            for (int i = 0; i != _buttonsReference.Length; ++i)
            {
                if (_buttonsReference[i].Data == pData)
                {
                    _buttonsReference[i].SelectButton();
                    if (MergeMode)
                    {
                        _buttonsReference[i].ReduceNumberOfItems();
                    }

                    // Checked after the reduction, so taking the last card still fires the
                    // callback: a count of 1 becomes 0 and passes 0 >= 0, while
                    // ReduceNumberOfItems hides the selection marker again.
                    if(_onCharacterSelected != null &&  _buttonsReference[i].NumberOfItems >= 0)
                    {
                        _onCharacterSelected(pData);
                    }
                }
                else if (!MergeMode)
                {
                    // Outside merge mode, every other button is asked to unselect, which leaves a
                    // single selection.
                    _buttonsReference[i].UnSelectButton();
                }
            }
        } 
	}

	void ResetComponent()
	{
		if (_buttonsReference == null)
		{
			_buttonsReference = gameObject.GetComponentsInChildren<TreeCharacterButton>();
		}

		for (int i = 0; i != _buttonsReference.Length; ++i)
		{
			_buttonsReference[i].ResetButton();
		}
	}

	public void ChangeToMergeMode(CharacterData pData)
	{
		for (int i = 0; i != _buttonsReference.Length; ++i)
		{
			if (_buttonsReference[i].Data == pData)
			{
				_buttonsReference[i].ReduceNumberOfItems();
			}
		}
	}

	/// <summary>
	/// Returns the last cached button whose GameObject name equals the id, or null when none
	/// matches; CenterToCharacter needs a match.
	/// </summary>
	private RectTransform FindTransformByCharacterId(string pCharacterId)
	{
		RectTransform item = null;
		
		for (int i = 0; i != _buttonsReference.Length; ++i)
		{
			RectTransform button = _buttonsReference [i].gameObject.GetComponent<RectTransform> ();
			if (button != null && _buttonsReference[i].gameObject.name == pCharacterId)
			{
				item = button;
			}
		}

		return item;
	}

	public void CenterToCurrentCharacter()
	{
		CenterToCharacter(GameData.currentGameData.SelectedCharacterId);
	}

	public void GoBottom()
	{
		_scrollView.verticalNormalizedPosition = 0;
	}

	void CenterToCharacter(string pCharacterId)
	{
		RectTransform item = FindTransformByCharacterId (pCharacterId); 

		RectTransform parent = this._scrollView.gameObject.GetComponent<RectTransform>();
		ScrollRect scroll = this._scrollView;
		RectTransform content = scroll.content;

		// The viewport's center minus the item's position is how far the content must move for the
		// item to sit in the middle.
		Vector3 parentCenter = parent.position + (Vector3)parent.rect.center;

		Vector3 itemCenterPosition = item.position;
		Vector3 targetPosition = parentCenter - itemCenterPosition;
		targetPosition.z = 0f;
		Vector3 finalPosition = content.position;

		finalPosition += targetPosition;
		// Only the vertical offset is applied; x is restored.
		finalPosition.x = content.position.x;

		content.position = finalPosition;

		// Clamped to 0..1 so that centering a cell near either end does not leave the content
		// scrolled past its limits.
		_scrollView.verticalNormalizedPosition = Mathf.Clamp01(_scrollView.verticalNormalizedPosition);
	}
}
