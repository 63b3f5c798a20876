/*
 * Sets a RectTransform's width from a 0..1 value, interpolating from _minValue down to zero, and
 * applies it only when it exceeds _maxValue.
 */
using UnityEngine;

public class CounterScaler : MonoBehaviour {
    [SerializeField] private float _minValue;
    [SerializeField] private float _maxValue;

    private RectTransform _transform;

    private void Awake() {
        Initialize();
    }

    private void Initialize() {
        if(_transform == null) {
            _transform = gameObject.GetComponent<RectTransform>();
        }
    }

    public void SetValue(float pValue) {
        // Mathf.Lerp clamps pValue to 0..1, so with _minValue 200 an input of 0.25 gives 150.
        SetSize(Mathf.Lerp(_minValue, 0, pValue));
    }

    private void SetSize(float pValue) {
        Initialize();

        if(pValue > _maxValue) {
            _transform.sizeDelta = new Vector2(pValue, _transform.sizeDelta.y);
        }
    }

}
