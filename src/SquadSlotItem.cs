/*
 * Displays one character in a squad slot and reports presses. SetCharacter stores the data and
 * either loads the character model asynchronously with the filled button sprite, or hides the
 * loader and shows the empty button sprite when given null. The color and rarity sprites are
 * optional and are updated only when assigned. A pointer press, rather than its release, invokes
 * the OnItemSelected callback if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Rays;
using DG.Tweening.Core;



public class SquadSlotItem : MonoBehaviour, IPointerDownHandler , IPointerUpHandler{

    [SerializeField] Image _buttonImage;
    [SerializeField] ColorSprite _colorSprite;
    [SerializeField] RaritySprite _raritySprite;
    [SerializeField] Sprite _emptySprite;
    [SerializeField] Sprite _filledButtonSprite;
    [SerializeField] Sprite _emptyButtonSprite;
    [SerializeField] CharacterLoader _characterLoader;

    public Action _onItemSelected;

    Characters.CharacterData _data;

    public Characters.CharacterData Data
    {
        get
        {
            return _data;
        }
    }

    public Action OnItemSelected
    {
        get
        {
            return _onItemSelected;
        }
        set
        {
            _onItemSelected = value;
        }
    }

    public void Reset() {
        if (_colorSprite != null) {
            _colorSprite.ResetItem();
        }
    }

    /// <summary>
    /// Null marks the slot as empty, which hides the loader and switches to the empty button
    /// sprite; the color and rarity sprites are left untouched in that case.
    /// </summary>
    public void SetCharacter(Characters.CharacterData pData)
    {

        _data = pData;
        if (pData != null)
        {
            _characterLoader.gameObject.SetActive(true);
            _buttonImage.sprite = _filledButtonSprite;
            SetSprite(_data);

            if (_colorSprite != null)
            {
                _colorSprite.Initialize(pData);
            }

            if (_raritySprite != null) {
                _raritySprite.Initialize(pData);
            }
        }

        else
        {
            _characterLoader.gameObject.SetActive(false);
            _buttonImage.sprite = _emptyButtonSprite;
        }
    }

    void SetSprite(Characters.CharacterData pData)
    {
       _characterLoader.LoadCharacterAsync(pData, CharacterLoader.CameraLayout.MainMenu);
    }

    /// <summary>
    /// Selection fires on press, and OnPointerUp does nothing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_onItemSelected != null)
        {
            _onItemSelected();
        }
    }

    public void DisableFocusImage()
    {
    
    }
    public void ActivateFocusImage()
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
       
    }
}
