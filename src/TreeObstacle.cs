using UnityEngine;

/// <summary>
/// A bush or tree tile that can be destroyed, with destruction particles matched to its
/// environment.
/// </summary>
public class TreeObstacle : HitAreaDisablerScript
{
	// Does the element can be destroyed? does it blocks movement?
	[SerializeField]
	private bool _destroyable = true;
	public bool IsDestroyable
	{
		get{return _destroyable;}
	}

	/// <summary>
	/// Destroys the element, activates destruction particles as well
	/// </summary>
	/// <param name="pBombColor">P bomb color.</param>
	/// <param name="pExplostionPoint">P explostion point.</param>
	public override void DestroyElement(Color pBombColor, Vector3 pExplostionPoint)
	{
		// Particles are spawned before the tile resets, so its current environment state still
		// picks the effect.
		ShowDestructionParticles();

		//Paint back to white
		PaintVisuals(Color.white);
		ResetElement(false);
		// The hit area is marked dangerous in the bomb's colour at the explosion point, even
		// though the tile has been reset.
		_hitArea.MakeAreaDangerous(pBombColor,false,false,pExplostionPoint, true, false);
	}

	/// <summary>
	/// Shows the destruction particles depending on this tile state, environment state
	/// </summary>
	public override void ShowDestructionParticles()
	{
		// Particles appear only in story mode; in other modes the destruction is silent.
		if (GameManager.currentGameMode == Rays.GameMode.Endless)
		{
			PoolableObject destroyedParticles = null;

			if (_visualController.TileState == EnvironmentController.EnvironmentState.Snow)
			{
				destroyedParticles = Rays.PoolManager.Instance.GetItem(Rays.PoolableObjectType.BushDestroyedVFXSnow);
			}
			else if (_visualController.TileState == EnvironmentController.EnvironmentState.Lava)
			{
				destroyedParticles = Rays.PoolManager.Instance.GetItem(Rays.PoolableObjectType.BushDestroyedVFXLava);
			}
			else
			{
				destroyedParticles = Rays.PoolManager.Instance.GetItem(Rays.PoolableObjectType.BushDestroyedVFXGrass);
			}

			destroyedParticles.ActivateElement();
			destroyedParticles.transform.position = transform.position;
			// Parented to the hit area so the effect follows it.
			destroyedParticles.transform.parent = _hitArea.transform;
		}
	}
}
