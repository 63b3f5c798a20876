/*
 * Recolors the background, square, grid and score text from a list of themes. UpdateWithScore
 * moves to the next theme, cycling through the list, each time it is called with a score that is a
 * multiple of 5, and ResetColorProgression goes back to the first theme.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class ColorTheme
{
    public int scoreToActivate;
    public Color gridColor;
    public Color backgroundColor;
    public Color gameplaySquareColor;
    public Color scoreTextColor = Color.white;
}

public class ColorProgression : MonoBehaviour
{
    public List<ColorTheme> themes;

    public Image background;
    public Image square;
    public Image grid;
    public Text score;

    private const float INTERVAL_CHANGE = 5f;

    private int _currentIndex = 0;

    public void UpdateWithScore(float pScore)
    {
        // Float modulo: 10 gives 0 and applies a theme, 12 gives 2 and does nothing. With three
        // themes, scores 0, 5, 10 and 15 apply themes 0, 1, 2 and 0.
        if (pScore % INTERVAL_CHANGE == 0)
        {
            background.color = themes[_currentIndex % themes.Count].backgroundColor;
            square.color = themes[_currentIndex % themes.Count].gameplaySquareColor;
            grid.color = themes[_currentIndex % themes.Count].gridColor;
            score.color = themes[_currentIndex % themes.Count].scoreTextColor;

            // The score text is set to the player's score.
            score.text = pScore.ToString();

            _currentIndex++;
        }
    }

    /// <summary>
    /// Restores the colors of theme 0 but leaves the score text as it was. Since the index is 0,
    /// the next multiple of 5 applies theme 0 again.
    /// </summary>
    public void ResetColorProgression()
    {
        _currentIndex = 0;

        background.color = themes[0].backgroundColor;
        square.color = themes[0].gameplaySquareColor;
        grid.color = themes[0].gridColor;
        score.color = themes[0].scoreTextColor;
    }
}
