/*
 * Variant of GameObjectRandomizer whose hit movement only sinks the selected child. The offset
 * falls linearly from 2 units at the damage origin to 0 at 5.09 units away, so a hit 2.545 units
 * away sinks the child by 1, with X and Z set to 0.
 */
using UnityEngine;

public class GameObjectRandomizerVertical : GameObjectRandomizer
{
    private float MAX_AFFECTED_DISTANCE = 5.09f; // Distance of all player's model.
    private float MAX_OFFSET = 2;
    private const float VERTICAL_OFFSET = -1;

    protected override void ApplyMovementDamageDamage(Vector3 pDamageOrigin)
    {
        float distance = Vector3.Distance(pDamageOrigin, transform.position);
        float offSet = Mathf.Lerp(MAX_OFFSET, 0, distance / MAX_AFFECTED_DISTANCE);

        _damagePosition = new Vector3(0, _baseTargetPosition.y - offSet, 0 );
        _objects[SelectedIndex].transform.localPosition = _damagePosition;
    }

    protected override void ResetTransformations()
    {
        _objects[SelectedIndex].transform.localRotation = Quaternion.Euler(_baseRotation);
        _objects[SelectedIndex].transform.localPosition = _baseTargetPosition;
    }
}
