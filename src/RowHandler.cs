/*
 * Builds and drives one horizontal row of the board. On Awake it instantiates one HitAreaScript
 * cell per column between two optional side walls, then stretches the laser sprite to span those
 * cells. Other code addresses a cell by its column index in HitAreas. Most spawn methods check
 * both the shared MatrixData cell for the given row and the HitAreaScript's own IsFree flag before
 * asking that cell to spawn something; some check only one of the two. Batch calls such as reset,
 * pause and matrix update are forwarded to every cell in column order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handlearà i vari HitAreaScript di cui è composta ciascuna riga.
/// </summary>
public class RowHandler : MonoBehaviour
{

    #region Variabili

    /// <summary>
    /// Prefab placed at each end of the row when side walls are generated; its HitAreaScript is
    /// kept only so it can be reset.
    /// </summary>
    [SerializeField] private GameObject _sidePrefab;
    /// <summary>
    /// Prefab cloned once per column; it must carry a HitAreaScript, because PopulateRow reads that
    /// component right after instantiating it.
    /// </summary>
    [SerializeField] private GameObject _hitAreaPrefab;
    [SerializeField] private GameObject _visualLaserSprite;
    /// <summary>
    /// Only colliders on these layers are reported by the box cast in LogicalLaser.
    /// </summary>
    [SerializeField] private LayerMask _laserEffectMask;

    /// <summary>
    /// Playable cells only, in column order, so list index equals column index; side walls are
    /// never in this list.
    /// </summary>
    private List<HitAreaScript> _hitAreas;
    /// <summary>
    /// Side wall cells, reset together with the row but never used for spawning or indexing.
    /// </summary>
    private List<HitAreaScript> _nonFunctionalHitAreas;
    /// <summary>
    /// Number of playable columns; decided once in Awake and used for cell creation, laser sprite
    /// size and laser cast length.
    /// </summary>
    private int lengthRow;

    private GameObject _leftSide;
    private GameObject _rightSide;

    /// <summary>
    /// When false, or when a static mission is running, no side walls are created, but the first
    /// playable cell still starts one cell width to the right.
    /// </summary>
    [SerializeField] private bool _generateSideWalls = true;

    public List<HitAreaScript> HitAreas { get { return _hitAreas; } }

    #endregion

    #region Inizializzazione
    // Use this for initialization
    void Awake()
    {
        _hitAreas = new List<HitAreaScript>();
        _nonFunctionalHitAreas = new List<HitAreaScript>();
        // Default column count, replaced below only in static mode with static missions enabled;
        // it must be final before PopulateRow and InitializeVisuals run, since both read it.
        lengthRow = GameManager.Instance.rowWidth;


        if (GameManager.currentGameMode == Rays.GameMode.STATIC && GameManager.staticMissions)
        {
            lengthRow = GameManager.Instance.staticMissionColumns;
        }

        // Cells are created before visuals are adjusted, although InitializeVisuals depends only
        // on lengthRow.
        PopulateRow();
        InitializeVisuals();

    }

    private void InitializeVisuals()
    {
        // Moves the laser sprite to the centre of the playable cells, which sit at x = W, 2W, …
        // nW. Example with 5 columns and W = 1: (5 - 1) * 1 / 2 + 1 = 3, the middle of cells 1 to
        // 5.
        _visualLaserSprite.transform.position += new Vector3((lengthRow - 1) * GameManager.GRID_ELEMENT_WIDTH / 2 + GameManager.GRID_ELEMENT_WIDTH, 0, 0);

        Vector3 scale = _visualLaserSprite.transform.localScale;

        // Multiplies the existing x scale by the column count, so a sprite sized for one cell
        // covers the whole row.
        _visualLaserSprite.transform.localScale = new Vector3(scale.x * lengthRow, scale.y, scale.z);
    }

    private void PopulateRow()
    {
        // Local x offset that advances one cell width per slot; the left wall slot is x = 0.
        Vector3 position = Vector3.zero;

        if (_generateSideWalls && !GameManager.Instance.IsInStaticMission())
        {
            _leftSide = CreateAndLocallyPosition(_sidePrefab, position, new Vector3(0, 0, 0));
            _nonFunctionalHitAreas.Add(_leftSide.GetComponent<HitAreaScript>());
        }
        // Advanced even when no left wall was made, so playable cells always start at x = W.
        // Example with 5 columns: cells at 1W to 5W, right wall at 6W.
        position.x += GameManager.GRID_ELEMENT_WIDTH;

        for (int i = 0; i < lengthRow; i++)
        {
            GameObject hitArea = CreateAndLocallyPosition(_hitAreaPrefab, position, Vector3.zero);
            HitAreaScript hitAreaScript = hitArea.GetComponent<HitAreaScript>();
            _hitAreas.Add(hitAreaScript);
            // Each cell gets a back reference to this row.
            hitAreaScript.Row = this;
            position.x += GameManager.GRID_ELEMENT_WIDTH;
        }
        if (_generateSideWalls && !GameManager.Instance.IsInStaticMission())
        {
            _rightSide = CreateAndLocallyPosition(_sidePrefab, position, new Vector3(0, 0, 0));
            _nonFunctionalHitAreas.Add(_rightSide.GetComponent<HitAreaScript>());
        }

    }

    private GameObject CreateAndLocallyPosition(GameObject element, Vector3 position, Vector3 rotation)
    {
        // Spawned at the world origin, then reparented and given its real local position below.
        GameObject go = Instantiate(element, Vector3.zero, Quaternion.identity) as GameObject;
        // Passing false keeps the prefab's local transform values instead of preserving its world
        // pose under the new parent.
        go.transform.SetParent(transform, false);
        go.transform.localPosition = position;
        // Rotate applies the vector as Euler angles relative to the current rotation; a zero
        // vector leaves it unchanged.
        go.transform.Rotate(rotation);
        return go;
    }
    #endregion



    #region Spawn Roba

    public void Shoot()
    {

    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Index is a column among playable cells only; values outside 0 to Count - 1 throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public HitAreaScript GetHitArea(int position)
    {
        return _hitAreas[position];
    }

    #endregion

    private void Update()
    {
    }


    /// <summary>
    /// Casts a cell-sized box from the row origin to the right across lengthRow cells, hitting only
    /// layers in _laserEffectMask.
    /// </summary>
    public void LogicalLaser(bool forceDeath = false, bool hideCharacter = false){
        // The cast length uses lengthRow, so static missions cover their own column count.
        RaycastHit2D[] col = Physics2D.BoxCastAll(transform.position, new Vector2(GameManager.GRID_ELEMENT_WIDTH, GameManager.GRID_ELEMENT_HEIGHT), 0f, Vector2.right, lengthRow * GameManager.GRID_ELEMENT_WIDTH, _laserEffectMask);


        // A hit on the Player layer makes the character react via OnBombHit with the two flags as
        // given; a hit on the Bomb layer resets that bomb. Other layers in the mask are ignored
        // here.
        for(int i = 0; i < col.Length; i ++)
        {

            if(col[i].collider.gameObject.layer == LayerMask.NameToLayer("Player")){
                GameManager.Instance.Character.OnBombHit(forceDeath, hideCharacter);
            }else if(col[i].collider.gameObject.layer == LayerMask.NameToLayer("Bomb"))
            {
                BombScript bomb = col[i].collider.gameObject.GetComponent<BombScript>();
                bomb.ResetElement();
            }

        }

        // The visual trigger fires after all logical hits are processed, whether or not anything
        // was hit.
        _visualLaserSprite.GetComponent<Animator>().SetTrigger("ShootInmediately");

    }

    public void SpawnRandomHazard()
    {
        // Random.Range with int arguments excludes the upper bound, so the pick is 0 to Count - 1;
        // no free check is made before spawning.
        int random = Random.Range(0, _hitAreas.Count);
        SingleCellElement singleCellElement = _hitAreas[random].SpawnRandomHazard();
        singleCellElement.PlaceElement();
        // The chosen column is stored on the element after PlaceElement, so PlaceElement sees the
        // previous PositionInRow value.
        singleCellElement.PositionInRow = random;
    }

    public void SpawnRandomBombThreeByThree()
    {
    }

    public void SpawnRandomBombCross()
    {
    }


    /// <summary>
    /// Picks a random column and delegates to the four-argument overload; a None value only logs
    /// and returns null.
    /// </summary>
    public CoinElement SpawnRandomCoin(int pRow, Rays.CoinValues pCoinValue)
    {
        CoinElement coin = null;

        if (pCoinValue != Rays.CoinValues.None)
        {
            int random = Random.Range(0, _hitAreas.Count);

            return SpawnRandomCoin(pRow, random, pCoinValue);

        }
        else
        {
            Debug.Log("Trying to spawn coins with No value.");
        }

        return coin;
    }

    public CoinElement SpawnRandomCoin(int pRow, int pColumn, Rays.CoinValues pCoinValue, bool pForceFall = false)
    {
        CoinElement coin = null;

        if (pCoinValue != Rays.CoinValues.None)
        {

            int random = pColumn;

            // Both the shared matrix cell and the cell's own IsFree must agree the slot is empty;
            // otherwise null is returned and nothing spawns.
            if (MatrixData.Instance.Data[pRow][random].IsFree)
            {

                if (_hitAreas[random].IsFree)
                {
                    coin = _hitAreas[random].SpawnCoin(pCoinValue, pForceFall);
                }


            }

        }
        else
        {
            Debug.Log("Trying to spawn coins with No value.");
        }

        return coin;
    }

    public GemElement SpawnRandomGem(int pRow, bool pForced = false)
    {
        // Random column 0 to Count - 1, passed on to the overload below.
        int random = Random.Range(0, _hitAreas.Count);
        
        return SpawnRandomGem(pRow, random, pForced);
        
    }

    public GemElement SpawnRandomGem(int pRow, int pColumn, bool pForced = false)
    {
        GemElement gem = null;

        int random = pColumn;

        // Only the MatrixData cell is checked here, not HitAreaScript.IsFree; pForced skips the
        // ShouldGenerateGem roll but not this free check.
        if (MatrixData.Instance.Data[pRow][random].IsFree)
        {       
                if (GemElement.ShouldGenerateGem() || pForced)
                {
                    gem = _hitAreas[random].SpawnGem();
                }
        }
        
        return gem;
    }

    /// <summary>
    /// Makes one random attempt; returns false if the slot is taken or the key manager declines,
    /// otherwise whatever SpawnKey returned, which is also stored as KeyOnBoard.
    /// </summary>
    public bool SpawnRandomKey(int pRow)
    {
        int random = Random.Range(0, _hitAreas.Count);

        if (MatrixData.Instance.Data[pRow][random].IsFree && _hitAreas[random].IsFree)
        {
            if (MissionKeysManager.Instance.ShouldGenerateKey())
            {
                MissionKeysManager.Instance.KeyOnBoard = _hitAreas[random].SpawnKey();

                return MissionKeysManager.Instance.KeyOnBoard;
            }
        }

        return false;
    }


    public void SpawnRandomShield(int pRow, bool forceShieldSpawn = false)
    {

        // One attempt only; if the random column is occupied the shield is simply not spawned.
        int random = Random.Range(0, _hitAreas.Count);

        if (MatrixData.Instance.Data[pRow][random].IsFree)
        {

            // The ShieldSpawnLogic flag gates natural spawns; forceShieldSpawn bypasses that timer
            // gate but not the matrix check.
            if (ShieldSpawnLogic.Instance.GetGenerateShield() || forceShieldSpawn)
            {

                _hitAreas[random].SpawnShield();
            }


        }
    }

    /// <summary>
    /// First tries a random column; if that slot is not free on both checks, scans from column 0
    /// and uses the first free one. Returns false only when every column in the row is occupied.
    /// </summary>
    public bool GeneratePowerUp(int pRow, Rays.PowerupType pType)
    {
        int random = Random.Range(0, _hitAreas.Count);

        if (MatrixData.Instance.Data[pRow][random].IsFree && _hitAreas[random].IsFree)
        {
            _hitAreas[random].SpawnPowerUp(pType);
            return true;
        }
        else
        {
            for (int i = 0; i != _hitAreas.Count; i++)
            {
                if (MatrixData.Instance.Data[pRow][i].IsFree && _hitAreas[i].IsFree)
                {
                    _hitAreas[i].SpawnPowerUp(pType);
                    return true;
                }
            }
        }

        return false;

    }

    public void SpawnRandomBombHorizontal()
    {
    }

    /// <summary>
    /// Checks only the cell's IsFree, not MatrixData. Returns true whenever the cell was free, even
    /// if no bomb element came back.
    /// </summary>
    public bool SpawnBombThreeByThree(int position, int pTempoMultiplier, bool pForceDrop = false)
    {
        if (_hitAreas[position].IsFree)
        {
            SingleCellElement bomb = _hitAreas[position].SpawnBombThreeByThree(pTempoMultiplier);
            if (bomb != null)
            {
                ((BombScript)bomb).ForceFall = pForceDrop;
                bomb.PlaceElement();
                bomb.PositionInRow = position;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same flow as SpawnBombThreeByThree, with a horizontal bomb.
    /// </summary>
    public bool SpawnBombHorizontal(int position, int pTempoMultiplier, bool pForceDrop = false)
    {

        if (_hitAreas[position].IsFree)
        {
            SingleCellElement bomb = _hitAreas[position].SpawnBombHorizontal(pTempoMultiplier);
            if (bomb != null)
            {
                ((BombScript)bomb).ForceFall = pForceDrop;
                bomb.PlaceElement();
                bomb.PositionInRow = position;
            }
            return true;
        }
        return false;

    }

    /// <summary>
    /// Same flow as SpawnBombThreeByThree, with a vertical bomb.
    /// </summary>
    public bool SpawnBombVertical(int position, int pTempoMultiplier, bool pForceDrop = false)
	{
		if (_hitAreas[position].IsFree)
		{
			SingleCellElement bomb = _hitAreas[position].SpawnBombVertical(pTempoMultiplier);
			if (bomb != null)
			{
                ((BombScript)bomb).ForceFall = pForceDrop;
                bomb.PlaceElement();
				bomb.PositionInRow = position;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same flow as SpawnBombThreeByThree, with a cross bomb.
	/// </summary>
	public bool SpawnBombCross(int position, int pTempoMultiplier, bool pForceDrop = false)
	{
		if (_hitAreas[position].IsFree)
		{
			SingleCellElement bomb = _hitAreas[position].SpawnBombCross(pTempoMultiplier);
			if (bomb != null)
			{
                ((BombScript)bomb).ForceFall = pForceDrop;
                bomb.PlaceElement();
				bomb.PositionInRow = position;
			}
			return true;
		}
		return false;
	}


	public void SpawnRandomWall(int pRow)
    {
        int random = Random.Range(0, _hitAreas.Count);
        if (MatrixData.Instance.Data[pRow][random].IsFree && _hitAreas[random].IsFree)
        {
            // Random walls spawn with visualPopUp false.
            SingleCellElement wall = _hitAreas[random].SpawnWall(false);
            if (wall != null)
            {
                wall.PlaceElement();
                wall.PositionInRow = random;
            }

        }
    }

    public void SpawnWall(int pRow, int pColumn, bool visualPopUp, bool defuseBomb = false)
    {
        // Defusing runs first so a bomb in this column can be cleared before the occupancy check
        // below.
        if (defuseBomb)
        {
            _hitAreas[pColumn].DefuseBomb();
        }

        // Refreshes the shared matrix before reading it, so the IsFree check reflects the state
        // after any defuse above.
        GameManager.Instance.RefreshMatrixData(0);

        if (MatrixData.Instance.Data[pRow][pColumn].IsFree && _hitAreas[pColumn].IsFree)
        {
            SingleCellElement wall = _hitAreas[pColumn].SpawnWall(visualPopUp);
            if (wall != null)
            {
				WallScript wallScript = wall.GetComponent<WallScript>();
				if (wallScript != null)
				{
					wallScript.PlaceElement();
					wallScript.PositionInRow = pColumn;

					// An unbreakable wall shown in the lava environment disables every visual
					// object of its cell.
					if (!wallScript.IsBreaable && wallScript.EnvironmentVisualState == EnvironmentController.EnvironmentState.Lava)
					{
						_hitAreas[pColumn].VisualController.DisableAllObjects();
					}
				}
            }
        }

    }

	public void SpawnStoneWall(int pRow, int pColumn, bool visualPopUp, bool defuseBomb = false)
	{
		if (defuseBomb)
		{
			_hitAreas[pColumn].DefuseBomb();
		}

		// Same defuse-then-refresh order as SpawnWall, so the check sees the cell after defusal.
		GameManager.Instance.RefreshMatrixData(0);

		if (MatrixData.Instance.Data[pRow][pColumn].IsFree && _hitAreas[pColumn].IsFree)
		{
			SingleCellElement wall = _hitAreas[pColumn].SpawnStoneWall(visualPopUp);
			if (wall != null)
			{
				wall.PlaceElement();
				wall.PositionInRow = pColumn;

			}
		}

	}


	public void SpawnTree(int pRow, int pColumn)
	{
		if (MatrixData.Instance.Data[pRow][pColumn].IsFree && _hitAreas[pColumn].IsFree)
		{

			SingleCellElement tree = _hitAreas[pColumn].SpawnTree();
			if (tree != null)
			{
				tree.PlaceElement();
				tree.PositionInRow = pColumn;
			}
		}

	}

	public CoinElement SpawnCoin(int pRow, int pColumn, Rays.CoinValues pCoinValue, bool pForceLand = false)
    {
        CoinElement coin = null;

        // Unlike SpawnRandomCoin, the coin value is not checked against None here; null means the
        // slot was occupied.
        if (MatrixData.Instance.Data[pRow][pColumn].IsFree && _hitAreas[pColumn].IsFree)
        {
            coin = _hitAreas[pColumn].SpawnCoin(pCoinValue, pForceLand);
        }

        return coin;
    }

    public void SpawnRandomHole(int pRow)
    {
        int random = Random.Range(0, _hitAreas.Count);
        if (MatrixData.Instance.Data[pRow][random].IsFree && _hitAreas[random].IsFree)
        {
            SingleCellElement hole = _hitAreas[random].SpawnHole();
            if (hole != null)
            {
                hole.PlaceElement();
                hole.PositionInRow = random;
            }
        }
    }

    public void SpawnHole(int pRow, int pColumn)
    {
        if (MatrixData.Instance.Data[pRow][pColumn].IsFree && _hitAreas[pColumn].IsFree)
        {
            SingleCellElement hole = _hitAreas[pColumn].SpawnHole();
            if (hole != null)
            {
                hole.PlaceElement();
                hole.PositionInRow = pColumn;
            }
        }
    }

    public void FreezeBomb(int pColumn)
    {
       _hitAreas[pColumn].FreezeBomb();
    }

    public void HoleToFloor(int pColumn)
    {
        _hitAreas[pColumn].HoleToFloor();
    }
    

    /// <summary>
    /// The null guard covers calls made before Awake has built the lists; the first argument passed
    /// to each cell is always false.
    /// </summary>
    public void DefuseBombs(bool pIsReviveDefuse, bool isKeyDefuse)
    {
        if (_hitAreas != null)
        {
            for (int i = 0; i < _hitAreas.Count; i++)
            {
                _hitAreas[i].DefuseBomb(false, pIsReviveDefuse, isKeyDefuse);
            }

        }
    }

    /// <summary>
    /// Resets playable cells first, then side walls, all with the same out-of-bounds flag.
    /// </summary>
    public void ResetRow(bool pOutOfBoundaries = false)
    {
        if (_hitAreas != null)
        {
            for (int i = 0; i < _hitAreas.Count; i++)
            {
                _hitAreas[i].Reset(pOutOfBoundaries);

            }

            for (int i = 0; i < _nonFunctionalHitAreas.Count; i++)
            {
                _nonFunctionalHitAreas[i].Reset(pOutOfBoundaries);
            }
        }
    }

    public void UpdateMatrixData(int pRow, SingleCellElement.GameElementType pType)
    {
        for (int i = 0; i != _hitAreas.Count; i++)
        {
            // Each cell receives its own column index along with the row, so it can write its own
            // matrix entry.
            _hitAreas[i].UpdateMatrixData(pRow, i, pType);
        }
    }

    public void AdjustGraphics(int pRow)
    {
        for (int i = 0; i != _hitAreas.Count; i++)
        {
            _hitAreas[i].AdjutstGraphics(pRow, i);
        }
    }

    public void UpdateSortingOrder(int pRow)
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = pos;



        for (int i = 0; i != _hitAreas.Count; i++)
        {
            _hitAreas[i].UpdateSortingOrder(pRow, i);
        }

    }

    public void Pause()
    {
        for(int i = 0; i< _hitAreas.Count;i++)
        {
            _hitAreas[i].Pause();
        }
    }

    public void Unpause()
    {
        for(int i =0;i<_hitAreas.Count;i++)
        {
            _hitAreas[i].Unpause();
        }
    }

    /// <summary>
    /// Returns the first column whose cell holds the character, or -1 when none does.
    /// </summary>
    public int GetCharacterPosition()
    {
        for (int i = 0; i != _hitAreas.Count; i++)
        {
            if (_hitAreas[i].HasCharacter)
                return i;
        }

        return -1;
    }
}
