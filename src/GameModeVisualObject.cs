/*
 * Shows at most one of four child objects, chosen by the mission difficulty mode. Awake gathers
 * the four serialized objects into a list. Initialize hides every listed object, activates the one
 * matching the mode, and stores the mode so the parameterless overload can apply it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeVisualObject : MonoBehaviour 
{
	//--------------------
	// Private Variables
	//--------------------
	private Rays.GameMode _currentMode;
	//--------------------
	// Serizalized Variables
	//--------------------
	[SerializeField]
	private GameObject _starterObject;
	[SerializeField]
	private GameObject _easyObject;
	[SerializeField]
	private GameObject _midObject;
	[SerializeField]
	private GameObject _hardObject;

	private List<GameObject> _objects = new List<GameObject>();

	public void Awake()
	{
		// The list order is not used for lookup; the list only lets DisableAllObjects walk all
		// four objects and skip unassigned ones.
		_objects.Add(_starterObject);
		_objects.Add(_easyObject);
		_objects.Add(_midObject);
		_objects.Add(_hardObject);
	}

	private void DisableAllObjects()
	{
		for (int c = 0; c < _objects.Count; c++)
		{
			if (_objects[c] != null)
			{
				_objects[c].SetActive(false);
			}
		}
	}

	public void Initialize()
	{
		Initialize(_currentMode);
	}

	public void Initialize(Rays.GameMode pData)
	{
		_currentMode = pData;
		// Only the hide step checks for null, so the chosen mode's object must be assigned. Modes
		// other than the four leave everything hidden.
		DisableAllObjects();

		if (pData == Rays.GameMode.MissionStarter)
		{
			_starterObject.SetActive(true);
		}
		else if (pData == Rays.GameMode.MissionEasy)
		{
			_easyObject.SetActive(true);
		}
		else if (pData == Rays.GameMode.MissionMedium)
		{
			_midObject.SetActive(true);
		}
		else if (pData == Rays.GameMode.MissionHard)
		{
			_hardObject.SetActive(true);
		}
	}
}
