/*
 * Plays a step-by-step dialog with a typewriter text effect. ShowConversation stores the texts,
 * optional per-step fidget animations and an end callback, then starts step 0. Each step hides the
 * buttons, may trigger a fidget and types its text. When typing ends, it shows Skip and Next, or
 * only Finish on the last step. Skip and Finish share StopAndHide, which runs the callback and
 * closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Characters;

/// <summary>
/// Talking Pelratra prompts screen.
/// </summary>
public class TalkingPelratraPromptsScreen : MonoBehaviour
{
	public enum CustomMessageType
	{
		ArenaMessage
	}

	[SerializeField]
	private GameObject _container;
	[SerializeField]
	private AutoTypeText _autoTypeText;
	[SerializeField]
	private Animator _baseCubeAnimator;
	[SerializeField]
	private Button _skipButton;
	[SerializeField]
	private Button _nextButton;
	[SerializeField]
	private Button _finishButton;
	[SerializeField]
	private Button _jumpAheadButton;

	private int _currentStep;
	private string[] _texts;
	private VisualCharacter.CharacterFidgets[] _animations;
	private bool _useLocalizationKeys;

	private static TalkingPelratraPromptsScreen _instance;
	public static TalkingPelratraPromptsScreen Instance
	{
		get{return _instance;}
		set{_instance=value;}
	}

	private Action _onConversationOver;

	/// <summary>
	/// The first instance persists across scene loads. Later copies destroy themselves and return
	/// before they add any button listeners.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		_nextButton.onClick.AddListener(AdvanceAndStart);
		_jumpAheadButton.onClick.AddListener(JumpAheadText);
		_finishButton.onClick.AddListener(StopAndHide);
		_skipButton.onClick.AddListener(StopAndHide);
        _container.SetActive(false);
	}

	public void ShowConversation(string[] pTexts, bool pUseKeys = true, VisualCharacter.CharacterFidgets[] pAnimations = null, Action pOnConversationOver = null)
	{
		_onConversationOver = pOnConversationOver;
		_container.SetActive(true);
		// Starts at -1 so the first AdvanceAndStart call increments it to show step 0.
		_currentStep = -1;
		_texts = pTexts;
		_animations = pAnimations;
		// Passed to the typewriter with each text, telling it whether the strings are localization
		// keys.
		_useLocalizationKeys = pUseKeys;
		AdvanceAndStart();
	}

	public void ShowCustomMessage(CustomMessageType pCustomMessage, Action pOnConversationOver = null)
	{
		_onConversationOver = pOnConversationOver;
		_container.SetActive(true);
		_currentStep = -1;
		switch (pCustomMessage)
		{
			case CustomMessageType.ArenaMessage:
				break;
		}
	}

	private void AdvanceAndStart()
	{
		// Clicks that arrive while text is still typing are ignored, so a step cannot be skipped
		// mid-line.
		if (!_autoTypeText.IsTypingText)
		{
			HideButtons();
			_currentStep++;

			// Animations are matched to texts by index. A null or shorter array, or a None entry,
			// leaves the current pose unchanged.
			if(_animations != null && _animations.Length > _currentStep && _animations[_currentStep] != VisualCharacter.CharacterFidgets.None)
			{
				_baseCubeAnimator.SetInteger("SelectedFidget", (int)_animations[_currentStep]);
				_baseCubeAnimator.SetTrigger("FidgetVariation");
			}

			// Next is shown only after a non-last step, so the step index cannot move past the
			// last text through the buttons.
			if (_currentStep == _texts.Length - 1)
			{
				_autoTypeText.StartAutotyping(_texts[_currentStep], _useLocalizationKeys, ShowFinishButtons);
			}
			else
			{
				_autoTypeText.StartAutotyping(_texts[_currentStep], _useLocalizationKeys, ShowAdvanceButtons);
			}
		}
	}

	private void HideButtons()
	{
		_finishButton.gameObject.SetActive(false);
		_skipButton.gameObject.SetActive(false);
		_nextButton.gameObject.SetActive(false);
	}

	private void ShowFinishButtons()
	{
		_finishButton.gameObject.SetActive(true);
	}

	private void ShowAdvanceButtons()
	{
		_skipButton.gameObject.SetActive(true);
		_nextButton.gameObject.SetActive(true);
	}

	private void StopAndHide()
	{
		// The callback runs before the typing is stopped and the panel is hidden.
		if (_onConversationOver != null)
		{
			_onConversationOver();
		}

		_autoTypeText.StopInmediately();
		_container.SetActive(false);
	}

	private void JumpAheadText()
	{
		// Typing is stopped only when some is in progress; otherwise the click does nothing.
		if(_autoTypeText.IsTypingText)
		{
			_autoTypeText.StopInmediately();
		}
	}
}
