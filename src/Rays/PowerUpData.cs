/*
 * A serializable pairing of a character type with a float power-up value.
 */
using System;
using UnityEngine;

namespace Rays
{
    [System.Serializable]
    public class PowerUpData
    {
        public float value;

        public Characters.CharacterType type;
    }
}
