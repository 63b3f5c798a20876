/*
 * Tile visual that picks a random variant through a VisualRandomizer on every reset. If no
 * randomizer is assigned, it fetches one from the same GameObject the first time, and it routes
 * damage effects through it.
 */
using UnityEngine;

public class VisualTileItemRandomVisual : VisualTileItem
{
	[SerializeField]
	protected VisualRandomizer _visualRandomizer;

	public override void ResetVisual (EnvironmentController.EnvironmentState pState)
	{
		SetSpriteRandomizer();
		if(_visualRandomizer != null)
		{
			_visualRandomizer.RandomizeVisual();
		}
		base.ResetVisual(pState);
	}

	private void SetSpriteRandomizer()
	{
		if(_visualRandomizer == null)
		{
			_visualRandomizer = GetComponent<VisualRandomizer>();
		}
	}

	/// <summary>
	/// Empty override, so color changes have no effect on this visual.
	/// </summary>
	public override void ChangeColor(Color pColor)
	{
	}

	public override void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin)
	{
		// The base damage effect also runs only when a randomizer exists.
		if(_visualRandomizer != null)
		{
			_visualRandomizer.ApplyDamageEffect(pValue, pDamageOrigin);
			base.ApplyDamageEffect(pValue, pDamageOrigin);
		}
	}
}
