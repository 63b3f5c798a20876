/*
 * A SkuButton that writes the starter kit's fixed 200 coins and 100 gems into its labels on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarterKitSkuButton : SkuButton
{
    [SerializeField]
    private Text _coinsText;

    [SerializeField]
    private Text _gemsText;

    void Awake()
    {
        _coinsText.text = 200.ToString();
        _gemsText.text = 100.ToString();
    }
}
