/*
 * Shows one character's name and rarity label, loads its model through a CharacterLoader, and
 * reports whether the player adds the character or cancels. Initialize must run first because it
 * stores the loader, data and callbacks that the button handlers use. The add handler calls back
 * at once, while cancel plays an animation and calls back half a second later from a coroutine.
 * IsComponentActive stays true from Initialize until add, cancel or Hide.
 */
using UnityEngine;
using System.Collections;
using Characters;
using System;
using UnityEngine.UI;

public class AddToSquadComponent : MonoBehaviour
{
    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private Text _rarityText;

    private CharacterLoader _characterLoader;
    private Action<CharacterData> _onCharacterAdded;
    private CharacterData _data;
    private Action _onActioCancelled;
    private bool _isComponentActive;

    public CharacterData Data { get { return _data; } }
    public bool IsComponentActive { get { return _isComponentActive; } set { _isComponentActive = value; } }

    public void Initialize(CharacterLoader pCharacterLoader, CharacterData pData, Action<CharacterData> pOnCharacterAdded, Action pOnActionCancelled = null)
    {
        _isComponentActive = true;
        // Stops any cancel coroutine still waiting from an earlier use, so a delayed cancel
        // callback for the previous character cannot fire after re-initialization.
        StopAllCoroutines();
        _characterLoader = pCharacterLoader;
        _data = pData;
        _onCharacterAdded = pOnCharacterAdded;

        _onActioCancelled = pOnActionCancelled;
        _characterLoader.LoadCharacter(pData.id, CharacterLoader.CameraLayout.CharacterSelect, FaceType.Default);

        _nameText.text = pData.displayName;

        // The "base" id gets fixed labels that override the displayName set above. Any other id
        // shows its characterType enum name, so a Rare character shows "Rare".
        if (pData.id == "base")
        {
            _rarityText.text = "Starter";
            _nameText.text = "Base";
        }
        else
        {
            _rarityText.text = pData.characterType.ToString();
        }
    }

    public void OnAddButtonPressed()
    {
        _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Selected);
        _onCharacterAdded(_data);
        _isComponentActive = false;
    }

    public void OnActionCancelled()
    {
        _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Defeated);
        _isComponentActive = false;
        // The delay lets the Defeated animation play before the cancel callback runs. The callback
        // is optional and is skipped when null.
        StartCoroutine(CallCancelRoutine());
    }

    private IEnumerator CallCancelRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        if (_onActioCancelled != null)
        {
            _onActioCancelled();
        }
    }

    public void Hide()
    {
        _data = null;
        _isComponentActive = false;
    }
}
