/*
 * Menu state for the squad screen before a run. On entry it subscribes to character updates,
 * revives the "base" character, loads the squad component and connects its ready and quit events.
 * On the first visit only, it plays a three-line tutorial conversation. When the squad is ready,
 * the first chosen character becomes the selected one and the InGame scene loads.
 */
using System.Collections.Generic;
using Rays;
using UnityEngine;
using UI.StatsInfo;
using Monetization;

public class SquadSelectionState : MenuState
{
    /// <summary>
    /// PlayerPrefs key for the tutorial; a missing key counts as the first visit (default 1).
    /// </summary>
    private const string FIRST_TIME_ENTER_KEY = "Squad_Selection_Screen_Tutorial";

    public const string STATE_NAME = "SquadSelectionState";

    public SquadSelectionState(MenusController pController)
        : base(pController)
    {

    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    public override void LoadState()
    {
        // The screen has to be found before base.LoadState runs.
        _screen = GameObject.FindObjectOfType<SquadSelectionScreen>();

        base.LoadState();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // OnExit and OnDestroy both unsubscribe, so the handler does not stay attached after the
        // state ends.
        GameData.onCharactersUpdate += OnCharacterUpdate;

        GeneralMenu.Instance.HideNavigationBar();
        GameData.currentGameData.GetCharacterAliveData("base").ReviveCharacter();
        ((SquadSelectionScreen)_screen).SquadComponent.LoadComponenet(false);
        ((SquadSelectionScreen)_screen).SquadComponent.OnSquadReady = OnSquadReady;
        ((SquadSelectionScreen)_screen).SquadComponent.OnQuitCompoenent = OnBackButtonPressed;
        
        bool isFirstTime = PlayerPrefs.GetInt(FIRST_TIME_ENTER_KEY, 1) == 1;
        if (isFirstTime)
        {
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0);

            // The talks and fidgets arrays line up by index, one fidget for each tutorial line.
            string[] talks = { "SQUAD_TUTORIAL_1", "SQUAD_TUTORIAL_2", "SQUAD_TUTORIAL_3" };
            Characters.VisualCharacter.CharacterFidgets[] fidgets = { Characters.VisualCharacter.CharacterFidgets.FidgetWave,
                                                            Characters.VisualCharacter.CharacterFidgets.FidgetJump,
                                                            Characters.VisualCharacter.CharacterFidgets.FidgetWave};
            TalkingPelratraPromptsScreen.Instance.ShowConversation(talks, true, fidgets, null);
        }
    }

    public override void OnExit()
    {
        GameData.onCharactersUpdate -= OnCharacterUpdate;
        base.OnExit();
    }

    private void OnDestroy()
    {
        GameData.onCharactersUpdate -= OnCharacterUpdate;
    }

    void OnCharacterUpdate()
    {
        ((SquadSelectionScreen)_screen).SquadComponent.UpdateComponent();
    }

    /// <summary>
    /// pCharacters must hold at least one id; only the first one is stored.
    /// </summary>
    public void OnSquadReady(List<string> pCharacters)
    {
        GameData.currentGameData.SelectedCharacterId = pCharacters[0];
        MissionsNotificationIcon.showNotification = true;
        LoadingController.Instance.LoadScene("InGame", null);
    }
}
