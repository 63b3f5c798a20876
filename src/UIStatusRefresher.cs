/*
 * Base class whose RefreshStatus does nothing; subclasses override it to update their UI.
 */
using UnityEngine;

public class UIStatusRefresher : MonoBehaviour 
{
	public virtual void RefreshStatus () 
	{	
	}
}
