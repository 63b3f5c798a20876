/*
 * A screen that holds a hero selection component and exposes it read-only to other code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HeroSelectionScreen : CubitosScreen
{
    [SerializeField] protected Characters.HeroSelectionComponent _heroComponent;
    public Characters.HeroSelectionComponent HeroComponent
    {
        get { return _heroComponent; }
    }
}
