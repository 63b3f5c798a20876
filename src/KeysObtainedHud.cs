/*
 * HUD that shows collected keys as keyholes. Awake picks a keyhole count from the game mode and
 * passes it to CreateKeyholes. CompleteKey walks through _keyholeList in order and fires each
 * keyhole's completion animation. ResetUI moves the index back to the first keyhole, and Show and
 * Hide toggle the container.
 */
using UnityEngine;
using System.Collections.Generic;
using Rays;

public class KeysObtainedHud : MonoBehaviour {

	private const int EASY_KEY_HOLES = 3;
	private const int MEDIUM_KEY_HOLES = 3;
	private const int HARD_KEY_HOLES = 3;

	[SerializeField]
	private GameObject[] _keys;
	[SerializeField]
	private GameObject _container;
	[SerializeField]
	private RectTransform _layoutParent;
	[SerializeField]
	private GameObject _keyholePrefab;

	private List<GameObject> _keyholeList;
	private int _currentKeyHole;

	private const string RESET_TRIGGER = "Reset";
	private const string COMPLETE_TRIGGER = "CompleteKeyhole";


	void Awake()
	{
		_keyholeList = new List<GameObject>();
		// All three constants equal 3, so every mode gets three keyholes. Modes not listed below
		// fall back to the easy count.
		int numKeyholes = EASY_KEY_HOLES;
		if(GameManager.currentGameMode == GameMode.MissionEasy
			|| GameManager.currentGameMode == GameMode.MissionStarter)
		{
			numKeyholes = EASY_KEY_HOLES;
		}else if(GameManager.currentGameMode == GameMode.MissionMedium)
		{
			numKeyholes = MEDIUM_KEY_HOLES;
		}else if(GameManager.currentGameMode == GameMode.MissionHard)
		{
			numKeyholes = HARD_KEY_HOLES;
		}
		CreateKeyholes(numKeyholes);
	}

	private void CreateKeyholes(int pNumberKeyholes)
	{
		// If either GameManager.Instance or its mission background manager is null, creation is
		// skipped.
		if(GameManager.Instance != null)
		{
			MissionBackgroundManager manager = GameManager.Instance.GetMissionBackgroundManager();
			if(manager != null)
			{
				for(int i = 0; i < pNumberKeyholes; i++)
				{
				}
			}
		}
	}

	public void Show()
	{
		_container.SetActive(true);
	}

	public void Hide()
	{
		_container.SetActive(false);
	}

	public void ResetUI()
	{
		ResetKeyholes();
		_currentKeyHole = 0;
	}

	private void ResetKeyholes()
	{
		for(int i = 0; i < _keyholeList.Count; i++)
		{
		}

		for(int i = 0; i < _keys.Length; i++)
		{
		}
	}

	public void CompleteKey()
	{
		// Calls beyond the keyhole count are ignored, so the index never passes Count. For
		// example, with 3 keyholes the fourth call does nothing.
		if(_currentKeyHole < _keyholeList.Count)
		{
			_keyholeList[_currentKeyHole].GetComponent<Animator>().SetTrigger(COMPLETE_TRIGGER);
			_currentKeyHole++;
		}
	}
}
