/*
 * Runs the missions screen as a menu state. LoadState hooks the mission selector's back and
 * selection callbacks, and OnEnter shows the selector with the navigation bar hidden.
 * OnEnterCompleted either auto-clicks or hints one mission loader, depending on public static
 * flags set before entry. Choosing a mission ends onboarding, records the game mode, and then
 * either launches the starter mission straight into the game scene or moves on to squad selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Rays;
using Monetization;
using Characters;

public class MissionsMenuState : MenuState
{
    public const string STATE_NAME = "MissionsMenuState";

    private CharacterData _selectedCharacterData;
    private GameMode _selectedMissionType;

    /// <summary>
    /// When true at entry completion, the loader matching gameModeToClick is clicked once and the
    /// flag cleared.
    /// </summary>
    public static bool autoClickMission = false;
    /// <summary>
    /// When true at entry completion and onboarding is complete, the matching loader is hinted and
    /// the flag cleared.
    /// </summary>
    public static bool firstTimeUnlockingAMission = false;
    /// <summary>
    /// Read by both flags above; any mode other than the four mission modes makes neither branch
    /// act.
    /// </summary>
    public static GameMode gameModeToClick;


    #region CONSTRUCTORS
    public MissionsMenuState(MenusController pController) : base(pController)
	{
	}

    public override void LoadState()
    {
        // Delegates are assigned rather than added, so calling LoadState again replaces them
        // instead of stacking.
        _screen = UnityEngine.Object.FindObjectOfType<MissionsScreen>();

        ((MissionsScreen)_screen).MissionSelector.OnBackButtonPressed = OnBackButtonPressed;
        ((MissionsScreen)_screen).MissionSelector.OnGameModeSelected = OnMissionButtonPressed;

        base.LoadState();
    }

	#endregion

	/*************************/
	/*  ABSTRACT  METHODS    */
	/*************************/

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    public override void OnExecute()
    {
        base.OnExecute();
    }

    public override void OnEnter()
    {
        ((MissionsScreen)_screen).MissionSelector.Show();

        GeneralMenu.Instance.HideNavigationBar();
        GeneralMenu.Instance.HudParent.SetActive(true);

        // During the initial onboarding sequence, the starter button is hinted on every entry.
        if(GameData.triggerInitialOnBoardingSequence)
        {
            HintComponent.ActivateObjectHinting(((MissionsScreen)_screen).StarterButton);
        }

        base.OnEnter();
    }

    public override void OnEnterCompleted()
    {
        // Auto-click takes priority; when both flags are true, firstTimeUnlockingAMission stays
        // set for a later entry.
        if(autoClickMission)
        {
            autoClickMission = false;

            if(gameModeToClick == GameMode.MissionStarter)
            {
                ((MissionsScreen)_screen).MissionSelector.StarterMissionLoader.AutoClick();
            }
            else if(gameModeToClick == GameMode.MissionEasy)
            {
                ((MissionsScreen)_screen).MissionSelector.EasyMissionLoader.AutoClick();
            }
            else if(gameModeToClick == GameMode.MissionMedium)
            {
               ((MissionsScreen)_screen).MissionSelector.MidMissionLoader.AutoClick();
            }
            else if(gameModeToClick == GameMode.MissionHard)
            {
                ((MissionsScreen)_screen).MissionSelector.HardMissionLoader.AutoClick();
            }
        }
        else if(firstTimeUnlockingAMission && GameData.currentGameData.IsOnboardingSequenceComplete())
        {
            // The starter mode hints the screen's StarterButton, while the other modes hint their
            // loader's GameObject.
            if(gameModeToClick == GameMode.MissionStarter)
            {
                HintComponent.ActivateObjectHinting(((MissionsScreen)_screen).StarterButton);
            }
            else if(gameModeToClick == GameMode.MissionEasy)
            {
                HintComponent.ActivateObjectHinting(((MissionsScreen)_screen).MissionSelector.EasyMissionLoader.gameObject);
            }
            else if(gameModeToClick == GameMode.MissionMedium)
            {
                HintComponent.ActivateObjectHinting(((MissionsScreen)_screen).MissionSelector.MidMissionLoader.gameObject);
            }
            else if(gameModeToClick == GameMode.MissionHard)
            {
                HintComponent.ActivateObjectHinting(((MissionsScreen)_screen).MissionSelector.HardMissionLoader.gameObject);
            }

            firstTimeUnlockingAMission = false;
        }

        base.OnEnterCompleted();
    }

    public void OnMissionButtonPressed(GameMode pMode)
    {
        // Onboarding ends whichever mode is chosen, and the mode is set before branching so it is
        // already in place when the game scene or squad selection starts.
        GameData.triggerInitialOnBoardingSequence = false;
        GameData.currentGameData.CompleteOnboardingSequence();

        GameManager.currentGameMode = pMode;

        // The starter mission drops rented characters, selects "base", loads the game directly and
        // raises the missions notification icon, which MainMenuState clears when Missions is
        // pressed.
        if(pMode == GameMode.MissionStarter)
        {
            GameData.currentGameData.ClearRentedCharacters();
            GameData.currentGameData.SelectedCharacterId = "base";
            LoadingController.Instance.LoadScene("InGame", null, pShowChallenges: true);
            MissionsNotificationIcon.showNotification = true;
        }
        else
        {
            MenusController.Instance.ChangeState("SquadSelectionState");
        }
    }

    /// <summary>
    /// Always returns to the main menu rather than to the recorded back state.
    /// </summary>
    protected override void OnBackButtonPressed()
	{
		MenusController.Instance.ChangeState(MainMenuState.STATE_NAME);
	}
}
