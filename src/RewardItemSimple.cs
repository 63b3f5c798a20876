/*
 * Turns on a coin or gem reward entry with its label, sprite and quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemSimple : MonoBehaviour
{
    [SerializeField]
    private Text _rewardName;
    [SerializeField]
    private Text _rewardQuantity;
    [SerializeField]
    private Image _rewardImage;
    [SerializeField]
    private Sprite _coinsImage;
    [SerializeField]
    private Sprite _gemsImage;

    public void Activate(Characters.PrizeType pType, int pQuantity)
    {
        gameObject.SetActive(true);
        // Any other prize type keeps the previous name and sprite, but the quantity is still
        // written.
        if(pType == Characters.PrizeType.Coins)
        {
            _rewardName.text = "Coins";
            _rewardImage.sprite = _coinsImage;
        }
        else if (pType == Characters.PrizeType.Gems)
        {
            _rewardName.text = "Gems";
            _rewardImage.sprite = _gemsImage;
        }
        _rewardQuantity.text = pQuantity.ToString();
    }
}
