/*
 * Base class for menu states. Each state wraps a CubitosScreen found in the scene, shows it on
 * OnEnter and hides it on OnExit, and routes the screen's back button and the global back-button
 * handler to OnBackButtonPressed. It tracks whether the enter transition has completed, with the
 * screen reporting completion through a callback. LoadState runs from the constructor, so
 * subclasses find their screen there before calling the base version. A scene loader either runs
 * the callback at once for an open scene or loads asynchronously behind the loading screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Rays
{
    public class MenuState : PCState
	{
        /***************/
        /*  FIELDS    */
        /**************/

        public static bool audioEnabled = true;

        /// <summary>
        /// Found by each subclass's LoadState; everything below assumes it is set.
        /// </summary>
        protected CubitosScreen _screen;

		protected MenuState _backState;
        /// <summary>
        /// False from OnEnter until the screen reports completion, and reset again on exit.
        /// </summary>
        protected bool _enterCompleted = false;

        /***********************/
        /*  PUBLIC METHODS    */
        /**********************/

        public MenuState(MenusController pController) : base(pController)
        {
			// This is a virtual call, so the subclass override runs before the subclass
			// constructor body.
			LoadState();
        }

		#region MAIN_METHODS

		public override void OnEnter()
		{
            _enterCompleted = false;

            // With a back button, both the on-screen button and the global handler lead to
            // OnBackButtonPressed; without one, the handler is cleared so the previous state's
            // callback cannot fire. The listener added on each entry is removed on exit.
            if(_screen.BackButton != null)
            {
                _screen.BackButton.onClick.AddListener(OnBackButtonPressed);
                BackButtonHandler.Instance.AssignCallback(OnBackButtonPressed, false);
            }
            else
            {
                BackButtonHandler.Instance.ClearCallback();
            }

            _screen.EnterScreen();

            base.OnEnter();
		}

        public virtual void OnEnterCompleted()
        {
            _enterCompleted = true;
        }

		public override void OnExecute()
		{
			base.OnExecute();
		}

		public override void OnExit()
		{
            _enterCompleted = false;
            // RemoveAllListeners also drops any listener other code added to this button.
            if(_screen.BackButton != null)
                _screen.BackButton.onClick.RemoveAllListeners();

			_screen.ExitScreen();
			base.OnExit();
		}

        #endregion MAIN_METHODS

        #region SPECIFIC_METHODS

        /// <summary>
        /// Stores the shared flag and sets both SFX and music to full volume or to zero.
        /// </summary>
        protected void AdjustAudio(bool pValue)
        {
            audioEnabled = pValue;

            if(audioEnabled)
            {
                AudioManager.Instance.SetSFXVolume(1.0f);
                AudioManager.Instance.SetMusicVolume(1.0f);
            }
            else
            {
                AudioManager.Instance.SetSFXVolume(0.0f);
                AudioManager.Instance.SetMusicVolume(0.0f);
            }
        }

		public override void SetBacktracking(PCState pOldState)
		{
			// The cast requires the previous state to be a MenuState.
			_backState = (MenuState)pOldState;
            base.SetBacktracking(pOldState);
		}

		public void SetBackState(MenuState pBackState)
		{
			_backState = pBackState;
		}

		protected virtual void OnBackButtonPressed()
		{
			// With no back state recorded, pressing back does nothing.
			if(_backState != null)
			{
				_parentMachine.ChangeState(_backState.GetStateName());
			}
		}

        /// <summary>
        /// The load is skipped only when the scene is open and a callback is given; that callback
        /// then runs at once. With a null callback the scene always loads, even if already open.
        /// </summary>
        public void LoadScene(string pScene, System.Action onSceneLoaded = null)
        {
            for(int i = 0; i != SceneManager.sceneCount; i++)
            {
                if(SceneManager.GetSceneAt(i).name == pScene && onSceneLoaded != null)
                {
                    onSceneLoaded();
                    return;
                }
            }

            // The coroutine runs on the machine, which persists across scene loads, so the load
            // continues through the scene switch.
            _parentMachine.StartCoroutine(this.LoadSceneRoutine(pScene, onSceneLoaded));
        }

        private IEnumerator LoadSceneRoutine(string pScene, System.Action onSceneLoaded = null)
        {
            LoadingController.Instance.ShowLoadingScreen();
            var operation = SceneManager.LoadSceneAsync(pScene);
			// Polls at the end of each frame until loading is done; the callback runs before the
			// loading screen is hidden.
			while(!operation.isDone)
			{
				yield return new WaitForEndOfFrame();
			}

            if(onSceneLoaded != null)
            {
                onSceneLoaded();
            }

            LoadingController.Instance.HideLoadingScreen();
        }

        #endregion SPECIFIC_METHODS

        /************************/
        /*  ABSTRACT  METHODS   */
        /************************/

        public virtual void LoadState()
		{
            // The content panel stays hidden until the screen enters, and the screen calls
            // OnEnterCompleted when its enter transition finishes.
            _screen.ContentPanel.SetActive(false);
            _screen.OnEnterCompletedCallback = OnEnterCompleted;
		}

		/// <summary>
		/// Empty hook; MenusController calls it when a notification targets the state that is
		/// already current.
		/// </summary>
		public virtual void ReloadEnter()
		{
		}
	}
}
