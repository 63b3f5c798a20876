/*
 * Keeps the last awakened HUD in a static field so the static Show can drive its animator. Show
 * plays the entry through the "In" bool, or fires the "Reset" trigger when no animation is wanted.
 */
using UnityEngine;

public class HudController : MonoBehaviour {

	const string ACTIVE_BOOL = "In";
	const string RESET = "Reset";
	private static HudController _instance;

	[SerializeField]
	private Animator _animatorController;

	void Awake()
	{
		// Each Awake overwrites the field, so the most recently awakened HUD is the one driven.
		_instance = this;
	}

	public static void Show(bool pAnimated = true)
	{
		if(_instance != null)
		{
			if(pAnimated)
				_instance.Enter();
			else
				_instance.ResetContainer();
		}
	}

	public static void Hide()
	{
		if(_instance != null)
		{}
	}

	public void Enter()
	{
		_animatorController.SetBool(ACTIVE_BOOL, true);
	}
	public void Exit()
	{
		_animatorController.SetBool(ACTIVE_BOOL, false);
	}

	public void ResetContainer()
	{
		_animatorController.SetTrigger(RESET);
	}
}
