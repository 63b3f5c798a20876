using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rays
{
    /// <summary>
    /// Singleton for effects or events that happen in the game that require a banner and counter to stop the game.
    /// </summary>
    public class UniqueEffectsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and never cleared, so it refers to the most recently awakened instance.
        /// </summary>
        private static UniqueEffectsManager _instance = null;
        public static bool ON_POWER = false; //Hacking dirty to allow obtaining all coins

        private Banner[] _banners;
        private System.Action _onBannerFinishedCallback;
        private bool _showingBanner = false;
        private bool _initialize = false;
        private int _targetCoins;
        private int _currentCoins;
        private BannerType _bannerType;

        public static UniqueEffectsManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Instance is assigned before the game-mode check, so it stays set even when the object is
        /// deactivated outside Normal mode.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            Initialize();

            if (GameManager.currentGameMode != GameMode.Endless)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Show the banner with the desired type, delaying the effect if it is wished.
        /// </summary>
        public void ShowBanner(BannerType pType, System.Action pOnBannerFinishedCallback, float pDelay = 0)
        {
            // Only one banner at a time; a second request does not queue.
            if (!_showingBanner)
            {
                _showingBanner = true;
                _onBannerFinishedCallback = pOnBannerFinishedCallback;
                StartCoroutine(ShowBannerRoutine(pType, pDelay));
            }
            else
            {
                // A rejected request still fires its own callback and leaves the flag set, so
                // whoever waits on that callback is released instead of staying paused.
                if (pOnBannerFinishedCallback != null)
                {
                    pOnBannerFinishedCallback();
                }
                Debug.LogWarning("Banners manager is already displaying another banner");
            }
        }

        /// <summary>
        /// Show the banner with the given type and center it on the screen. If it has an explanation it will be displayed for 2 extra seconds.
        /// </summary>
        private IEnumerator ShowBannerRoutine(BannerType pType, float pDelay = 0)
        {
            // Initialize runs again here because the delay may pass before Awake's initialization
            // matters; the guard makes repeat calls cheap.
            yield return new WaitForSeconds(pDelay);
            Initialize();
            bool found = false;

            for (int a = 0; a < _banners.Length; a++)
            {
                if (_banners[a].GetBannerType() == pType)
                {
                    // Banners with an explanation get 2.5 seconds instead of 1 so the text can be
                    // read.
                    if (_banners[a].HasExplanation())
                    {
                        _banners[a].ShowBanner(OnBannerCompleted, OnBannerTotallyClosed, 2.5f, null);
                    }
                    else
                    {
                        _banners[a].ShowBanner(OnBannerCompleted, OnBannerTotallyClosed, 1f, null);
                    }

                    found = true;
                    break;
                }
            }

            // An unknown type behaves like a finished banner: flag cleared and callback fired, so
            // the game is not left waiting.
            if (!found)
            {
                _showingBanner = false;
                if (_onBannerFinishedCallback != null)
                {
                    _onBannerFinishedCallback();
                }
                Debug.LogError("The banner " + pType + " does not exist.");
            }
        }

        /// <summary>
        /// Call when a banner has been completed (But has not finished it's closing animation).
        /// </summary>
        private void OnBannerCompleted()
        {
            // The callback fires when the banner completes, before the close animation ends, so
            // play can resume while the banner is still animating out.
            if (_onBannerFinishedCallback != null)
            {
                _onBannerFinishedCallback();
            }
            // Cleared after the call so the completed banner's callback cannot fire again.
            _onBannerFinishedCallback = null;
            _showingBanner = false;
        }

        /// <summary>
        /// Call when the banner has ended it's close animation.
        /// </summary>
        private void OnBannerTotallyClosed()
        {
            _showingBanner = false;
        }

        /// <summary>
        /// Initialize banners array.
        /// </summary>
        private void Initialize()
        {
            if (!_initialize)
            {
                // The true argument includes inactive children; every banner found is then
                // activated once.
                _banners = gameObject.GetComponentsInChildren<Banner>(true);
                _initialize = true;

                for (int a = 0; a < _banners.Length; a++)
                {
                    _banners[a].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Prepare the coins counter for counting, which manually through coin collections.
        /// </summary>
        public void InitCoinsCounter(BannerType pType, int pTargetCoins)
        {
            _currentCoins = 0;
            _targetCoins = pTargetCoins;
            _bannerType = pType;

            GameManager.Instance.IngameUIManager.UpdateCoinsProgress(_currentCoins, _targetCoins);

            // ResetManager removes this listener; calling InitCoinsCounter twice without a reset
            // would register it twice and count each coin twice.
            Messenger.AddListener<int>(DodgeEventType.GrabbedCoin, TrackedValueEventExecuted);
        }

        private void TrackedValueEventExecuted(int pCoins)
        {
            if (GameData.currentGameData.SelectedCharacter.actionOnCoinCollectionEnable)
            {
                // With ON_POWER set, the bar is shown full but _currentCoins is not advanced, so
                // the threshold check below uses the real count.
                if (!ON_POWER)
                {
                    _currentCoins += pCoins;
                    GameManager.Instance.IngameUIManager.UpdateCoinsProgress(_currentCoins, _targetCoins);
                }
                else
                {
                    GameManager.Instance.IngameUIManager.FillCoinsProgressCompletely();
                }

                // The count may go past the target while any blocking state holds; the banner then
                // fires on the first coin collected after those states clear.
                if (_currentCoins >= _targetCoins &&
                    !GameManager.Instance.IsBoosting &&
                    !GameManager.Instance.Character.OnCubezillaMode &&
                    !GameManager.Instance.Character.OnTransition &&
                    !GameManager.Instance.CharacterDead &&
                    !ScoreManager.Instance.IsPausedIndefinitely &&
                    !_showingBanner)
                {
                    // Reset before showing, so coins collected during the banner count towards the
                    // next one.
                    _currentCoins = 0;
                    ShowBanner(_bannerType, OnCoinsCounterBannerCompleted);
                }
            }
        }

        private void OnCoinsCounterBannerCompleted()
        {
            GameManager.Instance.ChangePauseBannerLogicState(false);
        }

        public void ResetManager()
        {
            _currentCoins = 0;
            // A target of 1 rather than 0 keeps a stray coin event from meeting the threshold with
            // a zero target.
            _targetCoins = 1;
            Messenger.RemoveListener<int>(DodgeEventType.GrabbedCoin, TrackedValueEventExecuted);
        }
    }
}
