/*
 * Base for menu tiles; both methods do nothing here, and subclasses override them to show an
 * environment and build instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuVisualTile : MonoBehaviour
{
    public virtual void ResetItem(EnvironmentController.EnvironmentState pState)
    {
    }

    public virtual void GenerateInstances()
    {

    }
}
