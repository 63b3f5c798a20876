/*
 * Body piece of a skin: Skin's unlock check treats it as the base item. For a multi-texture
 * character, activating it also puts its texture on every child renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using SkinEditor;

public class SkinItemBody : SkinItem
{	
	[SerializeField]
	public bool multiTextureCharacter;
	[SerializeField]
	public Texture bodyTexture;
	[SerializeField]
	public List<SkinItem> compatibleItems = new List<SkinItem>();
	[SerializeField]
	public bool availableOnStore = true;

	public override bool IsABaseItem
	{
		get
		{
			return true;
		}
	}
	
	public void SeletBody()
	{		
		if (multiTextureCharacter && bodyTexture != null)
		{
			// Passing true includes renderers on inactive children.
			Renderer[] meshRenderers = GetComponentsInChildren<Renderer>(true);

			for (int i = 0; i != meshRenderers.Length; ++i)
			{
				// In play mode, .material gives each renderer its own instance; in the editor,
				// writing sharedMaterial changes the material asset itself.
				if (Application.isPlaying)
				{
					meshRenderers[i].material.mainTexture = bodyTexture;
				}
				else
				{
					meshRenderers[i].sharedMaterial.mainTexture = bodyTexture;
				}
			}
		}
	}
	
	public override void ActivateItem()
	{
		base.ActivateItem();
		
		SeletBody();
	}
}
