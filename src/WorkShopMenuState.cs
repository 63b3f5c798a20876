/*
 * Runs the workshop menu, which shows four workbenches with one selected at a time. LoadState
 * finds the WorkShopScreen and its bench component, so it must run before any entry. On entry,
 * static flags set elsewhere decide which bench opens, and each flag is cleared once it has been
 * used. Other steps on entry run a one-off notification prompt, a tutorial dialogue and a
 * pointing-finger hint. The button row is rebuilt through ReloadWorkbenches, which the buttons and
 * the bench also call back. Once the screen has finished entering, each execute tick updates the
 * selected bench.
 */
using System;
using UnityEngine;
using Rays;
using Monetization;
using Characters;

public class WorkShopMenuState : MenuState
{
    public const string STATE_NAME = "WorkShopMenuState";
    private const string FIRST_TIME_ENTER_KEY = "FirstTimeEnterWorkshopMenuFlag";
    private const string NOTIFICATION_POPUP_KEY = "NOTIFICATIONS_REQUEST";

    /// <summary>
    /// Bench index to open on the next entry. A value of -1 means none, and entry resets it to -1
    /// after using it.
    /// </summary>
    public static int InitialWorkbench = -1;

    WorkBench _workshopBench;
    public static bool HintFirstAvailable;
    /// <summary>
    /// When set, the next entry opens the most recently started bench, takes precedence over
    /// InitialWorkbench, and is then cleared.
    /// </summary>
    public static bool EnterToLatest;
    public static bool pendingNotificationRequest = false;

    public WorkShopMenuState(MenusController pController) : base(pController)
    {
    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    private void OnNoficationRegisterCallback(bool pResult)
    {
        Debug.Log("User sigup for notifications: " + pResult);
    }

    public override void OnEnter()
    {
        // The flag is consumed on the first entry after it is set. The prompt is attempted only
        // when onboarding is complete and either registration flag is still false.
        if(pendingNotificationRequest == true)
        {
            pendingNotificationRequest = false;

            if (GameData.currentGameData.RegisteredForPlayfabNotification == false || GameData.currentGameData.RegisterNativeNotications == false)
            {
                if (GameData.currentGameData.IsOnboardingSequenceComplete())
                {
                    PushNotificationsController.Instance.RegisterForNotifications(this.OnNoficationRegisterCallback, LocalizationManager.Instance.GetTranslation(NOTIFICATION_POPUP_KEY));
                }
            }
        }

        // GetInt defaults to 1 when the key is absent, so this branch runs only once per saved
        // PlayerPrefs. The key is cleared even when the conversation is not shown because
        // onboarding is already complete.
        bool isOpeningWorkShop = PlayerPrefs.GetInt(FIRST_TIME_ENTER_KEY, 1) == 1;
        if (isOpeningWorkShop == true)
        {
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0);
            string[] textKeys = new string[] { "WORKSHOP_TUTORIAL_1", "WORKSHOP_TUTORIAL_2", "WORKSHOP_TUTORIAL_3" };
            VisualCharacter.CharacterFidgets[] fidgets = new VisualCharacter.CharacterFidgets[] { VisualCharacter.CharacterFidgets.FidgetWave, VisualCharacter.CharacterFidgets.FidgetJump };

            if (GameData.currentGameData.IsOnboardingSequenceComplete() == false)
                TalkingPelratraPromptsScreen.Instance.ShowConversation(textKeys, true, fidgets, DialoguesOver);
        }

        GeneralMenu.Instance.ShowNavigationBar();
        GeneralMenu.Instance.HudParent.SetActive(true);
        GeneralMenu.Instance.OnPanelSelected("Workshop");


        ReloadWorkbenches();
        if (!EnterToLatest)
        {
            if (InitialWorkbench == -1)
                UpdateWorkBenchToNearest();
            else
            {
                Debug.Log("UpdateWorkBench(InitialWorkbench):" + InitialWorkbench);
                UpdateWorkBench(InitialWorkbench);
                InitialWorkbench = -1;
            }
        }
        else
        {
            UpdateWorkBenchLatest();
            EnterToLatest = false;

        }

        if (HintFirstAvailable == true)
        {
            HintFirstAvailable = false;
            ((WorkShopScreen)_screen).FingerObject.SetActive(true);
            // The finger moves to the first button that is locked but purchasable. If no button
            // matches, the finger stays active at its previous position.
            for (int i = 0; i < ((WorkShopScreen)_screen).Buttons.Length; i++)
            {
                if (!((WorkShopScreen)_screen).Buttons[i].IsUnlocked && ((WorkShopScreen)_screen).Buttons[i].IsPurchaseable)
                {
                    ((WorkShopScreen)_screen).FingerObject.transform.position = ((WorkShopScreen)_screen).Buttons[i].FingerPosition.transform.position;
                    break;
                }
            }
        }
        else
        {
            ((WorkShopScreen)_screen).FingerObject.SetActive(false);
        }

        base.OnEnter();
    }

    /// <summary>
    /// Callback for the tutorial conversation. It relies on _workshopBench, which LoadState has
    /// already assigned.
    /// </summary>
    void DialoguesOver()
    {
        this._workshopBench.IntroDialoguesCompleted();
    }

