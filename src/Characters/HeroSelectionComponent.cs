using System;
using System.Collections.Generic;
using System.Linq;
using Rays;
using UnityEngine;
using UnityEngine.UI;

namespace Characters
{
    /// <summary>
    /// Class HeroSelectionComponent.
    /// </summary>
    public class HeroSelectionComponent : MonoBehaviour
    {
        /// <summary>
        /// The grid
        /// </summary>
        [SerializeField]
        protected CharactersGrid _grid;

        /// <summary>
        /// The selected characters
        /// </summary>
        protected List<string> _selectedCharacters;

        /// <summary>
        /// The on squad ready
        /// </summary>
        public Action<List<string>> _onSquadReady;

        /// <summary>
        /// The squad ready button
        /// </summary>
        [SerializeField]
        protected Button _squadReadyButton;

        /// <summary>
        /// The character loader
        /// </summary>
        [SerializeField]
        protected CharacterLoader _characterLoader;

        /// <summary>
        /// The revive character loader
        /// </summary>
        [SerializeField]
        protected CharacterLoader _reviveCharacterLoader;

        /// <summary>
        /// The layouts
        /// </summary>
        [SerializeField]
        protected SquadComponentLayout[] _layouts;

        /// <summary>
        /// The revive component
        /// </summary>
        [SerializeField]
        protected ReviveComponent _reviveComponent;

        /// <summary>
        /// The platform
        /// </summary>
        [SerializeField]
        protected GameModeVisualObject _platform;

        /// <summary>
        /// The center position
        /// </summary>
        private Vector3 _centerPosition = new Vector3(0f,-0.924f,1.39f);

        /// <summary>
        /// The offset position
        /// </summary>
        private Vector3 _offsetPosition = new Vector3(0, -0.924f, 1.39f);

        /// <summary>
        /// The coin buttons
        /// </summary>
        [SerializeField]
        private CoinTreeButton[] _coinButtons;

        /// <summary>
        /// The status refreshers
        /// </summary>
        [SerializeField]
        private UIStatusRefresher[] _statusRefreshers;

        /// <summary>
        /// The character base position
        /// </summary>
        private Vector3 _characterBasePosition;

        /// <summary>
        /// The selected squad button
        /// </summary>
        private SquadSlotButton _selectedSquadButton;

        /// <summary>
        /// The current state
        /// </summary>
        private SquadComponentState _currentState;

        /// <summary>
        /// The revive popup
        /// </summary>
        [SerializeField]
        protected GameObject _revivePopup;

        /// <summary>
        /// The close revive popup
        /// </summary>
        [SerializeField]
        protected Button _closeRevivePopup;

        /// <summary>
        /// The skip show revive
        /// </summary>
        private bool _skipShowRevive;

        /// <summary>
        /// The selected data
        /// </summary>
        private CharacterData _selectedData;

        /// <summary>
        /// The ingame option
        /// </summary>
        [SerializeField]
        protected GameObject _ingameOption;

        /// <summary>
        /// The home option
        /// </summary>
        [SerializeField]
        protected GameObject _homeOption;

        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        public SquadComponentState CurrentState { get { return _currentState; } }

        /// <summary>
        /// Sets the on squad ready.
        /// </summary>
        /// <value>The on squad ready.</value>
        public Action<List<string>> OnSquadReady { set { _onSquadReady = value; } }

        /// <summary>
        /// Updates the component.
        /// </summary>
        public void UpdateComponent()
        {
            _grid.UpdateCharactersState();
        }

