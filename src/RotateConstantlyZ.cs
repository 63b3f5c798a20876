/*
 * Spins the object about its local Z axis at _speed degrees per second.
 */
using UnityEngine;
public class RotateConstantlyZ : MonoBehaviour
{
    [SerializeField]
    private float _speed = 1f;

    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * _speed);
    }
}
