/*
 * Shows a badge sprite chosen by game mode from an inspector array.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;

[RequireComponent(typeof(Image))]
public class MissionFillBadge : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;

    [SerializeField] private Image _badgeImage;

	// Use this for initialization
	void Awake () {
        _badgeImage = GetComponent<Image>();
    }
	
	public void Init(GameMode pMode)
    {
        // The mode's integer value is the index, so _sprites must follow the enum's order.
        _badgeImage.sprite = _sprites[(int)pMode];
    }
}
