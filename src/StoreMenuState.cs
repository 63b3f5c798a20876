/*
 * Menu state for the store screen: on entry it shows the HUD and selects the "Store" panel, and
 * Back returns to the main menu.
 */
using Rays;
using UnityEngine;

public class StoreMenuState : MenuState
{
    public const string STATE_NAME = "StoreMenuState";

    public StoreMenuState(MenusController pController)
        : base(pController)
    {

    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    /// <summary>
    /// Finds the StoreScreen before the base setup runs.
    /// </summary>
    public override void LoadState()
    {
        _screen = GameObject.FindObjectOfType<StoreScreen>();

        base.LoadState();
    }

    public override void OnEnter()
    {
        GeneralMenu.Instance.HudParent.SetActive(true);
        GeneralMenu.Instance.OnPanelSelected("Store");
        base.OnEnter();
    }

    protected override void OnBackButtonPressed()
    {
        _parentMachine.ChangeState(MainMenuState.STATE_NAME);
    }
}
