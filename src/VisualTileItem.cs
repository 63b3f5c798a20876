/*
 * Base for per-environment visuals. Every member here does nothing or returns null, so a
 * controller can call any of them whichever ones a subclass overrides. The parameterless
 * ResetVisual uses the discrete current state.
 */
using UnityEngine;

public class VisualTileItem : MonoBehaviour
{
    public virtual void ResetVisual()
    {
        ResetVisual(EnvironmentController.Instance.GetCurrentState(true));
    }

    public virtual void ResetVisual(EnvironmentController.EnvironmentState pState)
    {

    }

    public virtual void AdjustGraphics(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLeft)
    {
    }

    public virtual SmartHole GetSmartHole()
    {
        return null;
    }

    public virtual Animator GetAnimator()
    {
        return null;
    }

    public virtual void EnableMainObject()
    {

    }

    public virtual void DisableMainObject()
    {

    }

    public virtual void ChangeColor(Color pColor)
    {

    }

    public virtual void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin)
    {

    }

    public virtual VisualRandomizer GetVisualRandomizer()
    {
        return null;
    }

    public virtual void ChangeToRegularMaterial()
    {
    }

    public virtual void ChangeGrayScaleMode(bool pIsOn)
    {
    }

    public virtual void ChangeToCrackedMaterial(bool pEnemyExplosion)
    {
    }

    public virtual void TweenToBurntColor()
    {

    }

    public virtual void TweenToUnburntColor()
    {

    }

    public virtual void ResetToUnburntColor()
    {

    }

}
