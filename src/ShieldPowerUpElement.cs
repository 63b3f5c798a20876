/*
 * Holds two helpers for a shield object: one destroys its whole GameObject, and another returns a
 * fixed value of 1.
 */
using UnityEngine;

public class ShieldPowerUpElement : MonoBehaviour
{
    private void DestroyShield()
    {
        Destroy(this.gameObject);
    }

    private int GetValue()
    {
        return 1;
    }

    private void Pause()
    {
        Debug.LogError("Not implemented.");
    }

    private void Unpause()
    {
        Debug.LogError("Not implemented.");
    }

    private void GrabShield()
    {
    }
}
