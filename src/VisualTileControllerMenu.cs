/*
 * Menu tile that shows one child per environment. With _localInstances set, it toggles children
 * already listed in _visualOptions. Otherwise it toggles copies made by GenerateInstances, which
 * rebuilds _instances from every option, resets each to Grass and leaves only the first active.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualTileControllerMenu : MenuVisualTile
{

    [SerializeField]
    protected GameObject[] _visualOptions = null;

    [SerializeField]
    protected List<GameObject> _instances = null;
    [SerializeField]
    protected bool _localInstances = false;

    /// <summary>
    /// Both collections are indexed by enum value, so they must follow EnvironmentState order.
    /// </summary>
    public override void ResetItem(EnvironmentController.EnvironmentState pState)
    {
        if (_localInstances)
        {
            for (int i = 0; i < _visualOptions.Length; i++)
            {
                _visualOptions[i].gameObject.SetActive(false);
            }

            _visualOptions[(int)pState].gameObject.SetActive(true);

            VisualTileItem visual = _visualOptions[(int)pState].GetComponent<VisualTileItem>();

            if (visual != null)
            {
                visual.ResetVisual(pState);
            }
        }
        else
        {
            for (int i = 0; i < _instances.Count; i++)
            {
                _instances[i].gameObject.SetActive(false);
            }

            _instances[(int)pState].gameObject.SetActive(true);

            VisualTileItem visual = _instances[(int)pState].GetComponent<VisualTileItem>();

            if (visual != null)
            {
                visual.ResetVisual(pState);
            }
        }
    }

    public override void GenerateInstances()
    {
        if (!_localInstances)
        {
            for (int i = 0; i != _instances.Count; i++)
            {
                if (_instances[i] != null)
                {
                    // DestroyImmediate also works in the editor outside play mode; null entries
                    // are skipped.
                    DestroyImmediate(_instances[i].gameObject);
                }
            }

            _instances.Clear();

            for (int i = 0; i != _visualOptions.Length; i++)
            {

                GameObject go = Instantiate(_visualOptions[i]);
                // This SetParent keeps the world position, so the local position and rotation are
                // reset next.
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(Vector3.zero);

                VisualTileItem visual = go.GetComponent<VisualTileItem>();

                if (visual != null)
                {
                    visual.ResetVisual(EnvironmentController.EnvironmentState.Grass);
                }

                _instances.Add(go);

                // Only index 0 stays active, matching the Grass reset above.
                if (i == 0)
                {
                    go.SetActive(true);
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }
    }
}
