/*
 * Serializable skin entry holding a name, preview, price and item list; it counts as unlocked
 * whenever the character named by its base item is unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SkinEditor
{
	[Serializable]
	public class Skin
	{
		[SerializeField]
		public string skinName;
		[SerializeField]
		public Sprite previewSprite;		
		[SerializeField]
		public CostType costType;		
		[SerializeField]
		public float cost;
		[SerializeField]
		public List<SkinItem> items = new List<SkinItem>();

		public bool IsUnlock()
		{
			string characterPrefabName = string.Empty;
			
			for (int i = 0; i != items.Count; ++i)
			{
				// If several items are base items, the last one wins; with none, string.Empty is
				// passed to GameData. The raw itemName field is used, not the ItemName fallback.
				if (items[i].IsABaseItem)
				{
					characterPrefabName = items[i].itemName;
				}
			}
			
			return GameData.currentGameData.IsCharacterUnlocked(characterPrefabName);
		}
	}
}
