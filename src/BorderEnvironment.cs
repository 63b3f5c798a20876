/*
 * Shows only the border object picked by the environment controller's current state, used as an
 * array index, after hiding every option.
 */
using UnityEngine;

public class BorderEnvironment : MonoBehaviour 
{
	[SerializeField]private GameObject[] _environmentOptions;

	public void SetVisual()
	{
		int type=(int)EnvironmentController.Instance.GetCurrentState();
		DisableAllObjects();
		// Empty slots leave all options hidden.
		if (_environmentOptions[type] != null)
		{
			_environmentOptions[type].SetActive(true);
		}
	}

	public void DisableAllObjects()
	{
			for (int f=0;f<_environmentOptions.Length;f++)
			{
					if (_environmentOptions[f] != null)
					{
						_environmentOptions[f].SetActive(false);
					}
			}
	}
}
