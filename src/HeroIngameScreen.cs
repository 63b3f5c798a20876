/*
 * Wraps a hero selection component in a panel that opens over the game, either at once or after a
 * one-second delay. Opening wires the component's squad-ready and quit callbacks back to this
 * screen. A ready squad selects its first character and starts the current game mode, while quit
 * returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Rays;

public class HeroIngameScreen : MonoBehaviour
{

    [SerializeField] GameObject _container;
    [SerializeField] Characters.HeroSelectionComponent _heroComponent;

    void Awake()
    {
        _container.gameObject.SetActive(false);
    }

    /// <summary>
    /// pCharacters needs at least one id, because only its first entry becomes the selected
    /// character before the current mode is started again.
    /// </summary>
    public void OnSquadReady(List<string> pCharacters)
    {
		MissionsNotificationIcon.showNotification = true;
        GameData.currentGameData.SelectedCharacterId = pCharacters[0];
		AudioManager.Instance.PlayAudio (AudioTracks.PlayButton);
        GameManager.Instance.StartMode(GameManager.currentGameMode);
        Hide();
    }

    public void Show(bool pWithDelay = false)
    {
        if (pWithDelay == false)
        {
            _container.SetActive(true);
            _heroComponent.LoadComponenet(true);
            _heroComponent.OnSquadReady = OnSquadReady;
            _heroComponent.OnQuitCompoenent = OnHomeButtonPressed;
        }
        else
        {
            StartCoroutine(ShowWithDelay());
        }
    }

    IEnumerator ShowWithDelay()
    {
        yield return new WaitForSeconds(1);
        _container.SetActive(true);
        _heroComponent.LoadComponenet(true);
        _heroComponent.OnSquadReady = OnSquadReady;
        _heroComponent.OnQuitCompoenent = OnHomeButtonPressed;

    }
    public void Hide()
    {
        _container.SetActive(false);
    }

    public void OnHomeButtonPressed()
    {
        Hide();
        if (MenusController.Instance != null)
            MenusController.Instance.ChangeToMenus("MainMenuState");
    }
}
