/*
 * A grid-cell pickup that fires its effect when grabbed, then either resets at once or fades out
 * before removing itself. GrabOrb calls the virtual ActivatePowerUp, which subclasses extend. On a
 * pressure pad, the _pressed flag lets only the first grab through, and only ResetElement clears
 * it. DestroyElement paints the sprites white and starts a fade, which Update advances each frame
 * while the game is unpaused and the character is alive. When the fade finishes, ResetElement
 * re-enables the hit area visuals and destroys the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpScript : SingleCellElement
{

    /// <summary>
    /// Update adds deltaTime / 0.25 to the lerp time, so the fade from white to clear passes 1
    /// after about a quarter second of unpaused play.
    /// </summary>
    private const float TIME_TO_UNBURN = 0.25f;

    [SerializeField]
    protected Transform _visualsParentTransform;

    [SerializeField]
    protected List<SpriteRenderer> _visualsSprites;

    protected bool _burnLerping;

    protected Color _currentColor;

    protected float _currentLerpingTime;

    [SerializeField]
    protected GameObject _currentVisualsGO;

    [SerializeField]
    protected Animator _currentVisualsAnimator;

    [SerializeField]
    protected bool _isPressurePad = false;

    private bool _pressed;

    public static float PRESSURE_PLATE_INIT_PROBABILITY;
    public static float PRESSURE_PLATE_INCREMENT_RATE = 0.2f;
    public static float PRESSURE_PLATE_CURRENT_PROBABILITY = 10;

    [SerializeField]
    private bool _disableVisuals = true;

    protected virtual void ActivatePowerUp()
    {
        if(_currentVisualsAnimator != null)
            _currentVisualsAnimator.SetBool("Pressed", true);


        GameManager.Instance.GotPowerup();
        Messenger.Broadcast(DodgeEventType.GrabbedPowerup);
    }

    public virtual void GrabOrb()
    {
        if(_isPressurePad)
        {
            // A second grab on the same pad does nothing, because _pressed stays true until
            // ResetElement, which also destroys this object.
            if(!_pressed)
            {
                ActivatePowerUp();
                _pressed = true;
            }
        }
        else
        {
            ActivatePowerUp();
        }
    }

    public override void RegisterHitArea(HitAreaScript pHitArea)
    {
        base.RegisterHitArea(pHitArea);
    }

    public override void PlaceElement()
    {
        base.PlaceElement();

        if(_disableVisuals)
            _hitArea.DisableVisuals();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if(_burnLerping == true && GameManager.Instance.CharacterDead == false && GameManager.Instance.GamePaused == false)
        {
            // The lerp time is checked before it is advanced, so the last step can pass 1.
            // Color.Lerp clamps it, and the next frame ends the fade.
            if(_currentLerpingTime > 1)
            {
                _burnLerping = false;
                PaintVisuals(Color.clear);
                ResetElement(false);
            }
            else
            {
                _currentLerpingTime += Time.deltaTime / TIME_TO_UNBURN;
                _currentColor = Color.Lerp(Color.white, Color.clear, _currentLerpingTime);
                PaintVisuals(_currentColor);
            }
        }
    }

    public override void ResetElement(bool pOutOfBoundaries = false)
    {
        base.ResetElement(false);
        _hitArea.EnableVisuals();
        _pressed = false;

        // Unity delays Destroy until after the current Update loop, so the subclass code that runs
        // after ResetElement in the same call still acts on a live instance.
        Destroy(gameObject);
    }

    public void DestroyElement()
    {
        PaintVisuals(Color.white);

        _burnLerping = true;
    }

    public void PaintVisuals(Color pColor)
    {
        for(int i = 0; i < _visualsSprites.Count; i++)
        {
            _visualsSprites[i].color = pColor;
        }
    }
}
