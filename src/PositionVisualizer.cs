/*
 * Copies this transform's world and local positions into public fields every frame, so they show
 * in the Inspector.
 */
using UnityEngine;

public class PositionVisualizer : MonoBehaviour
{
#pragma warning disable 0414
    public Vector3 globalPosition;

    public Vector3 localPosition;
#pragma warning restore 0414

    private void Update()
    {
        globalPosition = transform.position;
        localPosition = transform.localPosition;
    }
}
