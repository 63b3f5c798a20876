/*
 * Menu state for the hero selection screen. On entry it hides the navigation bar, loads the hero
 * component without the flag it takes, and routes the component's squad-ready and quit callbacks
 * into this state. While the state is active, character updates from GameData refresh the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using Rays;

public class HeroSelectionState : MenuState
{

    public const string STATE_NAME = "HeroSelectionState";

    public HeroSelectionState(MenusController pController) : base(pController)
    {

    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    public override void LoadState()
    {
        _screen = GameObject.FindObjectOfType<HeroSelectionScreen>();

        base.LoadState();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        GeneralMenu.Instance.HideNavigationBar();
        ((HeroSelectionScreen)_screen).HeroComponent.LoadComponenet(false);
        // OnExit removes this handler. Without that, each re-entry would add another handler, and
        // the screen would still be refreshed after the state is left.
        GameData.onCharactersUpdate += OnCharactersUpdate;
        ((HeroSelectionScreen)_screen).HeroComponent.OnSquadReady = OnSquadReady;
        ((HeroSelectionScreen)_screen).HeroComponent.OnQuitCompoenent = OnBackButtonPressed;
    }

    public override void OnExit()
    {
        GameData.onCharactersUpdate -= OnCharactersUpdate;

        base.OnExit();
    }

    public void OnCharactersUpdate()
    {
        ((HeroSelectionScreen)_screen).HeroComponent.UpdateComponent();
    }

    public void OnSquadReady(List<string> pCharacters)
    {
        // Only the first id in the list is stored as the selected character. An empty list throws
        // here, before the scene load starts.
        GameData.currentGameData.SelectedCharacterId = pCharacters[0];
        LoadingController.Instance.LoadScene("InGame", null, true);
    }
}
