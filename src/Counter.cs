/*
 * Shows a float value in a Text and moves it up or down by a fixed step, clamped between a minimum
 * and a maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour 
{
    [SerializeField] protected Text _counterText;
    [SerializeField] protected float _incrementalValue;
    [SerializeField] protected float _value;
    [SerializeField] protected float _minValue;
    [SerializeField] protected float _maxValue = 10;

    public virtual void Start()
    {
        // Without an assigned Text, the one on the same object is used.
        if(_counterText == null)
        {
            _counterText = gameObject.GetComponent<Text>();
        }

        _counterText.text = _value.ToString();
    }

    public virtual void IncrementValue()
    {
        // For example, value 9, step 2 and max 10 give 10, not 11.
        _value = Mathf.Min(_value + _incrementalValue, _maxValue);
        _counterText.text = _value.ToString();
    }

    public virtual void DecrementValue()
    {
        _value = Mathf.Max(_value - _incrementalValue, _minValue);
        _counterText.text = _value.ToString();
    }
}
