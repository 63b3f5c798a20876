/*
 * Base for weighted random visual choice. RandomizeVisual picks an index with probability
 * proportional to its weight and stores it through SelectedIndex. It then calls UpdateVisual, and
 * ApplyRandomRotation when enabled; both are empty here for subclasses to fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualRandomizer : MonoBehaviour
{
    /// <summary>
    /// One weight per visual option, in index order.
    /// </summary>
    [SerializeField]
    protected List<int> _spritePossibilities = null;
    [SerializeField]
    protected bool _randomRotation = false;

    [SerializeField]
    protected bool _applyDamageEffect = false;

    private int _selectedIndex;

    protected virtual int SelectedIndex
    {
        get { return _selectedIndex; }
        set { _selectedIndex = value; }
    }

    protected virtual void UpdateVisual()
    {

    }

    public virtual void RandomizeVisual()
    {
        float totalValue = 0;

        for (int i = 0; i < _spritePossibilities.Count; i++)
        {
            totalValue += _spritePossibilities[i];
        }

        // For example, weights 1 and 3 give a total of 4. A draw of 2.5 passes 1 and stops at 4,
        // choosing index 1; that happens 75% of the time.
        float sortedValue = Random.value * totalValue;

        int sortedIndex = -1;
        float accumulated = 0f;

        for (int i = 0; i < _spritePossibilities.Count && sortedIndex == -1; i++)
        {
            accumulated += _spritePossibilities[i];

            if (sortedValue < accumulated)
            {
                sortedIndex = i;
            }
        }

        // Reached when the list is empty, all weights are zero, or Random.value returns exactly 1
        // (it is inclusive); index 0 is then used.
        if (sortedIndex == -1)
        {
            Debug.LogError("Couldnt find an appropriate possibility.");
            sortedIndex = 0;
        }

        SelectedIndex = sortedIndex;
        UpdateVisual();

        if (_randomRotation)
        {
            ApplyRandomRotation();
        }
    }

    public virtual void ApplyRandomRotation()
    {

    }

    public virtual void ChangeColor(Color pColor) { }
    public virtual void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin){ }
    public virtual void ResetToInitial() { }
    public virtual Renderer[] GetRenderers()
    {
        return null;
    }
    public virtual Renderer[] GetRender()
    {
        return null;
    }
    public virtual CrackedMaterialChanger GetRenderCrackMaterial()
    {
        return null;
    }
}
