/*
 * Grants a fixed gem award when the attached button is clicked: it plays the gem purchase sound,
 * shows a localized confirmation popup, adds the award to the gem balance and then saves the game.
 */
using UnityEngine;
using UnityEngine.UI;
using Monetization;

public class GemsPurchaseButton : MonoBehaviour
{
    [SerializeField]
    private int _award;
	// Use this for initialization
	void Start () {

        this.GetComponent<Button>().onClick.AddListener(OnPurchaseButtonPressed);
	}
	
    public void OnPurchaseButtonPressed()
    {
        // Audio
        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PurchaseGems, false);
        // Notification
        string lTxt = LocalizationManager.Instance.GetTranslation("GEM_PACKAGE_PURCHASE");
        NotificationPopup.Instance.ShowOkPopUp(lTxt, NotificationImageType.Gems);
        // Inventory
        InventoryController.Instance.UpdateInventory(_award, InventoryItemType.Gems, "Gems Purchase", "Gems purchase", true);        
        // Saving right after the inventory update stores the new balance at once.
        SaveLoadManager.Save();
    }
}