    /// <summary>
    /// Repeats the bench selection from OnEnter but skips the notification, tutorial and
    /// finger-hint steps, and calls the base method first rather than last.
    /// </summary>
    public override void ReloadEnter()
    {
        base.ReloadEnter();
        GeneralMenu.Instance.ShowNavigationBar();
        GeneralMenu.Instance.HudParent.SetActive(true);
        GeneralMenu.Instance.OnPanelSelected("Workshop");
        ReloadWorkbenches();
        if (!EnterToLatest)
        {
            if (InitialWorkbench == -1)
                UpdateWorkBenchToNearest();
            else
            {
                Debug.Log("UpdateWorkBench(InitialWorkbench):" + InitialWorkbench);
                UpdateWorkBench(InitialWorkbench);
                InitialWorkbench = -1;
            }
        }
        else
        {
            UpdateWorkBenchLatest();
            EnterToLatest = false;

        }
    }

    public override void OnExecute()
    {
        if (((WorkShopScreen)_screen).EnterCompleted == true)
            _workshopBench.UpdateWorkBench();
        base.OnExecute();
    }

    /// <summary>
    /// Picks the busy bench with the latest StartTime. Ties keep the lower index, and bench 0 is
    /// opened when no bench is busy. For example, busy benches 1 and 3 started at t=5 and t=8
    /// select bench 3.
    /// </summary>
    public void UpdateWorkBenchLatest()
    {
        int currentBench = 0;
        DateTime latestStartTime = DateTime.MinValue;
        for (int i = 0; i != 4; ++i)
        {
            if (InventoryController.Instance.GetWorkBench(i).IsBusy == true)
            {
                DateTime thisWorkBenchStartTime = InventoryController.Instance.GetWorkBench(i).StartTime;
                if (latestStartTime == DateTime.MinValue || thisWorkBenchStartTime > latestStartTime)
                {
                    currentBench = i;
                    latestStartTime = thisWorkBenchStartTime;
                }
            }
        }

        UpdateWorkBench(currentBench);
    }

    /// <summary>
    /// Picks the busy bench whose EndTime comes first, which is the one finishing soonest. Ties
    /// keep the lower index, and bench 0 is the fallback when no bench is busy.
    /// </summary>
    public void UpdateWorkBenchToNearest()
    {
        int currentBench = 0;
        DateTime nearestStartTime = DateTime.MaxValue;
        for (int i = 0; i != 4; ++i)
        {
            if (InventoryController.Instance.GetWorkBench(i).IsBusy == true)
            {
                DateTime thisWorkBenchStartTime = InventoryController.Instance.GetWorkBench(i).EndTime;
                if (nearestStartTime == DateTime.MaxValue || thisWorkBenchStartTime < nearestStartTime)
                {
                    currentBench = i;
                    nearestStartTime = thisWorkBenchStartTime;
                }
            }
        }

        UpdateWorkBench(currentBench);
    }

    /// <summary>
    /// pIndex indexes the screen's button array, so it must be 0 to 3. The bench receives
    /// ReloadWorkbenches and OnChestOpened as its callbacks.
    /// </summary>
    public void UpdateWorkBench(int pIndex)
    {
        _workshopBench.Initialize(pIndex, ReloadWorkbenches, OnChestOpened);

        UnSelectAllButtons();
        ((WorkShopScreen)_screen).Buttons[pIndex].Select();
    }

    /// <summary>
    /// Leaves for the main menu only when no bench is busy. While any bench is still working, the
    /// workshop stays open.
    /// </summary>
    private void OnChestOpened()
    {
        for (int i = 0; i != 4; ++i)
        {
            if (InventoryController.Instance.GetWorkBench(i).IsBusy == true)
                return;
        }

        MenusController.Instance.ChangeState("MainMenuState");
    }

    private void UnSelectAllButtons()
    {
        for(int i = 0; i != ((WorkShopScreen)_screen).Buttons.Length; ++i)
        {
            ((WorkShopScreen)_screen).Buttons[i].UnSelect();
        }
    }

    public override void LoadState()
    {
        // _screen has to be set before ReloadWorkbenches runs, because that method initializes the
        // screen's buttons.
        _screen = UnityEngine.Object.FindObjectOfType<WorkShopScreen>();
        ReloadWorkbenches();
        _workshopBench = ((WorkShopScreen)_screen).WorkBenchComponent;
        base.LoadState();
    }
    void ReloadWorkbenches()
    {
        for (int i = 0; i != 4; ++i)
        {
            // Bench 0 is always purchasable. Each later bench becomes purchasable only after the
            // bench before it is unlocked, so bench 2 needs bench 1 unlocked.
            bool isPurchaseAble = true;
            if (i != 0)
            {
                if (!GameData.currentGameData.Workbenches[i - 1].IsUnlocked)
                {
                    isPurchaseAble = false;
                }
            }

            ((WorkShopScreen)_screen).Buttons[i].Initialize(
            i,
            GameData.currentGameData.Workbenches[i].IsUnlocked, isPurchaseAble,
                UpdateWorkBench, ReloadWorkbenches);
        }
    }

    protected override void OnBackButtonPressed()
    {
        this._parentMachine.ChangeState("MainMenuState");
    }

}
