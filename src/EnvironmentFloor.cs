/*
 * Holds one floor object per environment index, plus moving water tiles, and switches which floor
 * is active. UpdateToEnviroment hides all floors, passes the index to each non-null tile, then
 * shows only the floor at that index. Update moves every tile before relocating any.
 */
using UnityEngine;

public class EnvironmentFloor : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] _floors = null;
    [SerializeField]
    protected WaterMovingTile[] _movingTiles = null;

    public void UpdateToEnviroment(int pState)
    {
        for (int i = 0; i < _floors.Length; i++)
        {
            _floors[i].SetActive(false);
        }

        for (int i = 0; i < _movingTiles.Length; i++)
        {
            if (_movingTiles[i] != null)
            {
                _movingTiles[i].UpdateToEnviroment(pState);
            }
        }


        // pState must be a valid index into _floors; the controller passes 0..3.
        _floors[pState].SetActive(true);

    }

    public void DisableAllFloors()
    {
        for (int i = 0; i < _floors.Length; i++)
        {
            _floors[i].SetActive(false);
        }

        for (int i = 0; i < _movingTiles.Length; i++)
        {
            if (_movingTiles[i] != null)
            {
                _movingTiles[i].DisableAllFloors();
            }
        }
    }

    /// <summary>
    /// Every tile moves first and then every tile relocates, so relocation sees this frame's moved
    /// positions.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < _movingTiles.Length; i++)
        {
            if (_movingTiles[i] != null)
                _movingTiles[i].Move();
        }

        for (int i = 0; i < _movingTiles.Length; i++)
        {
            if (_movingTiles[i] != null)
                _movingTiles[i].Relocate();
        }
    }
}
