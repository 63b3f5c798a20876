/*
 * Randomly places one decoration on a grass tile. Each tile keeps its own chance, which drops by 5
 * after a placement and rises by 1 after a miss, so decorations spread out over successive calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmartGrass : MonoBehaviour
{
	[SerializeField]
	private DecorationSpot[] _spotsOptions;

	private List<DecorationSpot> _options = new List<DecorationSpot>();
	[SerializeField]
	private float _decoProbability = 40f;

	/// <summary>
	/// A new tile is decorated as if floor surrounds it on every side.
	/// </summary>
	private void Awake()
	{
		if (_spotsOptions.Length > 0)
		{
			AdjustGraphics(true, true, true);
		}
	}

	/// <summary>
	/// Only the center spot is always a candidate. Left needs floor on the left, Top needs floor on
	/// top, and TopLeft needs both. `pHasFloorRight` never adds a spot.
	/// </summary>
	public void AdjustGraphics(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop)
	{
		if (_spotsOptions.Length > 0)
		{
            ResetAllDecoration();
            _options.Clear();

            // The integer roll is 0 to 99, so a chance of 40 succeeds on rolls 0 to 39, which is
            // 40%.
            if (Random.Range(0, 100) < _decoProbability)
			{
				_options.Add(GetDecoSpot(DecorationSpot.Position.Center));

				if (pHasFloorLeft)
                {
					_options.Add(GetDecoSpot(DecorationSpot.Position.Left));
				}
                if (pHasFloorLeft && pHasFloorTop)
                {
                    _options.Add(GetDecoSpot(DecorationSpot.Position.TopLeft));
                }
                if (pHasFloorTop)
                {
                    _options.Add(GetDecoSpot(DecorationSpot.Position.Top));
                }

                // The integer Range excludes the upper bound, so any of the collected candidate
                // spots can be chosen.
                _options[Random.Range(0, _options.Count)].AssignDecoration();

                _decoProbability -= 5f;
			}
            else
            {
                _decoProbability += 1f;
            }
		}

	}

	/// <summary>
	/// Returns the first spot with the given position, or null if there is none.
	/// </summary>
	private DecorationSpot GetDecoSpot(DecorationSpot.Position pPosition)
	{
		for (int i = 0; i != _spotsOptions.Length; i++)
		{
			if (_spotsOptions[i].DecoPosition == pPosition)
			{
				return _spotsOptions[i];
			}
		}

		return null;
	}

	public void ResetAllDecoration()
	{
		for (int i = 0; i != _spotsOptions.Length; i++)
		{
			_spotsOptions[i].ResetDecoration();
		}
	}
}
