/*
 * A wall tile that is breakable or solid. Each time its visuals are set, it picks one of two
 * visual controllers, solid with a 10% chance or when forced, and that choice sets IsBreaable.
 * Destruction shows particles matched to the environment in Endless mode, resets both controllers
 * and makes the hit area dangerous.
 */
using Rays;
using System;
using UnityEngine;

public class WallScript : HitAreaDisablerScript {

    [SerializeField] private VisualTileControllerWall _visualNomalController;
    [SerializeField] private VisualTileControllerWall _visualSolidController;

    /// <summary>
    /// Chance, from 0 to 1, that a wall is solid.
    /// </summary>
    private const float SOLID_WALL_PROBABILITY = 0.1f;
    private Animator _wallAnimator;
    private bool _animate;
    private bool _forceSolid;
    private bool _isBreaable = true;
    public bool IsBreaable { get { return _isBreaable; } }

    public bool ForceSolid { set { _forceSolid = value; } }
    public EnvironmentController.EnvironmentState EnvironmentVisualState
    {
        get
        {
            // Picks a controller on the first read if none is set; SetVisuals rolls the random
            // choice again.
            if (_visualController == null)
            {
                SetVisualController();
            }
            return _visualController.TileState;
        }
    }
   
    protected void SetVisualController()
    {
        // Example: a roll of 0.07 is below 0.1, so the solid controller is used and the wall
        // cannot break. A roll of 0.5 gives the normal one unless ForceSolid was set.
        float probability = UnityEngine.Random.Range(0f, 1f);
        _isBreaable = true;
        if (probability < SOLID_WALL_PROBABILITY || _forceSolid)
        {
            _visualController = _visualSolidController;
            _isBreaable = false;
        }
        else
        {
            _visualController = _visualNomalController;            
        }
        
    }

    protected override void SetVisuals()
    {
        SetVisualController();
        _visualController.ResetTile(_visualsParentTransform);
        _currentSmartHole = _visualController.GetSmartHole();
        _wallAnimator = _visualController.GetAnimator();

        // If PopUpWall was called before this, the PopUp animation plays; otherwise the wall
        // appears at once.
        if (_animate)
        {
            _wallAnimator.SetTrigger("PopUp");
        }
        else
        {
            _wallAnimator.SetTrigger("ForceAppear");
        }
    }

    public void PopUpWall()
    {
        _animate = true;
    }

    public override void DestroyElement(Color pBombColor, Vector3 pExplostionPoint)
    {
        // Particles are chosen from the current visuals before ResetElement disables them.
        ShowDestructionParticles();
        PaintVisuals(Color.white);
        ResetElement(false);
        _hitArea.MakeAreaDangerous(pBombColor, false, false, pExplostionPoint, true, false);
    }

    public override void ResetElement(bool pOutOfBoundaries = false)
    {
        // Both are disabled because either one could be the active controller.
        _visualNomalController.DisableAllObjects();
        _visualSolidController.DisableAllObjects();
        base.ResetElement(pOutOfBoundaries);
    }

    public override void ShowDestructionParticles()
    {
        // Only Endless mode shows particles. Snow and lava each have their own effect, and any
        // other state uses the grass one. The effect is parented to the hit area so it moves with
        // it.
        if (GameManager.currentGameMode == GameMode.Endless)
        {
            PoolableObject VFX = null;
            if(EnvironmentVisualState == EnvironmentController.EnvironmentState.Snow)
            {
                VFX = PoolManager.Instance.GetItem(PoolableObjectType.BushDestroyedVFXSnow);
            }
            else if (EnvironmentVisualState == EnvironmentController.EnvironmentState.Lava)
            {
                VFX = PoolManager.Instance.GetItem(PoolableObjectType.BushDestroyedVFXLava);
            }
            else
            {
                VFX = PoolManager.Instance.GetItem(PoolableObjectType.BushDestroyedVFXGrass);
            }
            VFX.ActivateElement();
            VFX.transform.position = transform.position;
            
            if (_hitArea != null)
            {
                VFX.transform.parent = _hitArea.transform;
            }
            else
            {
                Debug.Log("error ",this.gameObject);
            }

        }
    }
}
