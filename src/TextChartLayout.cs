/*
 * A chart label slot preset for one percentage and one progress value. A slot that is free and
 * whose presets match a character's share is claimed; it then shows the icon child named after
 * that character type. ResetElement releases the slot.
 */
using Rays;
using UnityEngine;

public class TextChartLayout : MonoBehaviour
{
    /// <summary>
    /// Entered as a percentage, such as 25 for a quarter; SupportedDistribution divides it by 100.
    /// </summary>
    [SerializeField] private float _supportePercentage;
    [SerializeField] private float _supportedProgress;

    private bool _inUse = false;
    public bool InUse => _inUse;
    private Transform[] _icons;

    private void Awake()
    {
        // GetComponentsInChildren returns this object's own Transform as well as inactive
        // children.
        _icons = gameObject.GetComponentsInChildren<Transform>(true);
    }

    public float SupportedDistribution
    {
        get
        {
            return _supportePercentage/100f;
        }
    }

    public float SupportedProgress => _supportedProgress;


    public void Initialize(Characters.CharacterType pType)
    {
        _inUse = true;
        gameObject.SetActive(true);
        // Awake may not have run if the object was inactive until now, so the icon list is also
        // fetched here.
        if(_icons == null)
        {
            _icons = gameObject.GetComponentsInChildren<Transform>(true);
        }
        for (int i = 0; i != _icons.Length; i++)
        {
            if (_icons[i].gameObject.name == pType.ToString())
            {
                _icons[i].gameObject.SetActive(true);
            }
            else
            {
                // Skips the object's own Transform by name so the slot does not hide itself.
                if(_icons[i].gameObject.name != this.gameObject.name)
                {
                    _icons[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public bool IsCharacterCompatible(float pPercentage,float pProgress)
    {
        if (!_inUse && Equivalent(pPercentage, this.SupportedDistribution) && Equivalent(pProgress,this.SupportedProgress))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Compares after truncating both values to whole hundredths: 0.254 and 0.259 both give 25 and
    /// match, while 0.25 and 0.26 do not.
    /// </summary>
    public bool Equivalent(float pValueA, float pValueB)
    {
        return ((int)(pValueA * 100) == (int)(pValueB * 100));
    }

    public void ResetElement()
    {
        _inUse = false;
        gameObject.SetActive(false);
    }
}
