/*
 * Draws a segmented bar of character types. UpdateChart turns each value into a share of the total
 * and walks the entries in dictionary enumeration order, keeping a running start position.
 * AddCharacterType places a divider line at the end of every segment except the last and labels
 * the first text layout that accepts the segment. ResetElement clears labels and lines first, so
 * each update redraws from scratch.
 */
using System.Collections.Generic;
using Characters;
using UnityEngine;

public class TypeChart : MonoBehaviour
{
    TextChartLayout[] _texts;
    ChartLine[] _lines;
    [SerializeField] GameObject _baseLine;

    /// <summary>
    /// Set by Initialize. ResetElement and UpdateChart initialize on demand, so they can run before
    /// Awake.
    /// </summary>
    bool _initialize;

    void Awake()
    {
        if (!_initialize)
        {
            Initialize();
        }
    }

    void Initialize()
    {
        _initialize = true;
        // Both lookups include inactive children.
        _lines = gameObject.GetComponentsInChildren<ChartLine>(true);
        _texts = gameObject.GetComponentsInChildren<TextChartLayout>(true);
    }

    void AddCharacterType(CharacterType pCharacterType, float pCurrentProgress, float pPercentage, bool pLastOne)
    {
        // A type holding the whole total hides the base line and draws no divider.
        if (pPercentage == 1)
        {
            _baseLine.SetActive(false);
        }
        else if (!pLastOne)
        {
            _baseLine.SetActive(true);
            // Takes a line not yet in use. GetLine returns null when all lines are in use, so
            // there must be one line per divider.
            ChartLine line = GetLine();
            line.Activate(pCurrentProgress + pPercentage);
        }
            
        for (int i = 0; i < _texts.Length; i++)
        {
            if (_texts[i].IsCharacterCompatible(pPercentage, pCurrentProgress))
            {
                // The label shows the type returned by CharacterData.UpgradeType, not the type
                // itself.
                _texts[i].Initialize(CharacterData.UpgradeType(pCharacterType)); 
                break;
            }
        }
    }

    public void ResetElement()
    {
        if (!_initialize)
        {
            Initialize();
        }

        for (int i = 0; i < _texts.Length; i++)
        {
            _texts[i].ResetElement();
        }

         //Doing this to reset the lines and their content
         for (int i = 0; i != _lines.Length; ++i)
         {
             _lines[i].ResetLine();
         }
    }

    ChartLine GetLine()
    {
        for (int i = 0; i != _lines.Length; ++i)
        {
            if (!_lines[i].InUse)
            {
                return _lines[i];
            }
        }

        return null;
    }
    
    public void UpdateChart(Dictionary<CharacterType, float> pCharacters)
    {
        if (!_initialize)
        {
            Initialize();
        }

        ResetElement();

        // With an empty dictionary, both loops are skipped and only the reset remains.
        float total = 0;
        float currentProgress = 0f;
        float currentTotal = 0f;

        foreach (KeyValuePair<CharacterType, float> character in pCharacters)
        {
            total += character.Value;   
        }

        foreach (KeyValuePair<CharacterType, float> character in pCharacters)
        {
            // For example, {Common 2, Rare 1, Epic 1} gives a total of 4: Common is 0.5 from 0
            // with a divider at 0.5, Rare is 0.25 from 0.5 with a divider at 0.75, and Epic is
            // 0.25 from 0.75 and last, so it gets no divider.
            float percentage = character.Value / total; 

            // The running sum repeats the same additions in the same order as the total, so it
            // equals total exactly at the last entry and the float comparison finds it.
            currentTotal += character.Value;

            AddCharacterType(character.Key, currentProgress, percentage, currentTotal == total);

            currentProgress += percentage;
        }
    }
}
