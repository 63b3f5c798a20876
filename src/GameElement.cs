/*
 * Base component for grid-placed game objects: it stores a matrix position and a pause flag, and
 * offers empty virtual hooks for item collection, pausing and reset that subclasses can override.
 */
using UnityEngine;

public class GameElement : MonoBehaviour
{
	protected bool _pause;
	protected Vector2 _matrixPosition;

	public Vector2 MatrixPosition {
		get {
			return _matrixPosition;
		}
		set {
			_matrixPosition = value;
		}
	}

	public virtual	void OnItemCollected(Collectable pCollectable)
	{

	}

	public virtual void PauseElement (bool pPause) {}

	public virtual void ResetGameElement() {}
}
