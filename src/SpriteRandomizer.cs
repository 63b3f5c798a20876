/*
 * Shows one sprite from a list, using the index selected by the base randomizer. It randomizes on
 * Start and can rotate and tint the sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteRandomizer : VisualRandomizer {
	[SerializeField]
	protected SpriteRenderer _mainSprite;
	[SerializeField]
	protected List<Sprite> _sprites;

	protected void Start()
	{
		RandomizeVisual();
	}

	protected override void UpdateVisual()
	{
		// The inherited SelectedIndex must be less than the length of `_sprites`.
		_mainSprite.sprite = _sprites[SelectedIndex];
	}

	public override void ApplyRandomRotation()
	{
		// The integer Range excludes 3, so the rotation is 0, 90 or 180 degrees.
		_mainSprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90 * Random.Range(0, 3));

		base.ApplyRandomRotation();
	}

	public override void ChangeColor(Color pColor)
	{
		_mainSprite.color = pColor;
	}
}
