using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full screen that presents a newly won Pelratra: its model in the unlocked layout and its name.
/// The continue button hides the screen and then calls the action given to ShowNewPelratra.
/// </summary>
public class NewPelratraVisualizationScreen : MonoBehaviour
{
    [SerializeField] private GameObject _container;
    [SerializeField] private CharacterLoader _characterLoader;
    [SerializeField] private Text _characterName;
    [SerializeField] private Button _continueButton;

    private Action _onScreenClosed;

    private static NewPelratraVisualizationScreen _instance;
    public static NewPelratraVisualizationScreen Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        _continueButton.onClick.AddListener(Hide);
        _container.SetActive(false);
    }

    public void ShowNewPelratra(string pCharacterId, Action pOnScreenClosed)
    {
        _onScreenClosed = pOnScreenClosed;
        _container.SetActive(true);

        _characterLoader.LoadCharacter(pCharacterId, CharacterLoader.CameraLayout.CharacterUnlocked);
        _characterName.text = CharactersDataSet.Instance.GetCharacter(pCharacterId).LocalizedDisplayName;
    }

    private void Hide()
    {
        _container.SetActive(false);

        Action onScreenClosed = _onScreenClosed;
        _onScreenClosed = null;
        if (onScreenClosed != null)
        {
            onScreenClosed();
        }
    }
}
