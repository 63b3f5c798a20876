/*
 * A singleton holding three grids of CellReachData, one per level stage. Data resolves to the grid
 * for GameManager's current LevelStage. AddRow fills a stage row by row. Each percentage method
 * counts one cell category against all cells of a stage. ClearAllData resets every cell of every
 * stage to free with value 0, but keeps the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatrixData : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so if more than one instance wakes, the last one becomes the instance.
    /// </summary>
    private static MatrixData _instance;
    protected List<List<List<CellReachData>>> _dataMatrix = new List<List<List<CellReachData>>>();

    public static MatrixData Instance { get => _instance; set => _instance = value; }
    /// <summary>
    /// LevelStage must be 0, 1 or 2, because Awake creates exactly three stages; any other value
    /// makes the list indexer throw.
    /// </summary>
    public List<List<CellReachData>> Data { get => _dataMatrix[GameManager.Instance.LevelStage]; }

    public void Awake() {
        _instance = this;
        _dataMatrix.Add(new List<List<CellReachData>>());
        _dataMatrix.Add(new List<List<CellReachData>>());
        _dataMatrix.Add(new List<List<CellReachData>>());
    }

    /// <summary>
    /// Rows are appended in call order, so the row index follows the order of AddRow calls. Rows
    /// may have different lengths.
    /// </summary>
    public void AddRow(int pIndex, List<CellReachData> pList) {
        _dataMatrix[pIndex].Add(pList);
    }

    /// <summary>
    /// Divides matching cells by all cells of the stage, including jagged rows. Example: two rows
    /// of three cells with two floors gives 2/6 ≈ 0.333. A stage with no rows gives 0/0, which is
    /// NaN in float, not an exception.
    /// </summary>
    public float FloorPercentage(int pIndex) {
        float amountOfCells = 0;
        float value = 0;
        for (int i = 0; i < _dataMatrix[pIndex].Count; i++) {
            for (int j = 0; j < _dataMatrix[pIndex][i].Count; j++) {
                if (_dataMatrix[pIndex][i][j].IsFloor()) {
                    value++;
                }
                amountOfCells++;
            }
        }
        return value / amountOfCells;
    }

    public float WallPercentage(int pIndex) {
        float amountOfCells = 0;
        float value = 0;
        for (int i = 0; i < _dataMatrix[pIndex].Count; i++) {
            for (int j = 0; j < _dataMatrix[pIndex][i].Count; j++) {
                if (_dataMatrix[pIndex][i][j].IsWall()) {
                    value++;
                }
                amountOfCells++;
            }
        }
        return value / amountOfCells;
    }

    /// <summary>
    /// IsBomb matches any positive value, so cells holding 999 are counted as bombs too.
    /// </summary>
    public float BombPercentage(int pIndex) {
        float amountOfCells = 0;
        float value = 0;
        for (int i = 0; i < _dataMatrix[pIndex].Count; i++) {
            for (int j = 0; j < _dataMatrix[pIndex][i].Count; j++) {
                if (_dataMatrix[pIndex][i][j].IsBomb()) {
                    value++;
                }
                amountOfCells++;
            }
        }
        return value / amountOfCells;
    }

    public float HolesPercentage(int pIndex) {
        float amountOfCells = 0;
        float value = 0;
        for (int i = 0; i < _dataMatrix[pIndex].Count; i++) {
            for (int j = 0; j < _dataMatrix[pIndex][i].Count; j++) {
                if (_dataMatrix[pIndex][i][j].IsHole()) {
                    value++;
                }
                amountOfCells++;
            }
        }
        return value / amountOfCells;
    }
    /// <summary>
    /// Cells are reset rather than removed, so afterwards every cell reads as floor. A later AddRow
    /// appends after the existing rows.
    /// </summary>
    public void ClearAllData() {
        for (int i = 0; i < _dataMatrix.Count; i++) {
            for (int j = 0; j < _dataMatrix[i].Count; j++) {
                for (int k = 0; k < _dataMatrix[i][j].Count; k++) {
                    _dataMatrix[i][j][k].IsFree = true;
                    _dataMatrix[i][j][k].Value = 0;
                }
            }
        }
    }
}