        /// <summary>
        /// Loads the componenet.
        /// </summary>
        /// <param name="pIsIngame">if set to <c>true</c> [p is ingame].</param>
        public void LoadComponenet(bool pIsIngame)
        {
            // Revived ids from an earlier visit are cleared so this session starts with none
            // recorded.
            GameManager.RecentlyRevivedIds.Clear();
            UpdateBackButton(pIsIngame);
            _reviveComponent.IsComponentActive = false;
            // Only unlocked heroes go into the grid, so every later selection refers to an owned
            // hero.
            _grid.LoadCharacters(CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, TypeFilter.All, ColorFilter.All));
            RefreshCoinStatus();
            RefreshRefreshers();
            // The listener is removed before it is added, so loading the component several times
            // still leaves one close handler.
            _closeRevivePopup.onClick.RemoveListener(HideRevivePopup);
            _closeRevivePopup.onClick.AddListener(HideRevivePopup);
            _grid.OnCharacterSelected = OnCharacterSelected;
            // All play listeners are cleared before the single play handler is added, so each
            // press fires it once.
            _squadReadyButton.onClick.RemoveAllListeners();
            _squadReadyButton.onClick.AddListener(OnPlayButtonPressed);
            bool characterChecker = false;
            //If we have selected a character already, try to select this one.
            if (_selectedData != null)
            {
                // Selection is tried in order: the hero picked last time, then the saved hero,
                // then the first card. SelectOption returns false when the id is not in the grid.
                characterChecker = _grid.SelectOption(_selectedData.id);
            }
            // The popup is hidden after the first selection attempt, so a revive popup opened by
            // reselecting a defeated hero is closed again.
            HideRevivePopup();
            //Then try to select the current one in the game data.
            if (!characterChecker)
            {
                // Picking the saved hero on load must not open the revive popup by itself.
                // OnCharacterSelected clears this flag again.
                _skipShowRevive = true;
                characterChecker = _grid.SelectOption(GameData.currentGameData.SelectedCharacterId);
            }
            //Finally select the card with the highest level.
            if (!characterChecker)
            {
                // Runs only when neither the previous nor the saved hero could be selected, so
                // some hero is always selected.
                _grid.SelectFirstOption();
            }
        }

        /// <summary>
        /// Called when [character selected].
        /// </summary>
        /// <param name="pData">The p data.</param>
        private void OnCharacterSelected(CharacterData pData)
        {
            _selectedData = pData;
            // Only a living hero becomes the saved selection. A defeated hero is shown but leaves
            // SelectedCharacterId unchanged.
            if (GameData.currentGameData.GetCharacterAliveData(pData.id).IsAlive)
            {
                _characterLoader.LoadCharacterAsync(pData.id, CharacterLoader.CameraLayout.ScoreCard);
                UpdateLayout(SquadComponentState.Initial);
                GameData.currentGameData.SelectedCharacterId = pData.id;
                _characterLoader.Pivot.localPosition = _centerPosition;
                _reviveComponent.DisableRevive();
            }
            else
            {
                // The Worried face and the Defeated animation, played once loading succeeds, mark
                // the hero as needing a revive.
                _characterLoader.LoadCharacterAsync(_selectedData.id, CharacterLoader.CameraLayout.ScoreCard, OnDefeatedCharacterLoaded, FaceType.Worried);
                if (!_skipShowRevive)
                {
                    ShowRevivePopup();
                }
            }
            // The skip flag lasts for one selection only, so a later tap on a defeated hero shows
            // the popup again.
            _skipShowRevive = false;
            UpdatePlayStatus();
        }

        /// <summary>
        /// Hides the revive popup.
        /// </summary>
        public void HideRevivePopup()
        {
            // This runs even when the popup is already hidden, because LoadComponenet calls it on
            // every load.
            BackButtonHandler.Instance.RestoreOldCallback();
            _revivePopup.SetActive(false);
        }

        /// <summary>
        /// Shows the revive popup.
        /// </summary>
        public void ShowRevivePopup()
        {
            // Guarding on activeSelf stops a second back-button callback from being stacked and
            // the revive component from being initialised twice.
            if (!_revivePopup.activeSelf)
            {
                _revivePopup.SetActive(true);
                _reviveComponent.Initialize(_reviveCharacterLoader, _selectedData, OnCharacterRevived);
                // While the popup is open, the back button closes the popup rather than running
                // the screen's own back action.
                BackButtonHandler.Instance.AssignCallback(HideRevivePopup, true);
            }
        }

        /// <summary>
        /// Called when [defeated character loaded].
        /// </summary>
        /// <param name="pResult">if set to <c>true</c> [p result].</param>
        private void OnDefeatedCharacterLoaded(bool pResult)
        {
            // The animation is played only if loading succeeded, because the animation controller
            // is used only after a successful load.
            if (pResult)
            {
                _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Defeated);
            }
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <param name="pData">The p data.</param>
        /// <returns>GameMode.</returns>
        private GameMode GetGameMode(CharacterData pData)
        {
            // Base maps to the starter mission, Epic, Legendary and Master share the hard mission,
            // and any other type falls back to Endless.
            switch (pData.characterType)
            {
                case CharacterType.Base:
                    return GameMode.MissionStarter;
                case CharacterType.Common:
                    return GameMode.MissionEasy;
                case CharacterType.Rare:
                    return GameMode.MissionMedium;
                case CharacterType.Epic:
                case CharacterType.Legendary:
                case CharacterType.Master:
                    return GameMode.MissionHard;
            }
            return GameMode.Endless;
        }

