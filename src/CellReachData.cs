/*
 * Stores one grid cell's row, column, a numeric value that encodes what occupies the cell, and a
 * free flag. The predicates classify that value against the sentinel constants: -2 wall, -1 hole,
 * 0 floor, and any positive value a bomb.
 */
using UnityEngine;

[System.Serializable]
public class CellReachData {
    public const int BUSH_VALUE = -2;
    public const int HOLE_VALUE = -1;
    public const int EMPTY_VALUE = 0;
    public const int DANGEROUS_MATRIX_VALUE = 999;


    [SerializeField] private int _row;
    [SerializeField] private int _column;
    [SerializeField] private float _value;
    [SerializeField] private bool _isFree;

    public CellReachData(int pRow, int pColumn, int pValue, bool pIsFree) {
        _column = pColumn;
        _row = pRow;
        _value = pValue;
        _isFree = pIsFree;
    }

    public void SetData(int pValue, bool pIsFree) {
        _value = pValue;
        _isFree = pIsFree;
    }

    public void SetData(int pValue) {
        _value = pValue;
    }
    public int Row { get => _row; set => _row = value; }
    public int Column { get => _column; set => _column = value; }
    public float Value { get => _value; set => _value = value; }
    public bool IsFree { get => _isFree; set => _isFree = value; }

    /// <summary>
    /// Only the value is cleared and IsFree keeps its state; 0 equals EMPTY_VALUE, so the cell
    /// reads as floor afterwards.
    /// </summary>
    public void Reset() {
        _value = 0;
    }

    public bool IsWall() {
        return _value == BUSH_VALUE;
    }

    public bool IsFloor() {
        return _value == EMPTY_VALUE;
    }

    public bool IsBomb() {
        // Any value above zero counts, so DANGEROUS_MATRIX_VALUE (999) also reports true here.
        return _value > EMPTY_VALUE;
    }
    public bool IsHole() {
        return _value == HOLE_VALUE;
    }

}
