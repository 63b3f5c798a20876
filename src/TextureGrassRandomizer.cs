/*
 * Outside Endless mode, picks from a separate mission texture list and wraps SelectedIndex with
 * modulo, so index 5 with 3 textures uses index 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureGrassRandomizer : TextureRandomizer 
{
	[SerializeField]private List<Texture> _texturesMission;

	protected override void UpdateVisual()
	{
		if (GameManager.currentGameMode != Rays.GameMode.Endless && _texturesMission.Count > 0)
		{
			_mainRenderer.material.mainTexture = _texturesMission[SelectedIndex % _texturesMission.Count];
			// Returning here skips the base method, so the rotation and reset state are left as
			// they are.
			return;
		}

		base.UpdateVisual ();
	}




}
