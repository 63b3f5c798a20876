using DG.Tweening;
using Rays;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitAreaScript : MonoBehaviour
{
    public delegate void MouseDownHitArea();

    public event MouseDownHitArea OnMouseDownHitArea;

    public delegate void ResetHitArea(bool pOutOfBound);

    public event ResetHitArea OnResetHitArea;

    public enum Direction { Left, Right, Up, Down, LeftDown, LeftUp, RightUp, RightDown, Center }

    public enum HazardNames
    {
        BOMB_VERTICAL,
        BOMB_HORIZONTAL,
        BOMB_THREE_BY_THREE,
        BOMB_CROSS,
        WALL,
        HOLE,
        PP_WALLS,
        PP_FREEZE,
        PP_COINS,
        TREE,
        PP_SOLIDWALLS,
        LOG,
        PP_SPEED,
        PP_CUBEZILLA,
        ENEMY_VERTICAL,
        ENEMY_HORIZONTAL,
        ENEMY_THREE_BY_THREE,
        ENEMY_CROSS,
        PP_SHIELD
    }

    private const int DANGEROUS_MATRIX_VALUE = 999;
    private const float TIME_TO_REMAIN_DANGEROUS_BOSS_EXPLOSION = 2f;
    private const float TIME_TO_REMAIN_DANGEROUS_SIMPLE_EXPLOSION = 0.25f;
    private const float TIME_TO_UNBURN = 1f;
    private const float RISKY_TIME = 1.5f;

    public Sprite _explosionSprite;
    public List<GameObject> hazardPrefabs;

    [SerializeField]
    private GameObject _explosionEffectPrefab;
    [SerializeField]
    private GameObject _blueExplosionEffectPrefab;
    [SerializeField]
    private GameObject _coinPrefab;
    [SerializeField]
    private GameObject _gemPrefab;
    [SerializeField]
    private GameObject _keyPrefab;
    [SerializeField]
    private GameObject _iceCubePrefab;
    [SerializeField]
    private GameObject _signPrefab;
    Color CLEAR_COLOR = Color.white;
    Color BURNT_COLOR = new Color(0.3f, 0.3f, 0.3f, 1f);

    IceCubeElement _iceCubeElement;
    KeyElement _keyElement;
    CoinElement _coinElement;
    GemElement _gemElement;
    SingleCellElement _hazardElement;

    bool _hitAreaDisabled = false;

    RowHandler _row;
    bool _dangerous = false;
    SingleCellElement _currentCellElement;
    bool _burnLerping = false;
    bool _animatingColor = false;
    Color _currentColor;

    GameObject _explosionEffect;

    bool _hasCharacter = false;
    float _currentLerpingTime;
    protected bool _hasHole = false;
    int _currentSortingOrderRow;
    int _currentSortingOrderColumn;

    int _currentMatrixRow;
    int _currentMatrixColumn;

    Timer _closeOneTimer;
    const float CLOSE_TIME = 0.4f;
    
    bool _maintainingSimpleExplosionDanger = false;
    bool _maintainingBossExplosionDanger = false;
    float _currentDangerTime = 0;
    SingleCellElement _powerUpElement;
    private bool _initialAwake = true;
    [SerializeField]
    private bool _disableClicks;

    [SerializeField]
    private VisualTileController _visualController;

    [SerializeField]
    private ParticleSystem _fireParticleSystem;
    bool _hidingFire = false;
    List<PoolableObject> _dependentPoolObject = new List<PoolableObject>();

    const float _giantStumpRange = 5f;

    float _markedRiskyTime;
    BombScript _riskyBomb;
    bool _markedRisky;
    static HitAreaScript hitAreaWithPlayer = null;
    
    PoolableObject _teleportEffect;

    public void AddDependentPoolObject(PoolableObject pPoolObject)
    {
        _dependentPoolObject.Add(pPoolObject);
    }

    public VisualTileController VisualController
    {
        get
        {
            return _visualController;
        }
    }

    public bool HasCharacter
    {
        get
        {
            return _hasCharacter;
        }
        set
        {
            _hasCharacter = value;
            // Relocate gives the cell the character (also when the run places or pushes it), so a blast here finds it;
            // a cell that loses it, as when the hero leaves or boosts, no longer does.
            if (value) hitAreaWithPlayer = this;
            else if (hitAreaWithPlayer == this) hitAreaWithPlayer = null;
        }
    }

    public bool HasADestroyableWall
    {
        get
        {
            if (_currentCellElement != null && _currentCellElement.ElementType == SingleCellElement.GameElementType.Wall)
            {
                WallScript wallScript = _currentCellElement.GetComponent<WallScript>();
                if (wallScript != null)
                {
                    if (wallScript.IsBreaable)
                    {
                        return true;
                    }
                }

                TreeObstacle treeObstacle = _currentCellElement.GetComponent<TreeObstacle>();
                if (treeObstacle != null)
                {
                    if (treeObstacle.IsDestroyable)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
    }

    public int MatrixX
    {
        get
        {
            return _currentMatrixColumn;
        }
    }

    public int MatrixY
    {
        get
        {
            return _currentMatrixRow;
        }
    }

    public bool HasBomb
    {
        get
        {
            if (_currentCellElement != null)
            {
                if (_currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
                {
                    return ((BombScript)_currentCellElement).IsActive;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
    }

    public BombScript GetBombElement()
    {
        if (_currentCellElement && _currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
        {
             return (BombScript)_currentCellElement;
        }

        return null;
    }

	public bool IsDangerous
	{
		get
		{
			return _dangerous;
		}
	}

    public bool HasHole
    {
        get
        {
            return _hasHole;
        }
    }

    public bool IsSafe
    {
        get
        {
            return _currentCellElement == null;
        }
    }

    public bool IsFree
    {
        get {
            return _currentCellElement == null && _gemElement == null && _coinElement == null && _powerUpElement == null && _iceCubeElement == null && _keyElement == null && !_dangerous;
        }
    }

    public RowHandler Row
    {
        set
        {
            _row = value;
        }
    }

    public bool HitAreaDisabled
    {
        get
        {
            return _hitAreaDisabled;
        }
        set
        {
            _hitAreaDisabled = value;
        }
    }

    public int CurrentSortingOrder
    {
        get
        {
            return _currentSortingOrderRow;
        }
    }

    void Awake()
    {
        _closeOneTimer = this.gameObject.AddComponent<Timer>();
        GenerateVisuals();
    }

    public bool PlaceCharacter(bool pPlayerTouch = false)
    {
        if (GameManager.Instance.GameInProgress && _disableClicks == false && PositionPlayerInArea(true))
        {
            if (OnMouseDownHitArea != null)
            {
                OnMouseDownHitArea();
            }

            GameManager.Instance.PlayerChangedPosition();
            
            if (_dangerous)
            {
                GameManager.Instance.Character.OnBombHit(false, false);
            }

            return true;
        }
        
        return false;
    }

    public void RemoveCharacter()
    {
        HasCharacter = false;
        _closeOneTimer.StartTiming(CLOSE_TIME, true);
    }

    private void GenerateVisuals()
    {
        if (_visualController != null && _initialAwake)
        {
            _visualController.ResetTile();
            _initialAwake = false;
        }
    }

    GameObject CreateAndLocallyPosition(PoolableObjectType pType, GameObject element, Vector3 position, Vector3 rotation)
    {
        if (!PoolManager.Instance.ContainsItemType(pType))
        {
            GameObject newTmpElement = Instantiate(element) as GameObject;
            PoolManager.Instance.AddItem(pType, newTmpElement.GetComponent<PoolableObject>());
        }

        PoolableObject newElement = PoolManager.Instance.GetItem(pType);
        newElement.transform.position = Vector3.zero;
        newElement.transform.rotation = Quaternion.identity;
        newElement.transform.SetParent(this.transform, false);
        newElement.transform.localPosition = position;
        newElement.transform.Rotate(rotation);
        newElement.ActivateElement();
        return newElement.gameObject;
    }

    public bool HasCoin()
    {
        return _coinElement != null;
    }

    public bool HasGem()
    {
        return _gemElement != null;
    }

    public bool IsDraggable()
    {
        return _gemElement != null || _coinElement != null || _powerUpElement != null;
    }

    void Update()
    {
        if (_riskyBomb != null && _riskyBomb.IsFree)
        {
            _riskyBomb = null;
        }

        if (_burnLerping || _animatingColor)
        {
            if (!GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
            {
                if (_currentLerpingTime > TIME_TO_UNBURN)
                {
                    _burnLerping = false;
                    _animatingColor = false;
                    if (!_maintainingBossExplosionDanger)
                    {
                        _dangerous = false;
                    }
                    PaintVisuals(CLEAR_COLOR);
                    return;
                }
                else
                {
                    _currentLerpingTime += Time.deltaTime / TIME_TO_UNBURN;
                    _currentColor = Color.Lerp(BURNT_COLOR, CLEAR_COLOR, _currentLerpingTime);
                    PaintVisuals(_currentColor);
                }
            }
        }

        if (_maintainingSimpleExplosionDanger && !GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
        {
            if (_currentDangerTime > TIME_TO_REMAIN_DANGEROUS_SIMPLE_EXPLOSION)
            {
                _maintainingSimpleExplosionDanger = false;
                _dangerous = false;
            }

            _currentDangerTime += Time.deltaTime;
        }

        if (_maintainingBossExplosionDanger && !GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
        {
            if (_currentDangerTime > TIME_TO_REMAIN_DANGEROUS_BOSS_EXPLOSION - 0.3f && !_hidingFire)
            {
                _hidingFire = true;
                HideFire();
            }

            if (_currentDangerTime > TIME_TO_REMAIN_DANGEROUS_BOSS_EXPLOSION)
            {
                _maintainingBossExplosionDanger = false;
                _hidingFire = false;
                _dangerous = false;
            }

            _currentDangerTime += Time.deltaTime;
        }

        if (_hasCharacter)
        {
            CheckGrab();
        }

        if (_markedRisky && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
        {
            _markedRiskyTime -= Time.deltaTime;

            if (_markedRiskyTime < 0)
            {
                _markedRiskyTime = 0;
                _markedRisky = false;
            }
        }
    }

    void CheckGrab()
    {
        if (HasCoinElement())
        {
            if (_coinElement.CoinLanded())
            {
                _coinElement.GrabCoin(false);
                _coinElement = null;
            }
        }

        if (_gemElement != null)
        {
            _gemElement.GrabGem();
            PoolableObject lGemEffect = PoolManager.Instance.GetItem(PoolableObjectType.GemCollectedEffect);
            lGemEffect.ActivateElement();
            lGemEffect.transform.position = this.transform.position;
            lGemEffect.transform.parent = this.transform;
            _gemElement = null;
        }

        if (_keyElement != null)
        {
            if (_keyElement.KeyLanded())
            {
                _keyElement.GrabKey();
                _keyElement = null;
            }
        }

        if (_iceCubeElement != null)
        {
            if (_iceCubeElement.IceCubeLanded())
            {
                _iceCubeElement.GrabIceCube();
                _iceCubeElement = null;
            }
        }

        if (_powerUpElement)
        {
            ((PowerUpScript)_powerUpElement).GrabOrb();
        }
    }

    bool HasCoinElement()
    {
        if (_coinElement != null)
        {
            return true;
        }

        Transform lCoin = this.gameObject.transform.Find("Coin(Clone)");
        if (lCoin != null)
        {
            _coinElement = lCoin.gameObject.GetComponent<CoinElement>();
            return true;
        }

        return false;
    }

    public int GetSortingOrderColumn()
    {
        return _currentSortingOrderColumn;
    }

    public void UpdateSortingOrder(int pRow, int pColumn)
    {
        _currentSortingOrderRow = pRow;
        _currentSortingOrderColumn = pColumn;
    }

    public void UpdateMatrixData(int pRow, int pColumn, SingleCellElement.GameElementType pType)
    {
        _currentMatrixRow = pRow;
        _currentMatrixColumn = pColumn;

        if (_currentCellElement != null && _currentCellElement.ElementType == pType)
        {
            GameManager.Instance.SetDataInMatrix(pRow, pColumn, _currentCellElement.GetDataValue());

            if (_currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
            {
                BombScript bomb = (BombScript)_currentCellElement;

                if (bomb.BombType == BombScript.ElementBombType.Horizontal || bomb.BombType == BombScript.ElementBombType.HorizontalEnemy)
                {
                    GameManager.Instance.SetDataInMatrix(pRow, pColumn, _currentCellElement.GetDataValue(), true);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Left);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Right);
                }
                else if (bomb.BombType == BombScript.ElementBombType.Vertical || bomb.BombType == BombScript.ElementBombType.VerticalEnemy)
                {
                    GameManager.Instance.SetDataInMatrix(pRow, pColumn, _currentCellElement.GetDataValue(), true);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Up);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Down);
                }
                else if (bomb.BombType == BombScript.ElementBombType.Cross || bomb.BombType == BombScript.ElementBombType.CrossEnemy)
                {
                    GameManager.Instance.SetDataInMatrix(pRow, pColumn, _currentCellElement.GetDataValue(), true);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Left);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Right);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Up);
                    UpdateMatrixDataInDirection(pRow, pColumn, Direction.Down);
                }
                else if (bomb.BombType == BombScript.ElementBombType.ThreeByThree || bomb.BombType == BombScript.ElementBombType.ThreeByThreeEnemy)
                {
                    int threeByThreeRadius = 1;
                    for (int i = pRow - threeByThreeRadius; i <= pRow + threeByThreeRadius; i++)
                    {
                        for (int j = pColumn - threeByThreeRadius; j <= pColumn + threeByThreeRadius; j++)
                        {
                            if (j < GameManager.Instance.rowWidth && j >= 0 && i < GameManager.Instance.numberOfRows && i >= 0)
                            {
                                if (MatrixData.Instance.Data[i][j].Value == 0)
                                {
                                    GameManager.Instance.SetDataInMatrix(i, j, _currentCellElement.GetDataValue(), true);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (HasCharacter)
        {
            GameManager.Instance.SetCurrentPlayerPosition(pRow, pColumn, this);
            GameManager.Instance.SetDataInMatrix(pRow, pColumn, -3);
        }

        if (_dangerous)
        {
            GameManager.Instance.SetCurrentPlayerPosition(pRow, pColumn, this);
            GameManager.Instance.SetDataInMatrix(pRow, pColumn, DANGEROUS_MATRIX_VALUE);
        }
    }

    public void SpawnRandomBomb(bool pForceOverDisable)
    {
        if (_disableClicks == false)
        {
            int randomBombType = Random.Range(0, 4);
            SingleCellElement newBomb = null;

            if (randomBombType == 0)
            {
                newBomb = (SpawnBombCross(1, pForceOverDisable));
            }
            else if (randomBombType == 1)
            {
                newBomb = (SpawnBombHorizontal(1, pForceOverDisable));
            }
            else if (randomBombType == 2)
            {
                newBomb = (SpawnBombThreeByThree(1, pForceOverDisable));
            }
            else if (randomBombType == 3)
            {
                newBomb = (SpawnBombVertical(1, pForceOverDisable));
            }

            if (newBomb != null)
            {
                newBomb.PlaceElement();
            }
        }
    }

    public void SpawnRandomEnemy(bool pForceOverDisable)
    {
        if (_disableClicks == false)
        {
            int randomBombType = Random.Range(0, 4);
            SingleCellElement newBomb = null;

            if (randomBombType == 0)
            {
                newBomb = (SpawnEnemyCross(1, pForceOverDisable));
            }
            else if (randomBombType == 1)
            {
                newBomb = (SpawnEnemyHorizontal(1, pForceOverDisable));
            }
            else if (randomBombType == 2)
            {
                newBomb = (SpawnEnemyThreeByThree(1, pForceOverDisable));
            }
            else if (randomBombType == 3)
            {
                newBomb = (SpawnEnemyVertical(1, pForceOverDisable));
            }

            if (newBomb != null)
            {
                newBomb.PlaceElement();
            }
        }
    }

    public void SpawnRandomCoin()
    {
        if (_disableClicks == false)
        {
            CoinValues lCoinValue = (CoinValues)Random.Range(1, 4);
            SpawnCoin(lCoinValue, false, false, true);
        }
    }

    bool BlocksExplosion(int pRow, int pColumn)
    {
        if (MatrixData.Instance.Data[pRow][pColumn].Value == -2)
        {
            return true;
        }
        return false;
    }

    public void FreezeBomb()
    {
        if (_currentCellElement != null && _currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
        {
            ((BombScript)_currentCellElement).FreezeBomb();
        }
    }

    public void HoleToFloor()
    {
        if (_currentCellElement != null && _currentCellElement.ElementType == SingleCellElement.GameElementType.Hole)
        {
            ((HitAreaDisablerScript)_currentCellElement).FadeOut();
        }
    }

    void UpdateMatrixDataInDirection(int pRow, int pColumn, Direction pDirection)
    {
        if (pDirection == Direction.Left || pDirection == Direction.Right)
        {
            //Horizontal
            int lMultiplier = 1;
            if (pDirection == Direction.Left)
            {
                lMultiplier *= -1;
            }

            int lIterationValue = pColumn;
            lIterationValue += lMultiplier;

            while (lIterationValue >= 0 && lIterationValue < GameManager.Instance.rowWidth && !BlocksExplosion(pRow, lIterationValue))
            {
                if (MatrixData.Instance.Data[pRow][lIterationValue].Value == 0)
                {
                    GameManager.Instance.SetDataInMatrix(pRow, lIterationValue, _currentCellElement.GetDataValue(), true);
                }
                lIterationValue += lMultiplier;
            }
        }
        else if (pDirection == Direction.Up || pDirection == Direction.Down)
        {
            //Vertical
            int lMultiplier = 1;
            if (pDirection == Direction.Down)
            {
                lMultiplier *= -1;
            }

            int lIterationValue = pRow;
            lIterationValue += lMultiplier;

            while (lIterationValue >= 0 && lIterationValue < GameManager.Instance.numberOfRows && !BlocksExplosion(lIterationValue, pColumn))
            {
                if (MatrixData.Instance.Data[lIterationValue][pColumn].Value == 0)
                {
                    GameManager.Instance.SetDataInMatrix(lIterationValue, pColumn, _currentCellElement.GetDataValue(), true);
                }

                lIterationValue += lMultiplier;
            }
        }
    }

    public void SetTeleportEffect(PoolableObject pEffect)
    {
        if (_teleportEffect != null)
        {
            _teleportEffect.ReturnToPool();
            _teleportEffect = null;
        }

        _teleportEffect = pEffect;
    }

    bool IsStumpable
    {
        get
        {
            if (_currentCellElement && _currentCellElement.ElementType == SingleCellElement.GameElementType.Hole)
            {
                return false;
            }

            return true;
        }
    }

    public bool PositionPlayerInArea(bool narrativeElements = true)
    {
        if (_hitAreaDisabled == false || (GameManager.Instance.Character.OnCubezillaMode && IsStumpable) || ( GameManager.Instance.Character.CanDestroyBushes && HasADestroyableWall))
        {
            if (!GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused)
            {
                if (GameManager.Instance.Character.Relocate(this, false, narrativeElements))
                {
                    if (_coinElement == null && _gemElement == null && _keyElement == null && narrativeElements)
                    {
                        if (GameManager.Instance.Character.PlayTeleportSound)
                        {
                            GameManager.Instance.Character.PlayTeleportSound = false;
                            AudioManager.Instance.PlayAudio(GameData.currentGameData.SelectedCharacter.GetTeleportSound(), false, false, 1f);
                        }
                    }

                    if (GameManager.defusableBombs)
                    {
                        DefuseBomb();
                    }

                    if (GameManager.Instance.Character.CanDestroyBushes && HasADestroyableWall)
                    {
                        DestroWall(this.transform.position, true);
                    }

                    hitAreaWithPlayer = this;

                    if (_dangerous)
                    {
                        GameManager.Instance.Character.OnBombHit(false, false);
                    }

                    return true;
                }
            }
        }

        return false;
    }

    public bool DefuseBomb()
    {
        return DefuseBomb(false, false, false);
    }

    public bool DefuseBomb(bool pCubezillaStump, bool pReviveDefuse, bool isKeyDefuse)
    {
        bool lBombDefused = false;

        if (_currentCellElement != null && _currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
        {
            if (!((BombScript)_currentCellElement).IsAnEnemyBomb() || pReviveDefuse || isKeyDefuse)
            {
                if (((BombScript)_currentCellElement).Landed)
                {
                    PoolableObject lCoinEffect = PoolManager.Instance.GetItem(PoolableObjectType.DefuseEffect);
                    lCoinEffect.ActivateElement();
                    lCoinEffect.transform.position = this.transform.position;
                    lCoinEffect.transform.parent = this.transform;
                }

                ((BombScript)_currentCellElement).StopAllTimers();
                _currentCellElement.ResetElement(false);
                _currentCellElement = null;

                if (pCubezillaStump)
                {
                    lBombDefused = true;
                    AudioManager.Instance.PlayAudio(AudioTracks.CoinBombExplosion);
                    AddStumpPoint(CubezillaLogicManager.STUMP_COINT_VALUE, true);
                }
            }
        }

        return lBombDefused;
    }

    public void EnableHitArea()
    {
        _hitAreaDisabled = false;
    }

    public void DisableHitArea()
    {
        _hitAreaDisabled = true;
    }

    public void TurnGrayScale(bool pIsOn)
    {
        _visualController.ChangeGrayScaleMode(pIsOn);
    }

    void ReturnDependentPoolObjects()
    {
        for (int i = 0; i < _dependentPoolObject.Count; i++)
        {
            if (!_dependentPoolObject[i].IsFree)
            {
                _dependentPoolObject[i].ReturnToPool();
            }
        }

        _dependentPoolObject.Clear();
    }

    public void Reset(bool pOutOfBoundaries = false)
    {
        ReturnDependentPoolObjects();
        _hasHole = false;
        _dangerous = false;
        _visualController.ChangeToRegularMaterial();
        _visualController.ChangeGrayScaleMode(false);
        _hitAreaDisabled = false;
        EnableVisuals();

        if (_visualController)
        {
            _visualController.ResetTile();
        }

        if (_coinElement != null)
        {
            _coinElement.DestroyCoin();
            _coinElement = null;
        }

        if (_gemElement != null)
        {
            _gemElement.DestroyGem();
            _gemElement = null;
        }

        if (_keyElement != null)
        {
            _keyElement.DestroyKey();
            _keyElement = null;
        }

        if (_iceCubeElement != null)
        {
            _iceCubeElement.DestroyIceCube();
            _iceCubeElement = null;
        }

        if (_teleportEffect != null)
        {
            _teleportEffect.ReturnToPool();
            _teleportEffect = null;
        }

        _burnLerping = false;
        _animatingColor = false;
        PaintVisuals(CLEAR_COLOR);
        ApplyDamageEffect(0f, Vector3.zero);
        _maintainingBossExplosionDanger = false;
        _maintainingSimpleExplosionDanger = false;
        _hidingFire = false;
        ResetFire();

        if (OnResetHitArea != null)
        {
            OnResetHitArea(pOutOfBoundaries);
        }

        if (_currentCellElement != null)
        {
            if (_currentCellElement.ElementType == SingleCellElement.GameElementType.Wall)
            {
                Debug.Log("Wall");
            }
            _currentCellElement.ResetElement(pOutOfBoundaries);
            _currentCellElement = null;
        }

        _currentCellElement = null;
    }

    public SingleCellElement SpawnRandomHazard()
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null && !GameManager.Instance.disableHazards)
        {
            int lRandomNum = Random.Range(0, hazardPrefabs.Count);
            GameObject lNewElement = Instantiate(hazardPrefabs[lRandomNum]) as GameObject;
            lNewElement.transform.SetParent(this.transform, false);
            lNewElement.transform.localPosition = Vector3.zero;

            SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
            lElement = lHazardElement;
            lHazardElement.RegisterHitArea(this);
            lHazardElement.RegisterRow(_row);
            _currentCellElement = lElement;
        }

        return lElement;
    }

    public SingleCellElement SpawnBombThreeByThree(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.BombThreeByThree, hazardPrefabs[2], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnBombVertical(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.BombVertical, hazardPrefabs[0], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnBombHorizontal(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.BombHorizontal, hazardPrefabs[1], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnBombCross(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.BombCross, hazardPrefabs[3], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnEnemyThreeByThree(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.EnemyThreeByThree, hazardPrefabs[16], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnEnemyVertical(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.EnemyVertical, hazardPrefabs[14], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnEnemyHorizontal(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.EnemyHorizontal, hazardPrefabs[15], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnEnemyCross(int pTempoMultiplier, bool pForceOverDisable = false)
    {
        SingleCellElement lElement = null;
        if (_currentCellElement == null)
        {
            if ((GameManager.Instance.disableBombs == false && pForceOverDisable == false) || (GameManager.Instance.disableBombs == true && pForceOverDisable == true) || (GameManager.Instance.disableBombs == false && pForceOverDisable == true))
            {
                GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.EnemyCross, hazardPrefabs[17], Vector3.zero, Vector3.zero);
                lNewElement.transform.SetParent(this.transform, false);
                lNewElement.transform.localPosition = Vector3.zero;

                SingleCellElement lHazardElement = lNewElement.GetComponent<SingleCellElement>();
                lElement = lHazardElement;
                lHazardElement.ActivateElement();
                lHazardElement.RegisterHitArea(this);
                lHazardElement.RegisterRow(_row);
                ((BombScript)lHazardElement).TempoMultiplier = pTempoMultiplier;
                ((BombScript)lHazardElement).UpdateSprite(_visualController.TileState);
                _currentCellElement = lElement;
            }
        }

        return lElement;
    }

    public GemElement SpawnGem()
    {
        GemElement lElement = null;
        if (_hitAreaDisabled == false && _currentCellElement == null && _gemElement == null && !GameManager.Instance.disablePositiveElements)
        {
            GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.Gem, _gemPrefab, Vector3.zero, Vector3.zero);

            _gemElement = lNewElement.GetComponent<GemElement>();
            if (!GameManager.Instance.IsInStaticMission())
            {
                _gemElement.ForceLand();
            }
            else
            {
                _gemElement.InitializeFall();
            }

            lElement = _gemElement;
        }

        return lElement;
    }

    public SingleCellElement SpawnShield()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[18]);
        }

        return _powerUpElement;
    }

    public CoinElement SpawnCoin(CoinValues pCoinValue, bool forceLand = false, bool pIgnoreCurrentCellElement = false, bool pForceOverDisable = false)
    {
        CoinElement lElement = null;
        if (!_hitAreaDisabled)
        {
            if ((_currentCellElement == null && pIgnoreCurrentCellElement == false) || pIgnoreCurrentCellElement == true)
            {
                if (_coinElement == null)
                {
                    if ((GameManager.Instance.disablePositiveElements == false && pForceOverDisable == false) || (GameManager.Instance.disablePositiveElements == true && pForceOverDisable == true) || (GameManager.Instance.disablePositiveElements == false && pForceOverDisable == true))
                    {
                        GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.Coin, _coinPrefab, Vector3.zero, Vector3.zero);
                        _coinElement = lNewElement.GetComponent<CoinElement>();
                        if (_coinElement != null)
                        {
                            _coinElement.ActivateElement();
                            _coinElement.Initialize(pCoinValue);
                        }

                        if (forceLand && _coinElement != null)
                        {
                            PoolableObject lSparkleEffect = PoolManager.Instance.GetItem(PoolableObjectType.SparkleEffect);

                            if (lSparkleEffect != null)
                            {
                                lSparkleEffect.ActivateElement();
                                lSparkleEffect.transform.position = this.transform.position;
                            }
                            _coinElement.ForceLand();
                        }

                        lElement = _coinElement;
                    }
                }
            }
        }

        return lElement;
    }

    public bool SpawnKey()
    {
        if (_hitAreaDisabled == false && _currentCellElement == null && _keyElement == null && !GameManager.Instance.disablePositiveElements)
        {
            GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.Key, _keyPrefab, Vector3.zero, Vector3.zero);
            _keyElement = lNewElement.GetComponent<KeyElement>();
            _keyElement.Initialize();
            return true;
        }

        return false;
    }

    public bool SpawnSign(int pDistance)
    {
        if (_hitAreaDisabled == false && _currentCellElement == null && !GameManager.Instance.disablePositiveElements)
        {
            SingleCellElement lElement = SpawnSimpleElement(_signPrefab, PoolableObjectType.Sign);

            if (lElement != null)
            {
                SignScript lSignScript = lElement.gameObject.GetComponent<SignScript>();
                lSignScript.SetSignText(pDistance);
                lSignScript.PlaceElement();
                _currentCellElement = lElement;
                return true;
            }
        }

        return false;
    }

    public void SpawnIceCube()
    {
        if (_hitAreaDisabled == false &&  _currentCellElement == null && _iceCubeElement == null && !GameManager.Instance.disablePositiveElements)
        {
            GameObject lNewElement = CreateAndLocallyPosition(PoolableObjectType.IceCube, _iceCubePrefab, Vector3.zero, Vector3.zero);
            _iceCubeElement = lNewElement.GetComponent<IceCubeElement>();
        }
    }

    PoolableObjectType FromHazardTypeToPoolObject(HazardNames pHazard)
    {
        switch (pHazard)
        {
            case HazardNames.BOMB_VERTICAL:
                {
                    return PoolableObjectType.BombVertical;
                }
            case HazardNames.BOMB_HORIZONTAL:
                {
                    return PoolableObjectType.BombHorizontal;
                }
            case HazardNames.BOMB_THREE_BY_THREE:
                {
                    return PoolableObjectType.BombThreeByThree;
                }
            case HazardNames.BOMB_CROSS:
                {
                    return PoolableObjectType.BombCross;
                }
            case HazardNames.WALL:
                {
                    return PoolableObjectType.Wall;
                }
            case HazardNames.HOLE:
                {
                    return PoolableObjectType.Hole;
                }
            case HazardNames.PP_WALLS:
                {
                    return PoolableObjectType.PowerUpWall;
                }
            case HazardNames.PP_FREEZE:
                {
                    return PoolableObjectType.PowerUpFreeze;
                }
            case HazardNames.PP_COINS:
                {
                    return PoolableObjectType.PowerUpCoins;
                }
            case HazardNames.TREE:
                {
                    return PoolableObjectType.Tree;
                }
            case HazardNames.LOG:
                {
                    return PoolableObjectType.Log;
                }
            case HazardNames.PP_SPEED:
                {
                    return PoolableObjectType.PowerUpSpeed;
                }

            case HazardNames.PP_CUBEZILLA:
                {
                    return PoolableObjectType.PowerUpCubezilla;
                }

            case HazardNames.ENEMY_HORIZONTAL:
                {
                    return PoolableObjectType.EnemyHorizontal;
                }

            case HazardNames.ENEMY_VERTICAL:
                {
                    return PoolableObjectType.EnemyVertical;
                }

            case HazardNames.ENEMY_THREE_BY_THREE:
                {
                    return PoolableObjectType.EnemyThreeByThree;
                }

            case HazardNames.ENEMY_CROSS:
                {
                    return PoolableObjectType.EnemyCross;
                }

            case HazardNames.PP_SHIELD:
                {
                    return PoolableObjectType.PowerUpShield;
                }

            default:
                {
                    Debug.LogError("Error casting " + pHazard.ToString());
                    break;
                }
        }

        return PoolableObjectType.None;
    }

    public SingleCellElement SpawnWall(bool visualPopup)
    {
        SingleCellElement lElement = null;
        if (!GameManager.Instance.disableHazards)
        {
            lElement = SpawnSimpleElement(hazardPrefabs[4], HazardNames.WALL);
            _currentCellElement = lElement;

            if (lElement != null)
            {
                WallScript lWallScript = lElement.gameObject.GetComponent<WallScript>();

                if (visualPopup)
                {
                    lWallScript.PopUpWall();
                }
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnStoneWall(bool visualPopup)
    {
        SingleCellElement lElement = null;
        if (!GameManager.Instance.disableHazards)
        {
            lElement = SpawnSimpleElement(hazardPrefabs[4], HazardNames.WALL);
            _currentCellElement = lElement;

            if (lElement != null)
            {
                WallScript lWallScript = lElement.gameObject.GetComponent<WallScript>();
                lWallScript.ForceSolid = true;

                if (visualPopup)
                {
                    lWallScript.PopUpWall();
                }

                if (lWallScript.EnvironmentVisualState == EnvironmentController.EnvironmentState.Lava)
                {
                    _visualController.DisableAllObjects();
                }
            }
        }

        return lElement;
    }

    public SingleCellElement SpawnTree()
    {
        SingleCellElement lElement = null;
        if (!GameManager.Instance.disableHazards)
        {
            lElement = SpawnSimpleElement(hazardPrefabs[9], HazardNames.TREE);
            _currentCellElement = lElement;
        }

        return lElement;
    }

    public SingleCellElement SpawnHole()
    {
        if (!GameManager.Instance.disableHazards)
        {
            _hasHole = true;
            _currentCellElement = SpawnSimpleElement(hazardPrefabs[5], HazardNames.HOLE);
            _visualController.AdjustGraphics(false, false, false, false, false);
            _visualController.DisableAllObjects();
        }

        return _currentCellElement;
    }

    public SingleCellElement SpawnPowerupWalls()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[6]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnPowerupFreeze()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[7]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnPowerUp(PowerupType pType)
    {
        if (!GameManager.Instance.disablePositiveElements)
        {
            switch (pType)
            {
                case PowerupType.CoinPowerup:
                    return SpawnPowerupCoins();

                case PowerupType.Cubezilla:
                    return SpawnPowerupCubezilla();

                case PowerupType.FreezePowerup:
                    return SpawnPowerupFreeze();

                case PowerupType.SpeedBoost:
                    return SpawnPowerupSpeed();

                case PowerupType.Shield:
                    return SpawnShield();

                case PowerupType.WallPowerup:
                    float lRandomNum = Random.Range(0f, 1f);

                    if (lRandomNum <= 0.5f)
                    {
                        return SpawnPowerupSolidWalls();
                    }

                    return SpawnPowerupWalls();
            }
        }

        return null;
    }

    public SingleCellElement SpawnPowerupSpeed()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[12]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnPowerupCubezilla()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[13]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnPowerupCoins()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[8]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnPowerupSolidWalls()
    {
        if (GameManager.Instance.disablePositiveElements == false)
        {
            _powerUpElement = SpawnPowerUpElement(hazardPrefabs[10]);
        }

        return _powerUpElement;
    }

    public SingleCellElement SpawnSimpleElement(GameObject pElement, HazardNames pHazard)
    {
        return SpawnSimpleElement(pElement, FromHazardTypeToPoolObject(pHazard));
    }

    public SingleCellElement SpawnSimpleElement(GameObject pElement, PoolableObjectType pName)
    {
        _hazardElement = null;
        if (_currentCellElement == null && _gemElement == null && _coinElement == null)
        {
            if (!PoolManager.Instance.ContainsItemType(pName))
            {
                GameObject newTmpElement = Instantiate(pElement) as GameObject;
                PoolManager.Instance.AddItem(pName, newTmpElement.GetComponent<PoolableObject>());
            }

            SingleCellElement newHazardElement = (SingleCellElement)PoolManager.Instance.GetItem(pName);
            ((PoolableObject)newHazardElement).ActivateElement();
            newHazardElement.transform.SetParent(this.transform, false);
            newHazardElement.transform.localPosition = Vector3.zero;
            _hazardElement = newHazardElement;
            
            _hazardElement.RegisterHitArea(this);
            _hazardElement.RegisterRow(_row);
            _currentCellElement = _hazardElement;
        }

        return _hazardElement;
    }

    public SingleCellElement SpawnPowerUpElement(GameObject pElement)
    {
        _hazardElement = null;

        if (_currentCellElement == null && _gemElement == null && _coinElement == null && GameManager.Instance.disablePositiveElements == false)
        {
            GameObject lNewElement = Instantiate(pElement) as GameObject;
            lNewElement.transform.SetParent(this.transform, false);
            lNewElement.transform.localPosition = Vector3.zero;

            _hazardElement = lNewElement.GetComponent<SingleCellElement>();
            _hazardElement.RegisterHitArea(this);
            _hazardElement.RegisterRow(_row);
            _currentCellElement = _hazardElement;
            _hazardElement.Initialize();
        }

        return _hazardElement;
    }

    public void AdjutstGraphics(int pRow, int pColumn)
    {
        bool lCornerTopLeft = true;
        bool lCornerLowerLeft = true;
        bool lTop = true;

        if (pRow > 0)
        {
            if (pRow-1 >= 0)
            {
                lTop = !(MatrixData.Instance.Data[pRow-1][pColumn].Value == -1);
            }
        }

        bool lLeft = true;
        if (pColumn > 0)
        {
            lLeft = !(MatrixData.Instance.Data[pRow][pColumn-1].Value == -1);

            if (pRow-1 >= 0)
            {
                lCornerLowerLeft = !(MatrixData.Instance.Data[pRow - 1][pColumn - 1].Value == -1);
            }
        }

        bool lBottom = true;
        if (pColumn + 1 < MatrixData.Instance.Data[pRow].Count)
        {
            lBottom = !(MatrixData.Instance.Data[pRow][pColumn + 1].Value == -1);
            if (pRow-1 >= 0)
            {
                lCornerTopLeft = !(MatrixData.Instance.Data[pRow - 1][pColumn + 1].Value == -1);
            }
        }

        if (_currentCellElement != null)
        {
            _currentCellElement.AdjustGraphics(lLeft, lBottom, lTop, lCornerTopLeft, lCornerLowerLeft);
        }

        if (_visualController != null)
        {
            _visualController.AdjustGraphics(lLeft, lBottom, lTop, lCornerTopLeft, lCornerLowerLeft);
        }
    }

    public void DisableVisuals()
    {
        if (_visualController != null)
        {
            _visualController.DisableMainObject();
        }
    }

    public void EnableVisuals()
    {
        if (_visualController != null)
        {
            _visualController.EnableMainObject();
        }
    }

    public void PaintVisuals(Color pColor)
    {
        if (_visualController != null)
        {
            _visualController.ChangeColor(pColor);
        }
    }

    public void ApplyDamageEffect(float pValue, Vector3 pExplostionPoint)
    {
        if (_visualController != null)
        {
            _visualController.ApplyDamageEffect(pValue, pExplostionPoint);
        }
    }

    public void MakeAreaDangerous(Color pExplosionColor, bool isCoinExplosion, bool pForceCoin, Vector3 pExplostionPoint, bool pHadElement = false, bool pEnemyExplosion = false)
    {
        if (isCoinExplosion == false)
        {
            if (hitAreaWithPlayer == this)
            {
                GameManager.Instance.Character.OnBombHit(false, false);
            }

            if (!pHadElement)
            {
                CheckAndSendExplosionInfo();
            }

            ShowExplosionEffect(pEnemyExplosion);
            _burnLerping = false;
         
            _dangerous = true;

            if (_coinElement != null && _coinElement.CoinLanded())
            {
                _coinElement.DestroyCoin();
                _coinElement = null;
            }
            
            if (_gemElement != null)
            {
                _gemElement.DestroyGem();
                _gemElement = null;
            }

            if (_keyElement != null && _keyElement.KeyLanded())
            {
                _keyElement.DestroyKey();
                _keyElement = null;
                
                MissionKeysManager.Instance.OnMissionKeyDestroyed();
            }

            if (_closeOneTimer.IsTiming && !GameManager.Instance.CharacterDead && GameManager.Instance.Character.ShowCloseOne())
            {
                GameManager.Instance.IncreaseCloseOnes(1);
                Messenger.Broadcast(DodgeEventType.NearDeathExperience);
                ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CloseOne);
            }

            if (_powerUpElement != null && _powerUpElement.VulnerableToBombs)
            {
                _powerUpElement.ResetElement(false);
                _powerUpElement = null;
            }

            if (DynamicQuality.Instance.IsInHighQuality())
            {
                _visualController.ChangeToCrackedMaterial(pEnemyExplosion);
            }

            KeepAreaDangerous(pExplostionPoint, pEnemyExplosion);
        }
        else
        {
            if (_disableClicks == false)
            {
                SpawnCoin(GameManager.Instance.LatestCoinsValue, true, pForceCoin);
            }
        }
    }

    void CheckAndSendExplosionInfo()
    {
        HitAreaScript lCharacterHitArea = GameManager.Instance.Character.HitArea;

        if (lCharacterHitArea.MatrixX == this.MatrixX && lCharacterHitArea.MatrixY == (this.MatrixY + 1))
        {
            GameManager.Instance.Character.SendSingedHitArea(Direction.Up);
        }
        else if (lCharacterHitArea.MatrixX == this.MatrixX && lCharacterHitArea.MatrixY == (this.MatrixY - 1))
        {
            GameManager.Instance.Character.SendSingedHitArea(Direction.Down);
        }
        else if (lCharacterHitArea.MatrixX == (this.MatrixX + 1) && lCharacterHitArea.MatrixY == this.MatrixY)
        {
            GameManager.Instance.Character.SendSingedHitArea(Direction.Left);
        }
        else if (lCharacterHitArea.MatrixX == (this.MatrixX - 1) && lCharacterHitArea.MatrixY == this.MatrixY)
        {
            GameManager.Instance.Character.SendSingedHitArea(Direction.Right);
        }
    }

    void ShowExplosionEffect(bool pEnemyExplosion)
    {
        if (_disableClicks == false)
        {
            if (pEnemyExplosion)
            {
                _explosionEffect = GameObject.Instantiate(_blueExplosionEffectPrefab, this.transform);
            }
            else
            {
                _explosionEffect = GameObject.Instantiate(_explosionEffectPrefab, this.transform);
            }

            _explosionEffect.transform.localPosition = Vector3.zero + (Vector3.up * 3f);
        }
    }

    void KeepAreaDangerous(Vector3 pExplostionPoint, bool pMaintainDanger = false)
    {
        StartBurnLerp(pExplostionPoint);
        if (pMaintainDanger == false)
        {
            if (_maintainingBossExplosionDanger == false)
            {
                StartMaintainSimpleExplosionDanger();
            }
        }
        else
        {
            StartMaintainBossExplosionDanger();
        }
    }

    void StartMaintainSimpleExplosionDanger()
    {
        if (_disableClicks == false)
        {
            _maintainingSimpleExplosionDanger = true;
            _currentDangerTime = 0f;
        }
    }

    void StartMaintainBossExplosionDanger()
    {
        if (_disableClicks == false)
        {
            _maintainingBossExplosionDanger = true;
            _currentDangerTime = 0f;
            ShowFire();
        }
    }

    void ShowFire()
    {
        ReorganizeFlames();

        if (_fireParticleSystem != null && _hasHole == false)
        {
            _fireParticleSystem.gameObject.SetActive(true);
            _fireParticleSystem.Play(true);
        }

        _visualController.TweenToBurntColor();
    }

    void ReorganizeFlames()
    {
        foreach (Transform child in _fireParticleSystem.transform)
        {
            if (child.name != "FireFliesBlue")
            {
                child.position = new Vector3(this.transform.position.x + Random.Range(-1, 1), child.position.y, this.transform.position.z + Random.Range(-1, 1));
            }
        }
    }

    void HideFire()
    {
        if (_fireParticleSystem != null)
        {
            _fireParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            StartCoroutine(ShutOffParticles(2f));
        }

        _visualController.ChangeToUnburntColor();
    }

    IEnumerator ShutOffParticles(float pTime)
    {
        yield return new WaitForSeconds(pTime);
        _fireParticleSystem.gameObject.SetActive(false);
    }

    void ResetFire()
    {
        if (_fireParticleSystem != null)
        {
            _fireParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            StartCoroutine(ShutOffParticles(0f));
        }

        _visualController.ResetBurnColor();
    }
    
    public void StartBurnLerp(Vector3 pExplosionPoint)
    {
        _burnLerping = true;
        _currentLerpingTime = 0f;

        if (DynamicQuality.Instance.IsInHighQuality())
        {
            _currentColor = BURNT_COLOR;
            PaintVisuals(_currentColor);
            ApplyDamageEffect(1f, pExplosionPoint);
        }
    }

    public void StumpBurnLerp(Vector3 pExplostionPoint)
    {
        _animatingColor = true;
        _currentLerpingTime = 0f;

        if (DynamicQuality.Instance.IsInHighQuality())
        {
            _currentColor = BURNT_COLOR;
            PaintVisuals(_currentColor);
            ApplyDamageEffect(1f, pExplostionPoint);
        }
    }

    public void ResetContainer()
    {
        if (_currentCellElement != null)
        {
            _currentCellElement.ReturnToPool();
        }

        _currentCellElement = null;
        _hasHole = false;
    }

    public void Pause()
    {
        if (_currentCellElement != null)
        {
            _currentCellElement.Pause();
        }

        if (_explosionEffect != null)
        {
            _explosionEffect.transform.GetChild(0).GetComponent<Animator>().speed = 0;
        }
        
        if (_coinElement != null)
        {
            _coinElement.Pause();
        }

        if (_gemElement != null)
        {
            _gemElement.Pause();
        }

        if (_keyElement != null)
        {
            _keyElement.Pause();
        }
    }

    public void Unpause()
    {
        if (_currentCellElement != null)
        {
            _currentCellElement.Unpause();
        }

        if (_explosionEffect != null)
        {
            _explosionEffect.transform.GetChild(0).GetComponent<Animator>().speed = 1;
        }
        
        if (_coinElement != null)
        {
            _coinElement.Unpause();
        }

        if (_gemElement != null)
        {
            _gemElement.Unpause();
        }

        if (_keyElement != null)
        {
            _keyElement.Unpause();
        }
    }

    public bool AbsorbeCharacter(float pDistance, bool pForceLocalPosition = true)
    {
        float lDistance = Vector3.Distance(GameManager.Instance.Character.transform.position, this.transform.position);

        if (lDistance <= pDistance && _currentCellElement == null)
        {
            GameManager.Instance.Character.Relocate(this, true, true, pForceLocalPosition);
            return true;
        }

        return false;
    }

    void DestroWall(Vector3 pExplosionOrigin, bool pIsNormalCharacter)
    {
        WallScript lWallElement = _currentCellElement.GetComponent<WallScript>();

        if (lWallElement != null)
        {
            lWallElement.DestroyElement(Color.white, pExplosionOrigin);
            AudioManager.Instance.PlayAudio(AudioTracks.CoinBombExplosion);
            AddStumpPoint(1);
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CubitizillaSmash);
        }
        else
        {
            TreeObstacle lTreeObstacle = _currentCellElement.GetComponent<TreeObstacle>();

            if (lTreeObstacle != null)
            {
                lTreeObstacle.DestroyElement(Color.white, pExplosionOrigin);
                AudioManager.Instance.PlayAudio(AudioTracks.CoinBombExplosion);
                AddStumpPoint(1);
                ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CubitizillaSmash);
            }
        }
    }

    void CheckExplode(bool pCubezillaStump, bool pIsCharacter, Vector3 pExplosionOrigin)
    {
        if (_currentCellElement != null)
        {
            DestroWall(pExplosionOrigin, false);

            if (pIsCharacter)
            {
                bool lBombDefused = DefuseBomb(pCubezillaStump, false, false);

                if (lBombDefused)
                {
                    ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CubitizillaSmash);
                }
            }
        }        
    }

    void AddStumpPoint(int pValue, bool pForced = false)
    {
        float lChance = Random.Range(0f, 1f);

        if (lChance > CubezillaLogicManager.STUMP_COINT_RATE || pForced)
        {
#if !UNITY_3DS
            TextPopUp lPointsText = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.CubezillaTextPopUp);
            lPointsText.ActivateElement();
            lPointsText.SetText("+" + pValue.ToString());
            lPointsText.transform.position = this.transform.position;

            PoolableObject lCoinEffect = PoolManager.Instance.GetItem(PoolableObjectType.CoinCollectedEffect);
            lCoinEffect.ActivateElement(this.transform.position);

#endif
            GameManager.Instance.IncreaseCoins(pValue, false, Vector3.zero, CoinValues.HighValue);
        }
    }

    public void CheckGiantStump(Vector3 pStumpPosition, bool pIsCharacter)
    {
        float lDistance = Vector3.Distance(pStumpPosition, this.transform.position);

        if (lDistance <= _giantStumpRange)
        {
            StumpBurnLerp(pStumpPosition);

            if (pIsCharacter)
            {
                CheckExplode(true, pIsCharacter, pStumpPosition);
                CheckGrab();

                if (GameData.currentGameData.SelectedCharacter.desaturatesFloor)
                {
                    TurnGrayScale(true);
                }
            }
            else
            {
                CheckExplode(false, pIsCharacter, pStumpPosition);

                if (_hasCharacter)
                {
                    GameManager.Instance.Character.OnBombHit(false, true);
                }
            }
        }
    }
    
    public bool CheckRiskyMove(HitAreaScript pCharacterHitArea)
    {
        bool lIsRisky = false;

        if (Mathf.Abs(pCharacterHitArea.MatrixX - MatrixX) <= 1 && Mathf.Abs(pCharacterHitArea.MatrixY - MatrixY) <= 1 && pCharacterHitArea != this && _currentCellElement != null && _currentCellElement.ElementType == SingleCellElement.GameElementType.Bomb)
        {
            BombScript lBomb = (BombScript)_currentCellElement;

            if (lBomb.IsActive && !lBomb.IsGoldBomb && !pCharacterHitArea.IsMarkedRisky(lBomb))
            {
                if (lBomb.BombType == BombScript.ElementBombType.Horizontal)
                {
                    if (pCharacterHitArea.MatrixY == MatrixY)
                    {
                        lIsRisky = true;
                        pCharacterHitArea.MarkedAsRisky(lBomb);
                    }
                }
                else if (lBomb.BombType == BombScript.ElementBombType.Vertical)
                {
                    if (pCharacterHitArea.MatrixX == MatrixX)
                    {
                        lIsRisky = true;
                        pCharacterHitArea.MarkedAsRisky(lBomb);
                    }
                }
                else if (lBomb.BombType == BombScript.ElementBombType.Cross)
                {
                    if (pCharacterHitArea.MatrixY == MatrixY || pCharacterHitArea.MatrixX == MatrixX)
                    {
                        lIsRisky = true;
                        pCharacterHitArea.MarkedAsRisky(lBomb);
                    }
                }
                else if (lBomb.BombType == BombScript.ElementBombType.ThreeByThree)
                {
                    lIsRisky = true;
                    pCharacterHitArea.MarkedAsRisky(lBomb);
                }
            }
        }

        return lIsRisky;
    }

    bool IsMarkedRisky(BombScript pRiskyBomb)
    {
        if (pRiskyBomb == _riskyBomb)
        {
            return true;
        }
        
        return _markedRisky;
    }

    void MarkedAsRisky(BombScript pRiskyBomb)
    {
        _riskyBomb = pRiskyBomb;
        _markedRisky = true;
        _markedRiskyTime = RISKY_TIME;
    }

    public static Direction GetAttackOrientation(Vector3 pAttackOrigin, Vector3 pObjectPosition, float pDeadZone = 1f)
    {
        bool lLeft = false;
        bool lRight = false;
        bool lUp = false;
        bool lDown = false;

        if (PassesDeadZone(pAttackOrigin.z, pObjectPosition.z, pDeadZone))
        {
            if (pAttackOrigin.z > pObjectPosition.z)
            {
                lUp = true;
            }
            else
            {
                lDown = true;
            }
        }

        if (PassesDeadZone(pAttackOrigin.x, pObjectPosition.x, pDeadZone))
        {
            if (pAttackOrigin.x > pObjectPosition.x)
            {
                lRight = true;
            }
            else
            {
                lLeft = true;
            }
        }

        if (lLeft)
        {
            if (lUp)
            {
                return Direction.LeftUp;
            }
            else if (lDown)
            {
                return Direction.LeftDown;
            }
            else
            {
                return Direction.Left;
            }
        }
        else if (lRight)
        {
            if (lUp)
            {
                return Direction.RightUp;
            }
            else if (lDown)
            {
                return Direction.RightDown;
            }
            else
            {
                return Direction.Right;
            }
        }
        else if (lUp)
        {
            return Direction.Up;
        }
        else if (lDown)
        {
            return Direction.Down;
        }
        else
        {
            return Direction.Center;
        }
    }

    public static Vector3 GetAttackVector(Direction pDirection)
    {
        if (pDirection == Direction.Up)
        {
            return Vector3.forward;
        }
        else if (pDirection == Direction.Down)
        {
            return Vector3.back;
        }
        else if (pDirection == Direction.Left)
        {
            return Vector3.left;
        }
        else if (pDirection == Direction.Right)
        {
            return Vector3.right;
        }
        else if (pDirection == Direction.RightUp)
        {
            return Vector3.right + Vector3.forward;
        }
        else if (pDirection == Direction.RightDown)
        {
            return Vector3.right + Vector3.back;
        }
        else if (pDirection == Direction.LeftUp)
        {
            return Vector3.left + Vector3.forward;
        }
        else if (pDirection == Direction.LeftDown)
        {
            return Vector3.left + Vector3.back;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public static Vector3 GetAttackVectorForRotation(Direction pDirection)
    {
        if (pDirection == Direction.Left)
        {
            return Vector3.forward;
        }
        else if (pDirection == Direction.Right)
        {
            return Vector3.back;
        }
        else if (pDirection == Direction.Up)
        {
            return Vector3.right;
        }
        else if (pDirection == Direction.Down)
        {
            return Vector3.left;
        }
        else if (pDirection == Direction.RightUp)
        {
            return Vector3.back + Vector3.right;
        }
        else if (pDirection == Direction.RightDown)
        {
            return Vector3.back + Vector3.left;
        }
        else if (pDirection == Direction.LeftUp)
        {
            return Vector3.forward + Vector3.right;
        }
        else if (pDirection == Direction.LeftDown)
        {
            return Vector3.forward + Vector3.left;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public static bool PassesDeadZone(float pValue1, float pValue2, float pDeadZone)
    {
        return Mathf.Abs(pValue2 - pValue1) > pDeadZone;
    }
}
