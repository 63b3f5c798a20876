/*
 * Scrolls a water tile forward along local z when Move is called while the game runs. Relocate
 * wraps the tile to 50 units behind _waterSyster once it passes 125. The environment methods
 * choose which child variant is visible.
 */
using UnityEngine;

public class WaterMovingTile : MonoBehaviour 
{
	private const float _initPos = -75f;
	private const float _endPos = 125f;

	[SerializeField]protected Transform _waterSyster;
	[SerializeField]protected GameObject[] _environmentVariation;

	private bool _balancing = false;

	//Moving tile behaves the water tile
	public void Move()
	{
		if (GameManager.Instance != null 
			&& !GameManager.Instance.GamePaused 
			&& !GameManager.Instance.GamePausedByBanner 
			&& GameManager.Instance.GameInProgress 
			&& !GameManager.Instance.disableGridMovement)
		{
			// A balancing pass snaps the tile behind the reference transform instead of advancing
			// it, then clears the flag.
			if(_balancing)
			{
				_balancing = false;
				transform.localPosition = new Vector3(0f, 0f, _waterSyster.localPosition.z - 50f);
			}
			else
			{
				float speedDelta = Time.deltaTime * GameManager.Instance.CurrentUnitsPerSecond;
				transform.localPosition += new Vector3(0f, 0f, speedDelta);	
			}
		}
	}

	public void Relocate()
	{
		if(transform.localPosition.z > _endPos)
		{
			transform.localPosition = new Vector3(0f, 0f, _waterSyster.localPosition.z - 50f);
		}
	}

	public void UpdateToEnviroment(int pState)
	{
		for(int i=0;i<_environmentVariation.Length;i++)
		{
			_environmentVariation[i].SetActive(false);
		}
		// pState must be a valid index into _environmentVariation; every variant is hidden first,
		// so exactly this one stays active.
		_environmentVariation[pState].SetActive(true);
	}

	public void DisableAllFloors()
	{
		for (int i = 0; i < _environmentVariation.Length; i++)
		{
			_environmentVariation[i].SetActive(false);
		}
	}
}
