/*
 * Grass tile visual built on the randomized tile visual. It passes neighbour information to
 * SmartGrass and to the base class. It delegates cracked, regular, grayscale and burnt or unburnt
 * color changes to the CrackedMaterialChanger of the current randomizer variant, and logs an error
 * when that changer is missing. The burnt tween uses the serialized color and duration. The
 * unburnt tween goes to white and then calls ResetToUnburntColor, which restores the color and the
 * initial materials.
 */
using UnityEngine;
using DG.Tweening;

public class VisualTileItemGrass : VisualTileItemRandomVisual
{
	[SerializeField]
	private float _timeToTransitionToBurnt;
	[SerializeField]
	private Color _burntColor;
	[SerializeField]
	private SmartGrass _smartGrass;

	/// <summary>
	/// Never changed in this class. It gates the three material-swap methods but not the color
	/// tweens.
	/// </summary>
	private bool _useMaterialChange = true;

	#region implemented abstract members of VisualTileItem

	public override void ResetVisual (EnvironmentController.EnvironmentState pState)
	{
		base.ResetVisual(pState);
	}

	public override void AdjustGraphics (bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLeft)
	{
		// SmartGrass receives only the left, right and top neighbours. The diagonal flags go only
		// to the base class.
		if(_smartGrass != null)
		{
			_smartGrass.AdjustGraphics(pHasFloorLeft, pHasFloorRight, pHasFloorTop);
		}
		base.AdjustGraphics (pHasFloorLeft, pHasFloorRight, pHasFloorTop, pHasFloorDiagonalRight, pHasFloorDiagonalLeft);
	}

	public override void ChangeToCrackedMaterial(bool pEnemyExplosion)
	{
		// With no randomizer this returns silently. A randomizer without a changer logs an error
		// instead.
		if(_useMaterialChange && _visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				crackedMaterialChanger.ChangeToCrackedMaterial(pEnemyExplosion);
			}
			else
				Debug.LogError("Incongruent materials");
		}
	}

	public override void ChangeToRegularMaterial()
	{
		if(_useMaterialChange && _visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				crackedMaterialChanger.ChangeToRegularMaterial();
			}
			else
				Debug.LogError("Incongruent materials");
		}
	}

	public override void ChangeGrayScaleMode(bool pIsOn)
	{
		if(_useMaterialChange && _visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				crackedMaterialChanger.ChangeGrayScaleMode(pIsOn);
			}
			else
				Debug.LogError("Incongruent materials");
		}
	}

	/// <summary>
	/// Unlike the material swaps, the color tweens ignore _useMaterialChange and depend only on a
	/// randomizer being present.
	/// </summary>
	public override void TweenToBurntColor()
	{
		if(_visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				crackedMaterialChanger.TweenToBurntColor(_burntColor, _timeToTransitionToBurnt);
			}
			else
				Debug.LogError("Incongruent amount of materials");
		}
	}

	public override void TweenToUnburntColor()
	{
		if(_visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				// ResetToUnburntColor is the tween's completion callback, so the materials are
				// restored only after the fade back to white ends.
				crackedMaterialChanger.TweenToUnburntColor(Color.white, _timeToTransitionToBurnt, ResetToUnburntColor);
			}
			else
				Debug.LogError("Incongruent amount of materials");
		}
	}

	/// <summary>
	/// Restores both the color and the original materials. It runs either directly or as the
	/// callback at the end of TweenToUnburntColor.
	/// </summary>
	public override void ResetToUnburntColor()
	{
		if(_visualRandomizer != null)
		{
			CrackedMaterialChanger crackedMaterialChanger = _visualRandomizer.GetRenderCrackMaterial();
			if(crackedMaterialChanger != null)
			{
				crackedMaterialChanger.ResetToUnburntColor();
				crackedMaterialChanger.ResetToInitialMaterials();
			}
			else
				Debug.LogError("Incongruent amount of materials");
		}
	}

	#endregion
}
