/*
 * Shows the shield balance in a text field. It refreshes on enable and on every inventory update
 * event, and unsubscribes on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Monetization;

public class InventoryText : MonoBehaviour
{
    [SerializeField]
    private InventoryItemType _type;

    [SerializeField]
    private Text _valueText;

    // Use this for initialization
    public void Awake()
    {
        RefreshText(_type);
    }

    public void RefreshText(InventoryItemType pType)
    {
        // The switch reads the serialized type, not the argument, so any update refreshes the
        // text. Types other than Shields leave it unchanged.
        switch (_type)
        {
            case InventoryItemType.Shields:
                _valueText.text = GameData.currentGameData.ShieldsBalance.ToString();
                break;
        }
    }

    void OnDisable()
    {
        InventoryController.Instance.OnPlayerInventoryUpdate -= RefreshText;
    }

    void OnEnable()
    {
        InventoryController.Instance.OnPlayerInventoryUpdate += RefreshText;
        RefreshText(_type);
    }
}
