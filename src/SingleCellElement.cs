/*
 * Base class for pooled objects that occupy one board cell. A spawn attaches it to a cell with
 * RegisterHitArea, which subscribes ResetElement to that cell's reset event. ResetElement undoes
 * this by unsubscribing, clearing the cell's container, deactivating the object and returning it
 * to the pool. GetDataValue turns the element type into the integer written to the shared board
 * matrix. Subclasses override the empty hooks for placement, pausing and tile graphics.
 */
using UnityEngine;

/// <summary>
/// Comportamento generico di oggetti singoli cella. Ogni sua sottoclasse ne definisce il tipo (rappresentato come enum) e il comportamento
/// </summary>
public class SingleCellElement : PoolableObject {

    public enum GameElementType
    {
        Bomb = 0,
        Hole = 1,
        Wall = 2,
        Player = 3,
        PressurePlate_Walls = 4,
        PressurePlate_Freeze = 5,
        PressurePlate_Coins = 6,
        PressurePlate_SolidWalls = 7,
        BoostPowerUp = 8,
        CubezillaPoweUp = 9

    }

    #region Variables

    protected RowHandler _row;
    protected HitAreaScript _hitArea;
    /// <summary>
    /// Stays -1 until a spawn sets it; RowHandler assigns the column index after PlaceElement.
    /// </summary>
    protected int _positionInRow = -1;
    [SerializeField] protected GameElementType _elementType = GameElementType.Hole;
    [SerializeField] protected bool _vulnerableToBombs = true;

    #endregion

    #region Properties

    public int PositionInRow { get { return _positionInRow; } set { _positionInRow = value; } }
    public bool VulnerableToBombs { get { return _vulnerableToBombs; } }
    public GameElementType ElementType { get { return _elementType; } }

    public HitAreaScript HitArea { get { return _hitArea; } }

    #endregion

    #region Virtual Functions

    public virtual void Initialize()
    {
    }

    public virtual void RegisterRow(RowHandler pRow)
    {
        _row = pRow;
    }

    public virtual void RegisterHitArea(HitAreaScript pHitArea)
    {
        _hitArea = pHitArea;
        // Each call adds one more handler; registering twice without a reset in between would run
        // ResetElement twice on a cell reset.
        _hitArea.OnResetHitArea += ResetElement;
    }

    public virtual void PlaceElement()
    {

    }

    public virtual void ResetElement(bool pOutOfBoundaries = false)
    {

        // Requires RegisterHitArea to have run first; with _hitArea null this line throws
        // NullReferenceException.
        _hitArea.OnResetHitArea -= ResetElement;


        _hitArea.ResetContainer();

        // The object is deactivated before it goes back to the pool.
        gameObject.SetActive(false);
        ReturnToPool();
    }

    public override void ActivateElement()
    {
        // The GameObject is activated before the base activation runs.
        gameObject.SetActive(true);
        base.ActivateElement();


    }

    public virtual void Pause()
    {

    }

    public virtual void Unpause()
    {

    }

    public virtual int GetDataValue()
    {
        // Obstacles and pressure plates map to negative codes, and Player maps to 1. Every type
        // without its own case, such as Bomb, BoostPowerUp and CubezillaPoweUp, also falls to the
        // default of 1.
        switch (ElementType)
        {
            case GameElementType.Hole:

                return -1;

            case GameElementType.Wall:

                return -2;

            case GameElementType.PressurePlate_Walls:

                return -4;

            case GameElementType.PressurePlate_Freeze:

                return -5;

            case GameElementType.PressurePlate_Coins:

                return -6;

            case GameElementType.PressurePlate_SolidWalls:

                return -7;

            case GameElementType.Player:

                return 1;

            default:

                return 1;

        }
    }

    public virtual void AdjustGraphics(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLef)
    {

    }

    #endregion
}