        /// <summary>
        /// Updates the state of the play.
        /// </summary>
        private void UpdatePlayStatus()
        {
            
        }

        /// <summary>
        /// Called when [character revived].
        /// </summary>
        /// <param name="pData">The p data.</param>
        private void OnCharacterRevived(CharacterData pData)
        {
            // The revived hero is placed at the centre position, the same one a living hero gets
            // when selected.
            _characterLoader.Pivot.localPosition = _centerPosition;
            UpdateLayout(SquadComponentState.Adding);
            UpdatePlayStatus();
            HideRevivePopup();
            _characterLoader.CharacterAnimationController.ResetCharacter();
            _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Unlocked);
            _characterLoader.GetVisualCharacter().SetFace(FaceType.Happy);
        }

        /// <summary>
        /// Called when [play button pressed].
        /// </summary>
        public void OnPlayButtonPressed()
        {
            // Only a living hero fills squad slot 0 and is passed on as a one-element list. A
            // defeated hero opens the revive popup, and with no selection nothing happens.
            if (_selectedData!=null && GameData.currentGameData.GetCharacterAliveData(_selectedData.id).IsAlive)
            {
                GameData.currentGameData.SquadSlots[0].AssignCharacter(_selectedData.id);
                _selectedCharacters = new List<string>();
                _selectedCharacters.Add(_selectedData.id);
                if (_onSquadReady != null)
                {
                    _onSquadReady(_selectedCharacters);
                }
            }
            else if(_selectedData != null && !GameData.currentGameData.GetCharacterAliveData(_selectedData.id).IsAlive)
            {
                ShowRevivePopup();
            }
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        /// <param name="pState">State of the p.</param>
        public void UpdateLayout(SquadComponentState pState)
        {
            _currentState = pState;
            // Each layout whose state matches is shown and all others are hidden, so only the
            // layouts for the current state stay visible.
            for (int i = 0; i != _layouts.Length; i++)
            {
                if (_layouts[i].state == _currentState)
                {
                    _layouts[i].visualObject.SetActive(true);
                    
                }
                else
                {
                    _layouts[i].visualObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Updates the back button.
        /// </summary>
        /// <param name="pIsIngame">if set to <c>true</c> [p is ingame].</param>
        public void UpdateBackButton(bool pIsIngame)
        {
            // Exactly one of the in-game and home back options is active at a time.
            if (pIsIngame)
            {
                _homeOption.SetActive(false);
                _ingameOption.SetActive(true);
            }
            else
            {
                _ingameOption.SetActive(false);
                _homeOption.SetActive(true);
            }
        }

        /// <summary>
        /// The on quit compoenent
        /// </summary>
        public Action OnQuitCompoenent { get { return _onQuitCompoenent; } set { _onQuitCompoenent = value; } }

        /// <summary>
        /// The on quit compoenent
        /// </summary>
        public Action _onQuitCompoenent;

        /// <summary>
        /// Called when [quit component button pressed].
        /// </summary>
        public void OnQuitComponentButtonPressed()
        {
            if (_onQuitCompoenent != null)
            {
                _onQuitCompoenent();
            }
        }

        /// <summary>
        /// Refreshes the coin status.
        /// </summary>
        private void RefreshCoinStatus()
        {
        }

        /// <summary>
        /// Refreshes the refreshers.
        /// </summary>
        private void RefreshRefreshers()
        {
            for (int i = 0; i < _statusRefreshers.Length; i++)
            {
                _statusRefreshers[i].RefreshStatus();
            }
        }

        /// <summary>
        /// Called when [revive all button pressed].
        /// </summary>
        public void OnReviveAllButtonPressed()
        {
            // The final 0 and null are passed straight to the store's custom-store call.
            StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.PelratraRevivals, 0, null);
        } 
    }
}
