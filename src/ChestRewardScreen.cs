/*
 * Runs the onboarding reward. After a one-second delay it grants coins equal to the StarterMission
 * cost plus 10 gems, shows both amounts, reveals the panel with character "rc3" on the cube and
 * starts defrosting that character. It then sets the workbench restriction flag, wires the
 * continue button and saves; pressing continue opens the workshop menu.
 */
using System.Collections;
using System.Collections.Generic;
using Characters;
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardScreen : MonoBehaviour 
{
    [SerializeField] Text _rewardTitle;
    [SerializeField] Text _chestType;
    [SerializeField] MagicCube _cube;
    [SerializeField] Button _continueButton;
    [SerializeField] GameObject _container;
	[SerializeField] Text _gemsText;
	[SerializeField] Text _coinsText;

    void Awake()
    {
        // Hidden here so nothing is visible during the delay in ShowRoutine.
        _container.SetActive(false);
    }

    public void Show()
    {
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
		yield return new WaitForSeconds(1f);
		// The StarterMission price is reused as the coin amount, so the displayed text and the
		// grant always match that cost.
		int arenaCost = Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.StarterMission);
		_coinsText.text = arenaCost.ToString();
		_gemsText.text = "10";
		Monetization.InventoryController.Instance.UpdateInventory(arenaCost, Monetization.InventoryItemType.Coins, "Coins Onboarding Bonification", "Coins Onboarding Bonification", false);
		Monetization.InventoryController.Instance.UpdateInventory(10, Monetization.InventoryItemType.Gems, "Gems Onboarding Bonification", "Gems Onboarding Bonification", false);
		_container.SetActive(true);
        CharacterData reward = CharactersDataSet.Instance.GetCharacter("rc3");
		Monetization.InventoryController.Instance.StartDefrostingCharacter(reward.id);
        _cube.UpdateCube(reward);
        PlayerPrefs.SetInt("WORKBENCH_RESTRICTION_KEY", 1);
        // Removed before it is added, so calling Show twice still registers the continue handler once.
        _continueButton.onClick.RemoveListener(OnContinueButtonPressed);
        _continueButton.onClick.AddListener(OnContinueButtonPressed);
        // Saving comes last, after the grants, the defrost start and the PlayerPrefs flag.
        SaveLoadManager.Save(true);
    }

    void OnContinueButtonPressed()
    {
        // With no MenusController present, the press does nothing.
        if (MenusController.Instance != null)
        {
            // Set before the menu change is requested.
            WorkShopMenuState.EnterToLatest = true;
            MenusController.Instance.ChangeToMenus("WorkShopMenuState");
        }

    }
}
