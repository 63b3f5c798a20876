/*
 * Drives a reward chest whose look depends on a character's color and rarity. UpdateCube is the
 * entry point: it resets the container scale, copies the matching config's symbol and band
 * textures into two materials, activates the chest child named after the rarity and takes its
 * Animator, fires the reset trigger, and turns on the color effect. The shaking, jump and open
 * calls all use that Animator, so UpdateCube must run first. The coroutines Open, Scale and
 * ReduceScale animate the container's local scale frame by frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so arrays of it can be edited in the inspector. Each entry pairs a color and type
/// with the textures and sprite for that combination.
/// </summary>
[System.Serializable]
public class MagicCubeConfig
{
	[SerializeField]
	public Texture text;
	[SerializeField]
	public Characters.CharacterColor color;
	[SerializeField]
	public Characters.CharacterType type;
	[SerializeField]
	public Sprite sprite;
	[SerializeField]
	public Texture symbolTexture;
	[SerializeField]
	public Texture colorTexture;
}

public class MagicCube : MonoBehaviour
{
	private const string OPEN_TRIGGER = "Open";
	private const string RESET_TRIGGER = "Reset";
	private const string JUMP_TRIGGER = "Jump";
	private const string EXPLODE_TRIGGER = "Explode";

	private const string SHAKING_TAG = "shaking";
	private const string SHAKING_BOOL = "shaking";
	//---------------------------------
	// Serialized Variables
	//---------------------------------
	[SerializeField]
	private MagicCubeConfig[] _configs;
	[SerializeField]
	private Renderer[] _renderers;
	[SerializeField]
	private Renderer _rarityRender;
	[SerializeField]
	private Color _commonColor;
	[SerializeField]
	private Color _rareColor;
	[SerializeField]
	private Color _epicColor;
	[SerializeField]
	private Color _legendaryColor;
	[SerializeField]
	private Color _masterColor;
	[SerializeField]
	private GameObject _greenEffects;
	[SerializeField]
	private GameObject _blueEffects;
	[SerializeField]
	private GameObject _redEffects;
	[SerializeField]
	private Material _symbolMaterial;
	[SerializeField]
	private Material _bandMaterial;
	[SerializeField]
	private GameObject[] _chestsOptions;
	[SerializeField]
	private Transform _chestContainer;
	[SerializeField]
	private bool _disableCircularColorEffect;
	//---------------------------------
	// Private Variables
	//---------------------------------
	private Animator _chestAnimationController;
	/// <summary>
	/// The container is restored to this scale in UpdateCube and shrunk from it in ReduceScale.
	/// Nothing reassigns it, so it stays at one.
	/// </summary>
	private Vector3 _initialScale = Vector3.one;
	private MagicCubePiece[] _pieces;
	private Characters.CharacterType _chestType;

	//---------------------------------
	//---------------------------------
	// Public Read-only properties
	//---------------------------------
	public Characters.CharacterType ChestType
	{
		get { return _chestType; }
	}

	public MagicCubeConfig[] Configs
	{
		get
		{ 
			return _configs; 
		}
	}
	//---------------------------------
	//---------------------------------
	// Public Funcions
	//---------------------------------
	public void StartShaking(float pState)
	{
		_chestAnimationController.SetBool(SHAKING_BOOL, true);
	}

	public void StopShaking()
	{
		_chestAnimationController.SetBool(SHAKING_BOOL, false);
	}

	public void UpdateCube(Characters.CharacterData pData)
	{
		UpdateCube(pData.colorType, pData.characterType);
	}

	public void UpdateCube(Characters.CharacterColor pColor, Characters.CharacterType pType)
	{
		if (_chestContainer != null)
		{
			_chestContainer.localScale = _initialScale;
		}
		//---------------------------------
		// Get the Correct Textures
		//---------------------------------
		gameObject.SetActive(true);
		// There is no break, so if several configs match, the last match with a texture decides
		// each material. No match leaves the previous textures in place.
		for (int c = 0; c != _configs.Length; c++)
		{
			if (_configs[c].color == pColor && _configs[c].type == pType)
			{
				if (_configs[c].symbolTexture != null)
				{
					_symbolMaterial.mainTexture = _configs[c].symbolTexture;
				}
				if (_configs[c].colorTexture != null)
				{
					_bandMaterial.mainTexture = _configs[c].colorTexture;
				}
			}
		}
		// UpdateChest must come before the trigger, because it assigns the Animator the trigger is
		// sent to.
		UpdateChest(pType);
		_chestAnimationController.SetTrigger(RESET_TRIGGER);
		UpdateEffects(pColor);
	}

	private void ChangeTexture(Texture pText)
	{
		for (int c = 0; c < _renderers.Length; c++)
		{
			_renderers[c].material.mainTexture = pText;
		}
	}

	public string GetChestName()
	{
		// The localization key is the rarity name plus ChestKey, for example EpicChestKey.
		return LocalizationManager.Instance.GetTranslation(_chestType.ToString() + "ChestKey");
	}

	private void UpdateRarityMaterial(Characters.CharacterType pType)
	{
		_rarityRender.gameObject.SetActive(true);
		Color color = Color.white;
		// Types without a case keep white.
		switch (pType)
		{
		case Characters.CharacterType.Common:
			color = _commonColor;
	  		break;
		case Characters.CharacterType.Epic:
			color = _epicColor;
			break;
		case Characters.CharacterType.Legendary:
			color = _legendaryColor;
			break;
		case Characters.CharacterType.Master:
			color = _masterColor;
			break;
		case Characters.CharacterType.Rare:
			color = _rareColor;
			break;
		}
		_rarityRender.material.color = color;
	}

	private void UpdateChest(Characters.CharacterType pType)
	{
		_chestType = pType;
		for (int c = 0; c < _chestsOptions.Length; c++)
		{
			// Chest options are matched by GameObject name against the enum name, so each option
			// must be named exactly like a CharacterType value. Options that do not match are
			// hidden.
			if (pType.ToString() == _chestsOptions[c].name)
			{
				_chestsOptions[c].SetActive(true);
				// If no option matches, the Animator from the previous call is kept.
				_chestAnimationController = _chestsOptions[c].GetComponent<Animator>();
			}
			else
			{
				_chestsOptions[c].SetActive(false);
			}
		}
	}

  	private void UpdateEffects(Characters.CharacterColor pColor)
	{
		// All three effect objects must be assigned for any of them to change, and the flag turns
		// the whole step off.
		if (!_disableCircularColorEffect)
		{
			if (_blueEffects != null &&
				_redEffects != null &&
				_greenEffects != null)
			{
				_blueEffects.SetActive(false);
				_redEffects.SetActive(false);
				_greenEffects.SetActive(false);

				// Colors other than the three leave every effect hidden.
				if (pColor == Characters.CharacterColor.Blue)
				{
					_blueEffects.SetActive(true);
				}
				else if (pColor == Characters.CharacterColor.Green)
				{
					_greenEffects.SetActive(true);
				}
				else if (pColor == Characters.CharacterColor.Red)
				{
					_redEffects.SetActive(true);
				}
			}
		}
	}

	public IEnumerator Open()
	{
		// After the explode trigger and a 0.3 s wait, the container shrinks to 90% of its current
		// scale over 0.05 s.
		_chestAnimationController.SetTrigger(EXPLODE_TRIGGER);
		yield return new WaitForSeconds(.3f);
		Vector3 smallScale = _chestContainer.localScale * .9f;
		Vector3 bigScale = _chestContainer.localScale * 1.6f;
		yield return StartCoroutine(Scale(smallScale, .05f));
	}

	public Vector3 BigScale
	{
		get 
		{
			return _initialScale * 1.5f;
		}
	}

	public IEnumerator Scale(Vector3 pTargetScale, float pDuration)
	{
		float currentTime = 0;
		Vector3 initScale = _chestContainer.localScale;
		// Vector3.Lerp clamps its factor to 1, so once the elapsed time reaches pDuration the
		// scale lands exactly on the target and the loop ends.
		while (_chestContainer.localScale != pTargetScale)
		{
			// Waits about one frame before each step, so the first change appears a frame after
			// the call.
			yield return new WaitForSeconds(Time.deltaTime);
			currentTime += Time.deltaTime;
			_chestContainer.localScale = Vector3.Lerp(initScale, pTargetScale, currentTime / pDuration);
		}
	}

	public void DisableAllChests()
	{
		for (int c = 0; c < _chestsOptions.Length; c++)
		{
			_chestsOptions[c].SetActive(false);
		}
	}

	public void PlayJump()
	{
		_chestAnimationController.SetTrigger(JUMP_TRIGGER);
	}
	//---------------------------------
	//---------------------------------
	public IEnumerator ReduceScale()
	{
		float timeToScaleUp = 0.3f;

		float currentTime = 0;
		// Shrinks from the initial scale to zero over 0.3 s; at 0.15 s the scale is 0.5. The first
		// pass sets the initial scale before any waiting.
		while (_chestContainer.localScale != Vector3.zero)
		{
			_chestContainer.localScale = Vector3.Lerp(_initialScale, Vector3.zero, currentTime / timeToScaleUp);
			yield return new WaitForSeconds(Time.deltaTime);
			currentTime += Time.deltaTime;
		}
	}
}
