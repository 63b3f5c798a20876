/*
 * Scales this object in proportion to how far `shadowElement` has dropped below its starting local
 * height, reaching `finalShadowSize` when it reaches local Y 0.
 */
using UnityEngine;

public class ShadowRigidbody : MonoBehaviour
{
    [SerializeField]
    private GameObject shadowElement;
    [SerializeField]
    private float finalShadowSize;

    private float initialHeight;

    private void Start()
    {
        this.initialHeight = this.shadowElement.transform.localPosition.y;
    }

    void Update ()
    {
        // For example, with a start height of 2, a current Y of 1 and a final size of 0.5, the
        // scale is (2-1)/2*0.5 = 0.25 on all three axes. At the start height the scale is 0.
        this.transform.localScale = new Vector3((this.initialHeight - this.shadowElement.transform.localPosition.y) / (this.initialHeight) * this.finalShadowSize, (this.initialHeight - this.shadowElement.transform.localPosition.y) / (this.initialHeight) * this.finalShadowSize, (this.initialHeight - this.shadowElement.transform.localPosition.y) / (this.initialHeight) * this.finalShadowSize);
    }
}
