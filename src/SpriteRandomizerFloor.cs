/*
 * A floor randomizer that uses a separate mission sprite list outside Classic mode, falling back
 * to the normal list when the mission list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteRandomizerFloor : SpriteRandomizer
{
    [SerializeField]
    private List<Sprite> _spritesMission;

    protected override void UpdateVisual()
    {
        if (GameManager.currentGameMode != Rays.GameMode.Classic && _spritesMission.Count > 0)
        {
            // Uses the same selected index as the base list, so the mission list must be at least
            // that long.
            _mainSprite.sprite = _spritesMission[SelectedIndex];
        }
        else
        {
            base.UpdateVisual();
        }
    }
}
