/*
 * A single-cell grid element that, once placed, switches off the hit area registered to it and
 * optionally that area's visuals. It then resets its tile visuals and keeps any smart hole they
 * provide. DestroyElement starts a burn fade from white to clear. Update advances the fade only
 * while the character is alive and the game is unpaused. When the fade completes, ResetElement
 * restores the hit area and visuals and returns the object to its pool. AdjustGraphics passes the
 * neighbouring-floor flags to the smart hole before the base adjustment runs.
 */
using UnityEngine;

public class HitAreaDisablerScript : SingleCellElement {
    /// <summary>
    /// Duration of the burn fade in seconds.
    /// </summary>
    private const float TIME_TO_UNBURN = 0.25f;

    [SerializeField] private LayerMask _holeCantOverlapMask;
    [SerializeField] private bool _disableVisuals = true;
    [SerializeField] protected Transform _visualsParentTransform;
    [SerializeField] protected VisualTileController _visualController;
    protected bool _burnLerping;
    protected Color _currentColor;
    protected float _currentLerpingTime;
    protected SmartHole _currentSmartHole;

    protected virtual void Start() {
        if (ElementType == GameElementType.Hole) {
            // Set Collider z a little more to -1
            Vector3 pos = transform.localPosition;
            pos.z = -1;
            transform.localPosition = pos;
        }
    }

    public void ClickedHole() {
    }

    public override void RegisterHitArea(HitAreaScript pHitArea) {
        base.RegisterHitArea(pHitArea);
    }
    private void OnDisable() {
        RemoveDelegate();
    }

    /// <summary>
    /// The base placement runs first, then the hit area is switched off; ResetElement and FadeOut
    /// are the paths that switch it back on.
    /// </summary>
    public override void PlaceElement() {
        base.PlaceElement();
        _hitArea.DisableHitArea();
        if (_disableVisuals) {
            _hitArea.DisableVisuals();
        }
        SetVisuals();
    }

    /// <summary>
    /// Does nothing unless SetVisuals found a smart hole. Otherwise it hands the hit area and
    /// visuals back and disables this GameObject's own Collider2D, which must exist for
    /// GetComponent to return it.
    /// </summary>
    public void FadeOut() {
        if (_currentSmartHole != null) {
            _hitArea.EnableVisuals();
            _hitArea.EnableHitArea();
            _currentSmartHole.FadeOut();
            GetComponent<Collider2D>().enabled = false;
        }
    }

    protected virtual void SetVisuals() {
        _visualController.ResetTile(_visualsParentTransform);
        _currentSmartHole = _visualController.GetSmartHole();
    }

    protected GameObject CreateAndLocallyPosition(GameObject element, Vector3 position, Vector3 rotation, Transform parent) {
        GameObject graphics = Instantiate(element, Vector3.zero, Quaternion.identity);
        graphics.transform.SetParent(parent, false);
        graphics.transform.localPosition = position;
        graphics.transform.Rotate(rotation);
        return graphics;
    }

    private void CheckOverlappingElements() {

    }

    private void Update() {
        if (_burnLerping && !GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused) {
            // The check comes before the increment, so the element resets on the first frame after
            // progress has passed 1. Color.Lerp clamps its t, so the last painted frame is already
            // clear.
            if (_currentLerpingTime > 1) {
                _burnLerping = false;
                PaintVisuals(Color.clear);
                ResetElement();

                return;
            }

            // Example: at 60 fps, deltaTime 0.0167 / 0.25 adds about 0.067 per frame, so the fade
            // takes about 16 frames.
            _currentLerpingTime += Time.deltaTime / TIME_TO_UNBURN;
            _currentColor = Color.Lerp(Color.white, Color.clear, _currentLerpingTime);
            PaintVisuals(_currentColor);
        }
    }

    /// <summary>
    /// Restores the hit area and visuals switched off in PlaceElement before pooling, so a reused
    /// instance starts out enabled.
    /// </summary>
    public override void ResetElement(bool pOutOfBoundaries = false) {
        base.ResetElement();
        _hitArea.EnableVisuals();
        _hitArea.EnableHitArea();
        RemoveDelegate();
        ReturnToPool();
    }

    private void RemoveDelegate() {
    }

    /// <summary>
    /// Painting white sets the fade's start colour. Zeroing the time restarts a fade that is
    /// already running.
    /// </summary>
    public virtual void DestroyElement(Color pBombColor, Vector3 pExplostionPoint) {
        ShowDestructionParticles();
        PaintVisuals(Color.white);
        _currentLerpingTime = 0;
        _burnLerping = true;
    }

    public void PaintVisuals(Color pColor) {
        _visualController.ChangeColor(pColor);
    }

    public override void AdjustGraphics(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLeft) {
        if (_currentSmartHole != null) {
            _currentSmartHole.SetSprite(pHasFloorLeft, pHasFloorRight, pHasFloorTop, pHasFloorDiagonalRight, pHasFloorDiagonalLeft);
        }

        base.AdjustGraphics(pHasFloorLeft, pHasFloorRight, pHasFloorTop, pHasFloorDiagonalRight, pHasFloorDiagonalLeft);
    }

    public virtual void ShowDestructionParticles() {

    }
}
