/*
 * Serializable cell of five CellContent slots, each starting as Nothing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Cell
{
    public CellContent[] content = new CellContent[5];

    public enum CellContent { Nothing, Character, Enemy, Bird, PowerUp };
}
