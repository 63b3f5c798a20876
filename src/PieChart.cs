/*
 * Tallies the characters placed into a merge by color and by rarity type. The color tallies are
 * drawn as pie wedges and the type tallies are passed to a TypeChart. AddItem and RemoveItem
 * adjust the counts and redraw. ExecuteMerge then draws a weighted random type and color from the
 * same counts and picks a matching character from CharactersDataSet.
 */
using Rays;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PieChart : MonoBehaviour
{
    [SerializeField] private Image[] _availableWedges;
    [SerializeField] private TypeChart _typeChart;

    /// <summary>
    /// Counts are kept as floats so MakeGraph can divide them directly; a key exists only while its
    /// count is above zero.
    /// </summary>
    Dictionary<Characters.CharacterColor, float> _colorCharacters = new Dictionary<Characters.CharacterColor, float>();
    Dictionary<Characters.CharacterType, float> _typeCharacters = new Dictionary<Characters.CharacterType, float>();

    public void ResetChart()
    {
        _colorCharacters.Clear();
        _typeCharacters.Clear();
        _typeChart.ResetElement();
    }

    public void AddItem(Characters.CharacterData pData)
    {
        if (_colorCharacters.ContainsKey(pData.colorType))
        {
            _colorCharacters[pData.colorType]++;
        }
        else
        {
            _colorCharacters.Add(pData.colorType, 1);
        }

        if (_typeCharacters.ContainsKey(pData.characterType))
        {
            _typeCharacters[pData.characterType]++;
        }
        else
        {
            _typeCharacters.Add(pData.characterType, 1);
        }

        MakeGraph();
    }

    /// <summary>
    /// Removing a character whose keys are absent changes nothing. A count that reaches zero drops
    /// its key, so no empty wedge is drawn and the winner methods cannot pick it.
    /// </summary>
    public void RemoveItem(Characters.CharacterData pData)
    {
        if (_colorCharacters.ContainsKey(pData.colorType))
        {
            _colorCharacters[pData.colorType]--;
            if (_colorCharacters[pData.colorType] == 0)
            {
                _colorCharacters.Remove(pData.colorType);
            }
        }


        if (_typeCharacters.ContainsKey(pData.characterType))
        {
            _typeCharacters[pData.characterType]--;
            if (_typeCharacters[pData.characterType] == 0)
            {
                _typeCharacters.Remove(pData.characterType);
            }
        }

        MakeGraph();
    }

    /// <summary>
    /// Draws one wedge per color in dictionary order, each filled to its share and rotated to start
    /// where the previous wedge ended, going clockwise. For example, Red 2, Blue 1 and Green 1 give
    /// a total of 4, fills of 0.5, 0.25 and 0.25, and start angles of 0, -180 and -270 degrees.
    /// There must be at least as many wedge images as distinct colors.
    /// </summary>
    public void MakeGraph()
    {
        float total = 0;
        int forCounter = 0;
        float accumulatedAngle = 0;

        ResetWedges();
        foreach (KeyValuePair<Characters.CharacterColor, float> kvp in _colorCharacters)
        {
            total += kvp.Value;
        }
        foreach (KeyValuePair<Characters.CharacterColor, float> kvp in _colorCharacters)
        {
            Image wedge = _availableWedges[forCounter];
            wedge.gameObject.SetActive(true);
            wedge.color = GetColor(kvp.Key.ToString());
            wedge.fillAmount = kvp.Value / total;
            wedge.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (accumulatedAngle)));
            accumulatedAngle -= wedge.fillAmount * 360;
            forCounter++;
        }
        _typeChart.UpdateChart(_typeCharacters);
    }

    private void ResetWedges()
    {
        for (int i = 0; i != _availableWedges.Length; i++)
        {
            _availableWedges[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Matches on the enum name as text; any color other than Green, Red or Blue is drawn white.
    /// </summary>
    private Color GetColor(string pColor)
    {
        if (pColor == "Green") return Color.green;
        else if (pColor == "Red") return Color.red;
        else if (pColor == "Blue") return Color.blue;

        return Color.white;
    }

    /// <summary>
    /// Weighted draw: each color appears in the list once per counted character, so Red 2 and Blue
    /// 1 gives Red two chances in three. At least one item must have been added, because an empty
    /// list cannot be indexed.
    /// </summary>
    public Characters.CharacterColor GetColorWinner()
    {
        List<Characters.CharacterColor> _winningList = new List<Characters.CharacterColor>();
        foreach (KeyValuePair<Characters.CharacterColor, float> kvp in _colorCharacters)
        {
            for (int i = 0; i != kvp.Value; i++)
            {
                _winningList.Add(kvp.Key);
            }
        }

        return _winningList[Random.Range(0, _winningList.Count)];
    }

    public Characters.CharacterType GetTypeWinner()
    {
        List<Characters.CharacterType> _winningList = new List<Characters.CharacterType>();
        foreach (KeyValuePair<Characters.CharacterType, float> kvp in _typeCharacters)
        {
            for (int i = 0; i != kvp.Value; i++)
            {
                _winningList.Add(kvp.Key);
            }
        }

        // The drawn type is passed through UpgradeType before being returned, using the same count
        // weighting as the color draw.
        return Characters.CharacterData.UpgradeType(_winningList[Random.Range(0, _winningList.Count)]);
    }
    /// <summary>
    /// Type and color are drawn independently, then any character matching both is chosen
    /// uniformly, whether locked or not. With no match, an error is logged and null is returned,
    /// which callers must handle.
    /// </summary>
    public Characters.CharacterData ExecuteMerge()
    {
        Characters.CharacterType _winningType = GetTypeWinner();
        Characters.CharacterColor _winningColor = GetColorWinner();

        List<Characters.CharacterData> _possibleData = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All,
                                                                                                CharactersDataSet.GetFilterFromCharacterType(_winningType),
                                                                                                _winningColor);
        if (_possibleData.Count > 0)
        {
            return _possibleData[Random.Range(0, _possibleData.Count)];
        }
        else
        {
            Debug.LogError("Merge throw no result");
        }
        return null;
    }
}
