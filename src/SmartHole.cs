/*
 * Chooses a hole's sprite from the floor on its sides and diagonals. When there is floor on top,
 * the floor-top set is used. Otherwise the hole-top set is used, and its corner sprites at indices
 * 4 to 8 are checked first.
 */
using UnityEngine;

public class SmartHole : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer _renderer;

	[SerializeField]
	private Sprite[] _spritesFloorTop;
	[SerializeField]
	private Sprite[] _spritesHoleTop;

	[SerializeField]
	private Animator _holeAnimator;

	// Bg, bgleft, bgright, bgfill, left right, top left, top right, top fill
	public void FadeOut()
	{
		_holeAnimator.SetTrigger("FadeOut");
	}

	/// <summary>
	/// Corner cases read indices up to 8, so a hole-top set longer than four needs nine sprites for
	/// every case to resolve. For example, left floor plus diagonal-right floor with no right floor
	/// picks index 4.
	/// </summary>
	public void SetSprite(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLeft)
    {
		Sprite[] spriteSet;

		if (pHasFloorTop)
		{
			spriteSet = _spritesFloorTop;
		}
		else
		{
			spriteSet = _spritesHoleTop;

			if (spriteSet.Length > 4)
			{
				if (pHasFloorLeft &&
				   pHasFloorDiagonalRight && !pHasFloorRight)
				{
					_renderer.sprite = spriteSet[4];
					return;
				}
				else if (!pHasFloorLeft &&
						 pHasFloorDiagonalRight && !pHasFloorRight && !pHasFloorDiagonalLeft)
				{
					_renderer.sprite = spriteSet[5];
					return;
				}
				else if (pHasFloorRight &&
						 pHasFloorDiagonalLeft && !pHasFloorLeft)
				{
					_renderer.sprite = spriteSet[6];
					return;
				}
				else if (!pHasFloorRight &&
						 pHasFloorDiagonalLeft && !pHasFloorLeft && !pHasFloorDiagonalRight)
				{
					_renderer.sprite = spriteSet[7];
					return;
				}
                else if (!pHasFloorRight && !pHasFloorLeft && pHasFloorDiagonalLeft && pHasFloorDiagonalRight)
                {
                    _renderer.sprite = spriteSet[8];
                    return;
                }
            }
		}

		// Trace with no floor on any side: index 3. With floor on all three sides: index 3. Floor
		// on top with both or neither side: index 0. Only left: index 1. Only right: index 2.
		if (!pHasFloorLeft && !pHasFloorRight && !pHasFloorTop)
		{
			_renderer.sprite = spriteSet[3];

			return;
		}

		if (pHasFloorLeft && pHasFloorRight && pHasFloorTop)
		{
			_renderer.sprite = spriteSet[3];

			return;
		}

		if (pHasFloorLeft && pHasFloorRight ||
			(!pHasFloorLeft && !pHasFloorRight))
		{
			_renderer.sprite = spriteSet[0];
			return;
		}

		if (pHasFloorLeft)
		{
			_renderer.sprite = spriteSet[1];
		}
		else
		{
			_renderer.sprite = spriteSet[2];
		}
	}
}
