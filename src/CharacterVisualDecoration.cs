/*
 * Base class whose start and stop hooks do nothing unless overridden.
 */
using UnityEngine;

public class CharacterVisualDecoration : MonoBehaviour
{
    public virtual void StartDecoration()
    {
    }

    public virtual void StopDecoration()
    {
       
    }
}
