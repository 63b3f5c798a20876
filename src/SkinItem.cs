/*
 * Base component for one piece of a skin, with two separate flags. IsItemActive only mirrors
 * GameObject visibility, while ActivateItem and DeactivateItem set the serialized selection flag
 * and show or hide the object together. Subclasses override the virtual members to mark base items
 * or add work on activation.
 */
using UnityEngine;

[System.Serializable]
public class SkinItem : MonoBehaviour
{
	[SerializeField]
	public string itemName;
	[SerializeField]
	public SkinEditor.SkinItemCategory category;

	private bool _isItemActive = false;
	[SerializeField]
	private bool _isItemSelected = false;


	public virtual bool IsABaseItem
	{
		get
		{
			return false;
		}
	}
	
	public bool IsItemActive
	{
		get
		{
			return _isItemActive;
		}
		set
		{
			_isItemActive = value;
			gameObject.SetActive(_isItemActive);
		}
	}
	
	public bool IsItemSelected
	{
		get
		{
			return _isItemSelected;
		}
	}
	
	public string ItemName
	{
		get
		{
			if (itemName == string.Empty)
			{
				return gameObject.name;
			}
			
			return itemName;
		}
	}
	
	public virtual void ActivateItem()
	{
		_isItemSelected = true;
		gameObject.SetActive(true);
	}
	
	public virtual void DeactivateItem()
	{
		_isItemSelected = false;
		gameObject.SetActive(false);
	}

	public virtual bool IsCurrentlyActive()
	{
		return true;
	}
}
