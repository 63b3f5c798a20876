/*
 * Applies a sorting layer and order to every Renderer on this object and its active children at
 * Awake. SetSortingOrder later changes only the order, looking the renderers up again so that any
 * added since are included.
 */
using UnityEngine;

public class SortingLayerModelConfiguration : MonoBehaviour
{
    [SerializeField] private int _sortingOrder;

    [SerializeField] private string _sortingLayerName = "Default";

    private void Awake()
    {
        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].sortingLayerName = _sortingLayerName;
            rends[i].sortingOrder = _sortingOrder;
        }
    }

    public void SetSortingOrder(int pSortingOrder)
    {
        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].sortingOrder = pSortingOrder;
        }
    }
}
