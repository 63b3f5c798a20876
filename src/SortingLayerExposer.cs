/*
 * Copies the sorting layer name and order set in the Inspector onto this object's MeshRenderer in
 * Awake.
 */
using UnityEngine;

public class SortingLayerExposer : MonoBehaviour {

    public int SortingOrder = 0;
    public string SortingLayerName = "Default";

	private void Awake()
    {
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;

        gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }

}
