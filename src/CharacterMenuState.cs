/*
 * Drives the characters screen, switching between choosing the selected character and feeding
 * picks into a merging panel. LoadState must run before OnEnter: it finds the CharactersScreen,
 * takes its tree grid and hooks the grid's selection callback to OnCharacterSelected. OnEnter
 * shows a tutorial on the first visit, resets the panels and grid, and refreshes the screen from
 * the saved selected character. Because FORCE_MERGE_MODE starts true, it then switches straight
 * into merging and pushes pending auto-add ids through the grid. The private screen state decides
 * what a grid pick does, and UpdatePanels copies that state onto the panel and the grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Rays;
using Characters;
using MOVETOBACKEND;

public class CharacterMenuState : MenuState
{
    public const string STATE_NAME = "CharacterMenuState";

    /// <summary>
    /// PlayerPrefs key whose default of 1 means the menu has not been entered yet. OnEnter sets it
    /// to 0 on the first visit.
    /// </summary>
    public const String FIRST_TIME_ENTER_KEY = "FirstTimeEnterMergeMenuFlag";

	// Members
	private TreeCharactersGrid _treeGrid;
	private CharacterData _selectedCharacterData;
    private GameMode _selectedMissionType;
    /// <summary>
    /// OnCharacterSelected uses this to route grid picks, and UpdatePanels uses it to set the
    /// panels. OnEnter and both merge-end handlers set it back to Selecting.
    /// </summary>
    private CurrentScreenState _curremtScreenState;
    /// <summary>
    /// Because this is static and public, it applies to every instance. When true, OnEnter ends in
    /// merge mode and hides the cancel-merge button.
    /// </summary>
    public static bool FORCE_MERGE_MODE = true;
    /// <summary>
    /// Set from elsewhere before entering this state; OnEnter clears it and feeds each non-empty
    /// AutoAddPelratraID into the grid once.
    /// </summary>
    public static bool AutoAddPelratra;
    public static string AutoAddPelratraID0 = string.Empty;
    public static string AutoAddPelratraID1 = string.Empty;
    public static string AutoAddPelratraID2 = string.Empty;
    public static string AutoAddPelratraID3 = string.Empty;
    private enum CurrentScreenState
    {
        Selecting,
        Merging
    }

    // Constructors
    public CharacterMenuState (MenusController pController) : base(pController) { }

    public override string GetStateName ()
    {
        return STATE_NAME;
    }

    // Public Methods
    public override void LoadState ()
    {
        // Looks up the screen in the loaded scene. Every later cast to CharactersScreen depends on
        // this lookup finding one.
        _screen = GameObject.FindObjectOfType<CharactersScreen>() as CubitosScreen;
        _treeGrid = ((CharactersScreen)_screen).TreeCharactersView;
        _treeGrid.OnCharacterSelected = OnCharacterSelected;
        _treeGrid.DisableSelection = false;

        ((CharactersScreen)_screen).MergingPanel.SetParentReference(this);
        
        base.LoadState();
    }

    protected void OnPlayButtonPressed()
    {
        AudioManager.Instance.PlayAudio(AudioTracks.SelectCharacterButton, false);
        _parentMachine.ChangeState( MainMenuState.STATE_NAME );
    }

    protected void OnMergeButtonPressed()
    {
        _curremtScreenState = CurrentScreenState.Merging;
        ((CharactersScreen)_screen).MergingPanel.Initialize(_selectedCharacterData, _treeGrid);
        UpdatePanels();
    }

    protected void MergeModeConfiguration()
    {
        _curremtScreenState = CurrentScreenState.Merging;
        ((CharactersScreen)_screen).MergingPanel.Initialize(_treeGrid);
        UpdatePanels();
    }

    /// <summary>
    /// Uses the same steps as the cancel handler: return to Selecting, make the grid selectable and
    /// take it out of merge mode, then reload the grid data.
    /// </summary>
    public void OnMergeCompleted()
    {
        _curremtScreenState = CurrentScreenState.Selecting;
        _treeGrid.DisableSelection = false;
        _treeGrid.MergeMode = false;
        _treeGrid.LoadData();
        UpdatePanels();
    }

    protected void OnMergeCancelButtonPressed()
    {
        _curremtScreenState = CurrentScreenState.Selecting;
        _treeGrid.DisableSelection = false;
        _treeGrid.MergeMode = false;
        _treeGrid.LoadData();
        UpdatePanels();
    }

    /// <summary>
    /// Hides the merging panel first and shows it again only in Merging. One call therefore leaves
    /// the panel and the grid's MergeMode consistent with the screen state.
    /// </summary>
    protected void UpdatePanels()
    {
        ((CharactersScreen)_screen).MergingPanel.gameObject.SetActive(false);

        if (_curremtScreenState == CurrentScreenState.Merging)
        {
            ((CharactersScreen)_screen).MergingPanel.gameObject.SetActive(true);
            _treeGrid.MergeMode = true;
        }
        else if( _curremtScreenState == CurrentScreenState.Selecting)
        {
            _treeGrid.MergeMode = false;
        }
    }

    protected void OnOptionsButtonPressed()
    {
        _parentMachine.ChangeState( OptionsMenuState.STATE_NAME );
    }

    /// <summary>
    /// With no saved value, the default of 1 counts as a first visit, so this returns false until
    /// OnEnter has stored 0.
    /// </summary>
    public static bool DidPlayerAlreadyEnterOnce()
    {
        var firstTimeEnter = PlayerPrefs.GetInt(FIRST_TIME_ENTER_KEY, 1) == 1;
        return !firstTimeEnter;
    }

    public override void OnEnter ()
    {
        var firstTimeEnter = PlayerPrefs.GetInt(FIRST_TIME_ENTER_KEY, 1) == 1;

        //Check if it is the first time the player enter the merge menu
        if(firstTimeEnter)
        {
            // The flag is stored before the conversation is shown, so later entries skip the
            // tutorial however the conversation ends.
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0);

            string[] dialogueText = {"MERGE_TUTORIAL_1", "MERGE_TUTORIAL_2", "MERGE_TUTORIAL_3", "MERGE_TUTORIAL_4"};
            // There is one fidget per dialogue line, matched index for index with dialogueText.
            VisualCharacter.CharacterFidgets[] fidgets = {VisualCharacter.CharacterFidgets.None,
                                                         VisualCharacter.CharacterFidgets.FidgetJump,
                                                         VisualCharacter.CharacterFidgets.None,
                                                         VisualCharacter.CharacterFidgets.FidgetWave };

            TalkingPelratraPromptsScreen.Instance.ShowConversation(dialogueText, true, fidgets);
        }

        GeneralMenu.Instance.OnPanelSelected("Characters");

        // Resets to Selecting and rebuilds the panels on every entry, so merge state from an
        // earlier visit does not carry over before the forced merge mode below.
        _curremtScreenState = CurrentScreenState.Selecting;
        ((CharactersScreen)_screen).MergingPanel.ResetPanels();

        _treeGrid.DisableSelection = false;

        UpdatePanels();

        _treeGrid.LoadData();
        _selectedCharacterData = GameData.currentGameData.SelectedCharacter;

        RefreshScreen();

        base.OnEnter ();

        if (FORCE_MERGE_MODE)
        {
            MergeModeConfiguration();
            ((CharactersScreen)_screen).HideCancelMergeButton();
        }

        if (AutoAddPelratra)
        {
            // The flag is cleared before the ids are applied. The id fields are not reset here, so
            // a later true flag replays whatever ids they still hold. Each id goes through
            // OnCharacterSelectedButtonPressed as if the player pressed it, and an empty string
            // skips that slot.
            AutoAddPelratra = false;

            var charId = AutoAddPelratraID0;
            if (charId != string.Empty)
            {
                CharacterData data = CharactersDataSet.Instance.GetCharacter(charId);
                _treeGrid.OnCharacterSelectedButtonPressed(data);
            }

            charId = AutoAddPelratraID1;
            if (charId != string.Empty)
            {
                CharacterData data = CharactersDataSet.Instance.GetCharacter(charId);
                _treeGrid.OnCharacterSelectedButtonPressed(data);
            }

            charId = AutoAddPelratraID2;
            if (charId != string.Empty)
            {
                CharacterData data = CharactersDataSet.Instance.GetCharacter(charId);
                _treeGrid.OnCharacterSelectedButtonPressed(data);
            }

            charId = AutoAddPelratraID3;
            if (charId != string.Empty)
            {
                CharacterData data = CharactersDataSet.Instance.GetCharacter(charId);
                _treeGrid.OnCharacterSelectedButtonPressed(data);
            }
        }
    }

    public override void OnExit ()
    {
        // Runs SaveLoadManager.Save on every exit from this state, before the base exit logic.
        SaveLoadManager.Save();
        base.OnExit ();
    }

    // Private Methods
    private void RefreshScreen()
    {
        UpdateCharacter();
        
        // Reads the rarity from GameData's selected character and maps it to a mission mode. Base
        // gives MissionStarter, Common gives MissionEasy, Rare gives MissionMedium, and Epic,
        // Legendary and Master all give MissionHard. A type not listed keeps the previous
        // _selectedMissionType.
        switch (GameData.currentGameData.SelectedCharacter.characterType)
        {
            case CharacterType.Base:
                _selectedMissionType = GameMode.MissionStarter;
                break;
            case CharacterType.Common:
                _selectedMissionType = GameMode.MissionEasy;
                break;
            case CharacterType.Rare:
                _selectedMissionType = GameMode.MissionMedium;
                break;
            case CharacterType.Epic:
                _selectedMissionType = GameMode.MissionHard;
                break;
            case CharacterType.Legendary:
                _selectedMissionType = GameMode.MissionHard;
                break;
            case CharacterType.Master:
                _selectedMissionType = GameMode.MissionHard;
                break;
        }
        
        ((CharactersScreen)_screen).UpdateScreen( _selectedMissionType , _selectedCharacterData);
    }

    private void OnCharacterSelected(CharacterData pData)
    {
        // In Selecting, the pick is saved as the selection by id and the screen refreshes. In
        // Merging, the pick only goes to the merging panel and the selection stays as it was.
        if (_curremtScreenState == CurrentScreenState.Selecting)
        {
            GameData.currentGameData.SelectedCharacterId = pData.id;
            _selectedCharacterData = pData;
            RefreshScreen();
        }
        else
        {
            ((CharactersScreen)_screen).MergingPanel.AddCharacter(pData);
        }
    }

    protected void CraftKey()
    {
        MenusController.Instance.ChangeState("WorkShopMenuState");   
    }

    protected void UpdateCharacter()
    {
    }

    protected override void OnBackButtonPressed()
    {
        _parentMachine.ChangeState(MainMenuState.STATE_NAME);
    }
}
