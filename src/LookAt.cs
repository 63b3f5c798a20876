/*
 * Turns the object each frame to face the main camera, using world forward as the up direction,
 * and does the same in the editor when the flag is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    private Transform _target;
    [SerializeField]
    private bool _runOnEditor;

    void Start()
    {
        if (Camera.main != null)
        {
            _target = Camera.main.transform;
        }
    }

    void OnDrawGizmos()
    {
        if (_runOnEditor)
        {
            if (Camera.main != null)
            {
                _target = Camera.main.transform;
                transform.LookAt(_target, Vector3.forward);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_target != null)
        {
            transform.LookAt(_target, Vector3.forward);
        }
    }


}
